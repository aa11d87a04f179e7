namespace CalneDor.Core.Jobs
{
    /// <summary>
    /// The processing modes chosen for a run, and the GPU device to use.
    /// </summary>
    public class ProcessingOptions
    {
        /// <summary>No device chosen.</summary>
        public const int NoDevice = -1;

        public ProcessingOptions(ProcessingModes processingModes)
        {
            ProcessingModes = processingModes;
            ShouldLockDevice = true;
            DeviceId = NoDevice;
        }

        public ProcessingModes ProcessingModes { get; set; }

        /// <summary>Whether a launch on the device takes the device's lock.</summary>
        public bool ShouldLockDevice { get; set; }

        /// <summary>The device's id, or -1 for none.</summary>
        public int DeviceId { get; set; }

        /// <summary>Whether several host threads may be used.</summary>
        public bool IsParallel
        {
            get { return (ProcessingModes & ProcessingModes.Parallel) != 0; }
        }

        /// <summary>A copy of these options that does not take the device's lock again (for use inside a launch).</summary>
        public ProcessingOptions WithoutLock()
        {
            ProcessingOptions copy = Copy();
            copy.ShouldLockDevice = false;
            return copy;
        }

        /// <summary>A copy of these options with a single host thread.</summary>
        public ProcessingOptions WithoutCpuParallel()
        {
            ProcessingOptions copy = Copy();
            if ((copy.ProcessingModes & ProcessingModes.Parallel) != 0)
                copy.ProcessingModes = (copy.ProcessingModes & ~ProcessingModes.Parallel) | ProcessingModes.SingleThreaded;
            return copy;
        }

        private ProcessingOptions Copy()
        {
            return (ProcessingOptions)MemberwiseClone();
        }

        public override string ToString()
        {
            return ProcessingModes + (DeviceId != NoDevice ? " @" + DeviceId : string.Empty);
        }
    }
}
