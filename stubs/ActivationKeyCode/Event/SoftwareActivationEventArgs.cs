// Stand-in for ActivationKeyCode.Event.SoftwareActivationEventArgs (the real library can't be had): the result of an
// activation attempt, raised by ActivationFrm.OnSoftwareActivationCompleted.
using System;

namespace ActivationKeyCode.Event
{
    public class SoftwareActivationEventArgs : EventArgs
    {
        public delegate void SoftwareActivationEventHandler(object sender, SoftwareActivationEventArgs e);

        public bool Success { get; private set; }

        public SoftwareActivationEventArgs(bool bSuccess)
        {
            Success = bSuccess;
        }
    }
}
