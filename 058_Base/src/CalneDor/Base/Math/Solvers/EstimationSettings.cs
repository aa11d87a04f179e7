using System;
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Base.Math.Solvers
{
    /// <summary>
    /// Settings for the Levenberg-Marquardt estimation algorithm.
    /// </summary>
    public sealed class EstimationSettings : PresetData
    {
        #region constants

        /// <summary>
        /// The default absolute epsilon value.
        /// </summary>
        public const double DefaultEpsilonValueAbsolute = 1E-6d;

        /// <summary>
        /// The default relative epsilon value.
        /// </summary>
        public const double DefaultEpsilonValueRelative = 1E-3d;

        /// <summary>
        /// The default algorithm's lambda factor.
        /// </summary>
        public const double DefaultLambdaFactor = 10d;

        /// <summary>
        /// The default algorithm's initial lambda value.
        /// </summary>
        public const double DefaultLambdaInitial = 1E-3d;
        
        /// <summary>
        /// The default algorithm's maximum number of iterations.
        /// </summary>
        public const int DefaultMaximumIterations = 100;

        /// <summary>
        /// The algorithm's uninterruptible number of minimum iterations.
        /// </summary>
        public const int DefaultMinimumIterations = 0;

        /// <summary>
        /// The default algorithm's maximum number of improvement steps for one iteration.
        /// </summary>
        public const int DefaultMaximumImprovements = 4;

        /// <summary>
        /// The default estimation mode.
        /// </summary>
        public const EstimationMode DefaultMode = EstimationMode.Jacobian;

        #endregion

        #region variables

        /// <summary>
        /// Backing fields are written only through the property setters below, so every stored
        /// value has passed the same range checks, including values restored from a preset.
        /// </summary>
        private double epsilonValueAbsolute;
        private double epsilonValueRelative;
        private double lambdaFactor;
        private double lambdaInitial;
        private int maximumIterations;
        private int minimumIterations;
        private int maximumImprovements;
        private EstimationMode mode;

        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the algorithm's absolute epsilon value.
        /// The absolute epsilon value should be a reasonable small value in the range of the difference between
        /// the actual values that are compared, e.g. terminate after change at a value difference of 0.0001.
        /// As a rule of thumb, an epsilon value between 1E-3 and 1E-8 improves the estimation accuracy.
        /// It has to be greater than or equal to 0.
        /// </summary>
        public double EpsilonValueAbsolute
        {
            get { return epsilonValueAbsolute; }
            set
            {
                // NaN and infinities are rejected first, because a NaN would pass neither
                // comparison yet must not reach the solver's termination test.
                Checks.CheckDouble(value);
                // Zero is allowed here, which turns the absolute termination criterion off rather
                // than making it invalid.
                Checks.CheckTrue(value >= 0);
                epsilonValueAbsolute = value;
            }
        }

        /// <summary>
        /// Gets or sets the algorithm's relative epsilon value.
        /// The relative epsilon value is a fraction between the change and the actual value that indicates a significant change,
        /// e.g. terminate if the change in the value is less than 1/1000 = 0.1%.
        /// As a rule of thumb, an epsilon value between 1E-3 and 1E-8 improves the estimation accuracy.
        /// It has to be greater than or equal to 0.
        /// </summary>
        public double EpsilonValueRelative
        {
            get { return epsilonValueRelative; }
            set
            {
                // Same finite-value check as for the absolute epsilon; zero is likewise accepted.
                Checks.CheckDouble(value);
                Checks.CheckTrue(value >= 0);
                epsilonValueRelative = value;
            }
        }

        /// <summary>
        /// Gets or sets the algorithm's lambda factor. The lambda factor is the factor
        /// by which the lambda value is increased or decreased if the step makes the
        /// approximation value worse or better, respectively.
        /// The lambda factor has to be strictly greater than 1.
        /// </summary>
        public double LambdaFactor
        {
            get { return lambdaFactor; }
            set
            {
                // A factor of exactly 1 would leave lambda unchanged after a worse or better step,
                // so only values above 1 are accepted.
                Checks.CheckDouble(value);
                Checks.CheckTrue(value > 1);
                lambdaFactor = value;
            }
        }

        /// <summary>
        /// Gets or sets the initial lambda value.
        /// The lambda value is added to the diagonal of the Hessian matrix and indicates the "trust" in the
        /// approximation's quality, i.e. a small value if the approximation is good and a high
        /// value if the approximation is bad.
        /// The lambda value has to be strictly greater than 0.
        /// </summary>
        public double LambdaInitial
        {
            get { return lambdaInitial; }
            set
            {
                Checks.CheckDouble(value);
                // Lambda must stay positive; zero would remove the damping term that is added to
                // the diagonal.
                Checks.CheckTrue(value > 0);
                lambdaInitial = value;
            }
        }

        /// <summary>
        /// Gets or sets the algorithm's maximum number of iterations.
        /// The estimation algorithm comprises iteration steps in which
        /// first an estimation step is executed and then, if the approximation model tends to be worse,
        /// improvement steps are performed to find better candidates.
        /// If the improval of the approximation model reaches the
        /// termination condition (see EpsilonValueAbsolute and EpsilonValueRelative), the estimation terminates.
        /// If the final solution has not been found after MaximumIterations were executed, the estimation terminates not finding
        /// an optimum solution but a (hopefully) good approximation.
        /// The number of maximum iterations has to be strictly greater than 0.
        /// </summary>
        public int MaximumIterations
        {
            get { return maximumIterations; }
            set
            {
                // At least one iteration is required, so MaximumIterations is always 1 or more. It
                // is not checked against MinimumIterations here, so a preset may hold a minimum
                // larger than the maximum.
                Checks.CheckTrue(value > 0);
                maximumIterations = value;
            }
        }

        /// <summary>
        /// Gets or sets the algorithm's minimum number of iterations, that is, the uninterruptible number of iterations during the estimation.
        /// During these iterations no termination condition is checked. This way the estimation can be avoided terminating on flat gradients of
        /// weakly modelled regions on the optimization curve.
        /// The number of minimum iterations has to be greater than or equal to 0.
        /// </summary>
        public int MinimumIterations
        {
            get { return minimumIterations; }
            set
            {
                // Zero means the termination conditions are checked from the first iteration on.
                Checks.CheckTrue(value >= 0);
                minimumIterations = value;
            }
        }

        /// <summary>
        /// Gets or sets the algorithm's maximum number of improvement steps for one iteration.
        /// The estimation algorithm comprises iteration steps in which
        /// first an estimation step is executed and then, if the approximation model tends to be worse,
        /// improvement steps are performed to find better candidates.
        /// The number of maximum number of improvement steps per iteration has to be strictly greater than 0.
        /// End-users should not need to adapt this parameter, the default value should be sufficient in all cases.
        /// </summary>
        public int MaximumImprovements
        {
            get { return maximumImprovements; }
            set
            {
                // At least one improvement step per iteration is required.
                Checks.CheckTrue(value > 0);
                maximumImprovements = value;
            }
        }

        /// <summary>
        /// Gets or sets the algorithm's mode.
        /// The Jacobian mode is more memory efficient but a little slower than the Hessian mode.
        /// </summary>
        public EstimationMode Mode
        {
            get { return mode; }
            // Any EstimationMode value is accepted without a range check.
            set { mode = value; }
        }

        #endregion

        #region PresetData

        /// <summary>
        /// Collects and stores the current pipeline PresetData.
        /// </summary>
        /// <param name="properties">The collection to store the current properties.</param>
        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            // The keys written here must match those read in SetPresetProperties and those in
            // GetDefaultPresetProperties, or a saved preset cannot be restored.
            properties.Add("EpsilonValueAbsolute", EpsilonValueAbsolute.ToXmlString());
            properties.Add("EpsilonValueRelative", EpsilonValueRelative.ToXmlString());
            properties.Add("LambdaFactor", LambdaFactor.ToXmlString());
            properties.Add("LambdaInitial", LambdaInitial.ToXmlString());
            properties.Add("MaximumIterations", MaximumIterations.ToXmlString());
            properties.Add("MinimumIterations", MinimumIterations.ToXmlString());
            properties.Add("MaximumImprovements", MaximumImprovements.ToXmlString());
            // The mode is stored by its enum name, so renaming an EstimationMode member breaks
            // presets that were saved earlier.
            properties.Add("Mode", Mode.ToString());
        }

        /// <summary>
        /// Gets the default preset properties.
        /// </summary>
        /// <param name="properties">The collection to store the properties.</param>
        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            // The defaults are written as the same strings a saved preset would hold, so restoring
            // the defaults goes through the same setters and checks.
            properties.Add("EpsilonValueAbsolute", DefaultEpsilonValueAbsolute.ToXmlString());
            properties.Add("EpsilonValueRelative", DefaultEpsilonValueRelative.ToXmlString());
            properties.Add("LambdaFactor", DefaultLambdaFactor.ToXmlString());
            properties.Add("LambdaInitial", DefaultLambdaInitial.ToXmlString());
            properties.Add("MaximumIterations", DefaultMaximumIterations.ToXmlString());
            properties.Add("MinimumIterations", DefaultMinimumIterations.ToXmlString());
            properties.Add("MaximumImprovements", DefaultMaximumImprovements.ToXmlString());
            properties.Add("Mode", DefaultMode.ToString());
        }

        /// <summary>
        /// Sets the current preset properties.
        /// </summary>
        /// <param name="properties">The collection containing the properties to set.</param>
        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            // Each assignment runs through the property setter, so an out-of-range value in a
            // preset throws. The values set before the failing one stay applied.
            EpsilonValueAbsolute = properties.GetValue("EpsilonValueAbsolute").ToDouble();
            EpsilonValueRelative = properties.GetValue("EpsilonValueRelative").ToDouble();
            LambdaFactor = properties.GetValue("LambdaFactor").ToDouble();
            LambdaInitial = properties.GetValue("LambdaInitial").ToDouble();
            // MinimumIterations is restored after MaximumIterations, but neither setter compares
            // the two, so the order has no effect on validation.
            MaximumIterations = properties.GetValue("MaximumIterations").ToInt32();
            MinimumIterations = properties.GetValue("MinimumIterations").ToInt32();
            MaximumImprovements = properties.GetValue("MaximumImprovements").ToInt32();
            Mode = properties.GetValue("Mode").ToEnum<EstimationMode>();
        }

        #endregion
    }
}
