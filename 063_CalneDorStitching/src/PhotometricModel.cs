/*
 * Models how a pixel's color is changed by four corrections chained in a fixed order: vignetting,
 * exposure, white balance, then the response function. The inverse runs the same stages in reverse
 * order. The derivative methods use the chain rule. Each stage's outer Jacobian (a ColorMatrix) is
 * evaluated at the color entering that stage, and the parameter derivatives fill flat arrays split
 * into a global block (vignetting, then response) and a local block (exposure, then white
 * balance), chosen by PhotometricModelEstimation flags. The parameter getters and setters pack
 * values in the same order, so a vector read, changed and written back lines up with the
 * derivative columns.
 */
#region Using Directives

using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Jobs;
using System;
using System.Xml.Linq;
using Checks = CalneDor.Core.Checks;

#endregion Using Directives

namespace CalneDor.Stitching
{
    /// <summary>Holds the vignetting, exposure, white balance and response corrections of a photometric model.</summary>
    public sealed class PhotometricModel : ICloneable
    {
        #region Xml Serialization

        /// <summary>Represents the name of the Xml node for the <see cref="PhotometricModel"/> object.</summary>
        public const string XmlName = "PhotometricModel";

        #endregion Xml Serialization

        #region Private Members

        /// <summary>
        /// The four component references are fixed at construction, but their parameters can still
        /// change later through SetParametersGlobal and SetParametersLocal.
        /// </summary>
        private readonly Exposure _exposure;        // Global response model-agnostic exposure correction
        private readonly ResponseFunction _response;          // Global backward model-based response correction
        private readonly Vignetting _vignetting;     // Global backward model-based vignetting correction
        private readonly WhiteBalance _whiteBalance;      // Global response model-agnostic white balance correction

        #endregion Private Members

        #region Properties

        public Exposure Exposure { get { return _exposure; } }

        public bool IsValid
        {
            get
            {
                // The model counts as valid only when all four components report themselves valid.
                return Exposure.IsValid && ResponseFunction.IsValid && Vignetting.IsValid && WhiteBalance.IsValid;
            }
        }

        public ResponseFunction ResponseFunction { get { return _response; } }

        public Vignetting Vignetting { get { return _vignetting; } }

        public WhiteBalance WhiteBalance { get { return _whiteBalance; } }

        #endregion Properties

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="PhotometricModel"/> class.</summary>
        public PhotometricModel()
            : this(new Vignetting(), new Exposure(), new WhiteBalance(), new ResponseFunction())
        {
        }

        /// <summary>Initializes a new instance of the <see cref="PhotometricModel"/> class.</summary>
        /// <param name="vignetting">The global backward model-based vignetting correction.</param>
        /// <param name="exposure">The global response model-agnostic exposure correction.</param>
        /// <param name="whiteBalance">The global response model-agnostic white balance correction.</param>
        /// <param name="responseFunction">The global backward model-based response correction.</param>
        public PhotometricModel(Vignetting vignetting, Exposure exposure, WhiteBalance whiteBalance, ResponseFunction responseFunction)
        {
            // All four components are checked before any field is assigned, so a null argument
            // never leaves a half-built model. The objects are stored as given, so the caller and
            // this model refer to the same instances.
            Checks.CheckNotNull(vignetting);
            Checks.CheckNotNull(exposure);
            Checks.CheckNotNull(whiteBalance);
            Checks.CheckNotNull(responseFunction);

            _exposure = exposure;
            _response = responseFunction;
            _vignetting = vignetting;
            _whiteBalance = whiteBalance;
        }

        /// <summary>Initializes a new instance of the <see cref="PhotometricModel"/> class.</summary>
        public object Clone()
        {
            // Each component is cloned through its own Clone rather than shared, so parameter
            // changes on the clone go to different component objects than the original's.
            return new PhotometricModel((Vignetting)Vignetting.Clone(), (Exposure)Exposure.Clone(), (WhiteBalance)WhiteBalance.Clone(), (ResponseFunction)ResponseFunction.Clone());
        }

        #endregion Constructors

        #region Methods

        public Color64 ApplyForward(FloatingPoint location, Color64 color)
        {
            // The forward order is vignetting, exposure, white balance, then response. Every
            // derivative method and Apply repeat this order, so changing it here means changing it
            // everywhere.
            color = Vignetting.ApplyForward(location, color);
            color = Exposure.ApplyForward(location, color);
            color = WhiteBalance.ApplyForward(location, color);
            color = ResponseFunction.ApplyForward(location, color);
            return color;
        }

        public Color64 ApplyInverse(FloatingPoint location, Color64 color)
        {
            // The inverse walks the stages in exactly the reverse order of ApplyForward, so each
            // stage undoes its own step after the later stages have been undone.
            color = ResponseFunction.ApplyInverse(location, color);
            color = WhiteBalance.ApplyInverse(location, color);
            color = Exposure.ApplyInverse(location, color);
            color = Vignetting.ApplyInverse(location, color);
            return color;
        }

        /// <summary>
        /// Fills the global slots of colorDerivativesGlobal (vignetting block, then response block)
        /// with derivatives of the full forward output. The array must hold at least
        /// GetParameterCountGlobal(modelEstimation) entries.
        /// </summary>
        public void GetDerivativesInnerGlobalForward(PhotometricModelEstimation modelEstimation, FloatingPoint location, Color64 color, Color64[] colorDerivativesGlobal, bool composite)
        {
            // These intermediate colors are the inputs to stages two, three and four. Each stage's
            // outer and inner derivatives must be evaluated at its own input color, not at the
            // original color.
            Color64 colorAfter1 = Vignetting.ApplyForward(location, color);
            Color64 colorAfter2 = Exposure.ApplyForward(location, colorAfter1);
            Color64 colorAfter3 = WhiteBalance.ApplyForward(location, colorAfter2);

            // Each outer matrix is the Jacobian of one stage with respect to its input color,
            // taken at the color that stage actually receives.
            ColorMatrix vignettingDerivOuter = Vignetting.GetDerivativesOuterForward(location, color);
            ColorMatrix exposureDerivOuter = Exposure.GetDerivativesOuterForward(location, colorAfter1);
            ColorMatrix whiteBalanceDerivOuter = WhiteBalance.GetDerivativesOuterForward(location, colorAfter2);
            ColorMatrix responseDerivOuter = ResponseFunction.GetDerivativesOuterForward(location, colorAfter3);

            int currentIndex = 0;

            // A stage whose flag is not set takes zero slots, so the blocks that follow move down
            // to fill the gap.
            int vignettingParameterCount = ((modelEstimation & PhotometricModelEstimation.Vignetting) != 0) ? Vignetting.ParameterCount : 0;
            if (vignettingParameterCount > 0)
            {
                // The scratch buffer starts with default Color64 entries. In composite mode it is
                // overwritten with the caller's current values for this block before the inner
                // call.
                Color64[] vignettingDerivativesGlobalTransformed = new Color64[vignettingParameterCount];
                if (composite)
                    ArrayUtils.Copy(colorDerivativesGlobal, currentIndex, vignettingDerivativesGlobalTransformed, 0, vignettingParameterCount);

                // Vignetting is the first forward stage, so its parameter derivatives must then
                // pass through every later stage. The later outer matrices are applied in order:
                // exposure, then white balance, then response.
                Vignetting.GetDerivativesInnerForward(location, color, ref vignettingDerivativesGlobalTransformed, composite);
                vignettingDerivativesGlobalTransformed.ForEach(exposureDerivOuter.Multiply);
                vignettingDerivativesGlobalTransformed.ForEach(whiteBalanceDerivOuter.Multiply);
                vignettingDerivativesGlobalTransformed.ForEach(responseDerivOuter.Multiply);

                // Example: with Vignetting.ParameterCount 3 and ResponseFunction.ParameterCount 2
                // and both flags set, this block fills indices 0 to 2.
                vignettingDerivativesGlobalTransformed.CopyTo(colorDerivativesGlobal, currentIndex);
            }

            // The index advances even when the vignetting block was skipped. In the example above
            // the response block starts at 3, or at 0 when only the response flag is set.
            currentIndex += vignettingParameterCount;

            int responseParameterCount = ((modelEstimation & PhotometricModelEstimation.Response) != 0) ? ResponseFunction.ParameterCount : 0;
            if (responseParameterCount > 0)
            {
                Color64[] responseDerivativesGlobalTransformed = new Color64[responseParameterCount];
                if (composite)
                {
                    // Response is the last forward stage, so nothing follows it. In composite mode
                    // the incoming values are first carried through the upstream Jacobians
                    // (vignetting, exposure, white balance) before the response's own inner
                    // derivative is taken.
                    ArrayUtils.Copy(colorDerivativesGlobal, currentIndex, responseDerivativesGlobalTransformed, 0, responseParameterCount);
                    responseDerivativesGlobalTransformed.ForEach(vignettingDerivOuter.Multiply);
                    responseDerivativesGlobalTransformed.ForEach(exposureDerivOuter.Multiply);
                    responseDerivativesGlobalTransformed.ForEach(whiteBalanceDerivOuter.Multiply);
                }

                // The inner derivative is evaluated at colorAfter3, the white-balanced color that
                // actually reaches the response stage.
                ResponseFunction.GetDerivativesInnerForward(location, colorAfter3, ref responseDerivativesGlobalTransformed, composite);
                responseDerivativesGlobalTransformed.CopyTo(colorDerivativesGlobal, currentIndex);
            }
        }

        /// <summary>
        /// Mirrors the global forward method for the inverse chain, writing to the same slot
        /// layout. The stage roles swap: response now runs first and vignetting last.
        /// </summary>
        public void GetDerivativesInnerGlobalInverse(PhotometricModelEstimation modelEstimation, FloatingPoint location, Color64 color, Color64[] colorDerivativesGlobal, bool composite)
        {
            // The inverse intermediates run response, then white balance, then exposure.
            // colorAfter3 is the color that reaches the final vignetting stage.
            Color64 colorAfter1 = ResponseFunction.ApplyInverse(location, color);
            Color64 colorAfter2 = WhiteBalance.ApplyInverse(location, colorAfter1);
            Color64 colorAfter3 = Exposure.ApplyInverse(location, colorAfter2);

            // The inverse outer Jacobians are each taken at their stage's input in the inverse
            // direction. For response that input is the unmodified color.
            ColorMatrix responseDerivOuter = ResponseFunction.GetDerivativesOuterInverse(location, color);
            ColorMatrix whiteBalanceDerivOuter = WhiteBalance.GetDerivativesOuterInverse(location, colorAfter1);
            ColorMatrix exposureDerivOuter = Exposure.GetDerivativesOuterInverse(location, colorAfter2);
            ColorMatrix vignettingDerivOuter = Vignetting.GetDerivativesOuterInverse(location, colorAfter3);

            int currentIndex = 0;

            int vignettingParameterCount = ((modelEstimation & PhotometricModelEstimation.Vignetting) != 0) ? Vignetting.ParameterCount : 0;
            if (vignettingParameterCount > 0)
            {
                Color64[] vignettingDerivativesGlobalTransformed = new Color64[vignettingParameterCount];
                if (composite)
                {
                    // Vignetting is the last inverse stage, so in composite mode the incoming
                    // values pass through the upstream response, white balance and exposure
                    // matrices first. No matrix is applied after the inner call.
                    ArrayUtils.Copy(colorDerivativesGlobal, currentIndex, vignettingDerivativesGlobalTransformed, 0, vignettingParameterCount);
                    vignettingDerivativesGlobalTransformed.ForEach(responseDerivOuter.Multiply);
                    vignettingDerivativesGlobalTransformed.ForEach(whiteBalanceDerivOuter.Multiply);
                    vignettingDerivativesGlobalTransformed.ForEach(exposureDerivOuter.Multiply);
                }

                // Evaluated at colorAfter3, the color that enters inverse vignetting.
                Vignetting.GetDerivativesInnerInverse(location, colorAfter3, ref vignettingDerivativesGlobalTransformed, composite);
                vignettingDerivativesGlobalTransformed.CopyTo(colorDerivativesGlobal, currentIndex);
            }

            // The response block follows the vignetting block, as in the forward method, so both
            // directions share one global layout.
            currentIndex += vignettingParameterCount;

            int responseParameterCount = ((modelEstimation & PhotometricModelEstimation.Response) != 0) ? ResponseFunction.ParameterCount : 0;
            if (responseParameterCount > 0)
            {
                Color64[] responseDerivativesGlobalTransformed = new Color64[responseParameterCount];
                if (composite)
                    ArrayUtils.Copy(colorDerivativesGlobal, currentIndex, responseDerivativesGlobalTransformed, 0, responseParameterCount);

                // Response is the first inverse stage, so its inner derivative is taken at the raw
                // input color. It is then carried through white balance, exposure and vignetting
                // in that order.
                ResponseFunction.GetDerivativesInnerInverse(location, color, ref responseDerivativesGlobalTransformed, composite);
                responseDerivativesGlobalTransformed.ForEach(whiteBalanceDerivOuter.Multiply);
                responseDerivativesGlobalTransformed.ForEach(exposureDerivOuter.Multiply);
                responseDerivativesGlobalTransformed.ForEach(vignettingDerivOuter.Multiply);
                responseDerivativesGlobalTransformed.CopyTo(colorDerivativesGlobal, currentIndex);
            }
        }

        /// <summary>
        /// Fills the local slots of colorDerivativesLocal: the exposure block, then the white
        /// balance block. The array must hold at least GetParameterCountLocal(modelEstimation)
        /// entries.
        /// </summary>
        public void GetDerivativesInnerLocalForward(PhotometricModelEstimation modelEstimation, FloatingPoint location, Color64 color, Color64[] colorDerivativesLocal, bool composite)
        {
            Color64 colorAfter1 = Vignetting.ApplyForward(location, color);
            Color64 colorAfter2 = Exposure.ApplyForward(location, colorAfter1);
            Color64 colorAfter3 = WhiteBalance.ApplyForward(location, colorAfter2);

            ColorMatrix vignettingDerivOuter = Vignetting.GetDerivativesOuterForward(location, color);
            ColorMatrix exposureDerivOuter = Exposure.GetDerivativesOuterForward(location, colorAfter1);
            ColorMatrix whiteBalanceDerivOuter = WhiteBalance.GetDerivativesOuterForward(location, colorAfter2);
            ColorMatrix responseDerivOuter = ResponseFunction.GetDerivativesOuterForward(location, colorAfter3);

            int currentIndex = 0;

            int exposureParameterCount = ((modelEstimation & PhotometricModelEstimation.Exposure) != 0) ? Exposure.ParameterCount : 0;
            if (exposureParameterCount > 0)
            {
                Color64[] exposureDerivativesLocalTransformed = new Color64[exposureParameterCount];
                if (composite)
                {
                    // Exposure is the second forward stage. In composite mode only the vignetting
                    // Jacobian lies upstream of it, so only that matrix is applied to the incoming
                    // values.
                    ArrayUtils.Copy(colorDerivativesLocal, currentIndex, exposureDerivativesLocalTransformed, 0, exposureParameterCount);
                    exposureDerivativesLocalTransformed.ForEach(vignettingDerivOuter.Multiply);
                }

                // Evaluated at colorAfter1, the vignetted color that exposure receives. Afterwards
                // the white balance and response matrices carry the result to the final output.
                Exposure.GetDerivativesInnerForward(location, colorAfter1, ref exposureDerivativesLocalTransformed, composite);
                exposureDerivativesLocalTransformed.ForEach(whiteBalanceDerivOuter.Multiply);
                exposureDerivativesLocalTransformed.ForEach(responseDerivOuter.Multiply);

                exposureDerivativesLocalTransformed.CopyTo(colorDerivativesLocal, currentIndex);
            }

            // Example: with Exposure.ParameterCount 1 and WhiteBalance.ParameterCount 2, the white
            // balance block occupies indices 1 and 2, or 0 and 1 when exposure is not selected.
            currentIndex += exposureParameterCount;

            int whiteBalanceParameterCount = ((modelEstimation & PhotometricModelEstimation.WhiteBalance) != 0) ? WhiteBalance.ParameterCount : 0;
            if (whiteBalanceParameterCount > 0)
            {
                Color64[] whiteBalanceDerivativesLocalTransformed = new Color64[whiteBalanceParameterCount];
                if (composite)
                {
                    // White balance is the third forward stage, so the upstream matrices are
                    // vignetting and then exposure, and only response remains downstream.
                    ArrayUtils.Copy(colorDerivativesLocal, currentIndex, whiteBalanceDerivativesLocalTransformed, 0, whiteBalanceParameterCount);
                    whiteBalanceDerivativesLocalTransformed.ForEach(vignettingDerivOuter.Multiply);
                    whiteBalanceDerivativesLocalTransformed.ForEach(exposureDerivOuter.Multiply);
                }

                // Evaluated at colorAfter2, the exposure-corrected color entering white balance.
                WhiteBalance.GetDerivativesInnerForward(location, colorAfter2, ref whiteBalanceDerivativesLocalTransformed, composite);
                whiteBalanceDerivativesLocalTransformed.ForEach(responseDerivOuter.Multiply);
                whiteBalanceDerivativesLocalTransformed.CopyTo(colorDerivativesLocal, currentIndex);
            }
        }

        /// <summary>
        /// Local derivatives for the inverse chain. In this chain exposure is the third stage and
        /// white balance the second, so the upstream and downstream matrices differ from the
        /// forward version.
        /// </summary>
        public void GetDerivativesInnerLocalInverse(PhotometricModelEstimation modelEstimation, FloatingPoint location, Color64 color, Color64[] colorDerivativesLocal, bool composite)
        {
            Color64 colorAfter1 = ResponseFunction.ApplyInverse(location, color);
            Color64 colorAfter2 = WhiteBalance.ApplyInverse(location, colorAfter1);
            Color64 colorAfter3 = Exposure.ApplyInverse(location, colorAfter2);

            ColorMatrix responseDerivOuter = ResponseFunction.GetDerivativesOuterInverse(location, color);
            ColorMatrix whiteBalanceDerivOuter = WhiteBalance.GetDerivativesOuterInverse(location, colorAfter1);
            ColorMatrix exposureDerivOuter = Exposure.GetDerivativesOuterInverse(location, colorAfter2);
            ColorMatrix vignettingDerivOuter = Vignetting.GetDerivativesOuterInverse(location, colorAfter3);

            int currentIndex = 0;

            int exposureParameterCount = ((modelEstimation & PhotometricModelEstimation.Exposure) != 0) ? Exposure.ParameterCount : 0;
            if (exposureParameterCount > 0)
            {
                Color64[] exposureDerivativesLocalTransformed = new Color64[exposureParameterCount];
                if (composite)
                {
                    // Upstream of inverse exposure are response and white balance. After the inner
                    // call, only vignetting remains downstream.
                    ArrayUtils.Copy(colorDerivativesLocal, currentIndex, exposureDerivativesLocalTransformed, 0, exposureParameterCount);
                    exposureDerivativesLocalTransformed.ForEach(responseDerivOuter.Multiply);
                    exposureDerivativesLocalTransformed.ForEach(whiteBalanceDerivOuter.Multiply);
                }

                // Evaluated at colorAfter2, the color that inverse exposure receives.
                Exposure.GetDerivativesInnerInverse(location, colorAfter2, ref exposureDerivativesLocalTransformed, composite);
                exposureDerivativesLocalTransformed.ForEach(vignettingDerivOuter.Multiply);
                exposureDerivativesLocalTransformed.CopyTo(colorDerivativesLocal, currentIndex);
            }

            currentIndex += exposureParameterCount;

            int whiteBalanceParameterCount = ((modelEstimation & PhotometricModelEstimation.WhiteBalance) != 0) ? WhiteBalance.ParameterCount : 0;
            if (whiteBalanceParameterCount > 0)
            {
                Color64[] whiteBalanceDerivativesLocalTransformed = new Color64[whiteBalanceParameterCount];
                if (composite)
                {
                    // Only the response Jacobian lies upstream of inverse white balance.
                    ArrayUtils.Copy(colorDerivativesLocal, currentIndex, whiteBalanceDerivativesLocalTransformed, 0, whiteBalanceParameterCount);
                    whiteBalanceDerivativesLocalTransformed.ForEach(responseDerivOuter.Multiply);
                }

                // Evaluated at colorAfter1, the color after inverse response. Afterwards exposure
                // and vignetting carry the result to the final output.
                WhiteBalance.GetDerivativesInnerInverse(location, colorAfter1, ref whiteBalanceDerivativesLocalTransformed, composite);
                whiteBalanceDerivativesLocalTransformed.ForEach(exposureDerivOuter.Multiply);
                whiteBalanceDerivativesLocalTransformed.ForEach(vignettingDerivOuter.Multiply);
                whiteBalanceDerivativesLocalTransformed.CopyTo(colorDerivativesLocal, currentIndex);
            }
        }

        /// <summary>
        /// Returns the Jacobian of the whole forward chain with respect to the input color. It is
        /// built by multiplying each later stage's matrix onto the left of the running product,
        /// each taken at that stage's input color.
        /// </summary>
        public ColorMatrix GetDerivativesOuterForward(FloatingPoint location, Color64 color)
        {
            Color64 colorAfter1 = Vignetting.ApplyForward(location, color);
            Color64 colorAfter2 = Exposure.ApplyForward(location, colorAfter1);
            Color64 colorAfter3 = WhiteBalance.ApplyForward(location, colorAfter2);

            ColorMatrix result = Vignetting.GetDerivativesOuterForward(location, color);
            result = Exposure.GetDerivativesOuterForward(location, colorAfter1).Multiply(result);
            result = WhiteBalance.GetDerivativesOuterForward(location, colorAfter2).Multiply(result);
            result = ResponseFunction.GetDerivativesOuterForward(location, colorAfter3).Multiply(result);
            return result;
        }

        public ColorMatrix GetDerivativesOuterInverse(FloatingPoint location, Color64 color)
        {
            // The inverse intermediates are computed first so that each inverse Jacobian is taken
            // at its own input color.
            Color64 colorAfter1 = ResponseFunction.ApplyInverse(location, color);
            Color64 colorAfter2 = WhiteBalance.ApplyInverse(location, colorAfter1);
            Color64 colorAfter3 = Exposure.ApplyInverse(location, colorAfter2);

            // The running product starts with response, the first inverse stage, and ends with
            // vignetting on the left, in the reverse order of the forward product.
            ColorMatrix result = ResponseFunction.GetDerivativesOuterInverse(location, color);
            result = WhiteBalance.GetDerivativesOuterInverse(location, colorAfter1).Multiply(result);
            result = Exposure.GetDerivativesOuterInverse(location, colorAfter2).Multiply(result);
            result = Vignetting.GetDerivativesOuterInverse(location, colorAfter3).Multiply(result);
            return result;
        }

        /// <summary>
        /// Counts the global slots used by the derivative and parameter methods. Only the
        /// vignetting and response flags matter, so the result is zero if neither is set. Example:
        /// 3 plus 2 gives 5.
        /// </summary>
        public int GetParameterCountGlobal(PhotometricModelEstimation modelEstimation)
        {
            int parameterCount = 0;
            if ((modelEstimation & PhotometricModelEstimation.Vignetting) == PhotometricModelEstimation.Vignetting)
                parameterCount += Vignetting.ParameterCount;

            if ((modelEstimation & PhotometricModelEstimation.Response) == PhotometricModelEstimation.Response)
                parameterCount += ResponseFunction.ParameterCount;

            return parameterCount;
        }

        /// <summary>
        /// Counts the local slots. Only the exposure and white balance flags are read, and each
        /// contributes its component's ParameterCount.
        /// </summary>
        public int GetParameterCountLocal(PhotometricModelEstimation modelEstimation)
        {
            int parameterCount = 0;
            if ((modelEstimation & PhotometricModelEstimation.Exposure) == PhotometricModelEstimation.Exposure)
                parameterCount += Exposure.ParameterCount;

            if ((modelEstimation & PhotometricModelEstimation.WhiteBalance) == PhotometricModelEstimation.WhiteBalance)
                parameterCount += WhiteBalance.ParameterCount;

            return parameterCount;
        }

        public double[] GetParametersGlobal(PhotometricModelEstimation modelEstimation)
        {
            // The array length comes from GetParameterCountGlobal, so the packing here and the
            // count cannot disagree.
            double[] parameters = new double[GetParameterCountGlobal(modelEstimation)];

            int currentIndex = 0;
            if ((modelEstimation & PhotometricModelEstimation.Vignetting) == PhotometricModelEstimation.Vignetting)
            {
                // Vignetting values come first and response values after them, matching the slot
                // order of the global derivative methods.
                Vignetting.GetParameteters().CopyTo(parameters, currentIndex);
                currentIndex += Vignetting.ParameterCount;
            }

            if ((modelEstimation & PhotometricModelEstimation.Response) == PhotometricModelEstimation.Response)
                ResponseFunction.GetParameteters().CopyTo(parameters, currentIndex);

            return parameters;
        }

        /// <summary>
        /// Packs exposure parameters and then white balance parameters, matching the local
        /// derivative layout.
        /// </summary>
        public double[] GetParametersLocal(PhotometricModelEstimation modelEstimation)
        {
            double[] parameters = new double[GetParameterCountLocal(modelEstimation)];

            int currentIndex = 0;
            if ((modelEstimation & PhotometricModelEstimation.Exposure) == PhotometricModelEstimation.Exposure)
            {
                Exposure.GetParameteters().CopyTo(parameters, currentIndex);
                currentIndex += Exposure.ParameterCount;
            }

            if ((modelEstimation & PhotometricModelEstimation.WhiteBalance) == PhotometricModelEstimation.WhiteBalance)
                WhiteBalance.GetParameteters().CopyTo(parameters, currentIndex);

            return parameters;
        }

        public void SetParametersGlobal(PhotometricModelEstimation modelEstimation, double[] parametersGlobal)
        {
            // The vector must be non-null and exactly as long as the selected components' combined
            // parameter count. A length mismatch is rejected before any component is changed.
            Checks.CheckNotNull(parametersGlobal);

            int n = parametersGlobal.Length;
            int n0 = GetParameterCountGlobal(modelEstimation);
            Checks.CheckEqual(n, n0);

            int currentIndex = 0;
            if ((modelEstimation & PhotometricModelEstimation.Vignetting) == PhotometricModelEstimation.Vignetting)
            {
                // Each component receives its own slice. Example: with counts 3 and 2, vignetting
                // gets indices 0 to 2 and response gets 3 to 4, the same order GetParametersGlobal
                // writes.
                Vignetting.SetParameters(ArrayUtils.GetRange(parametersGlobal, currentIndex, Vignetting.ParameterCount));
                currentIndex += Vignetting.ParameterCount;
            }

            if ((modelEstimation & PhotometricModelEstimation.Response) == PhotometricModelEstimation.Response)
                ResponseFunction.SetParameters(ArrayUtils.GetRange(parametersGlobal, currentIndex, ResponseFunction.ParameterCount));
        }

        public void SetParametersLocal(PhotometricModelEstimation modelEstimation, double[] parametersLocal)
        {
            // The length is checked against GetParameterCountLocal before any slice is taken, so
            // exposure is never updated from a vector that white balance would then reject.
            Checks.CheckNotNull(parametersLocal);

            int n = parametersLocal.Length;
            int n0 = GetParameterCountLocal(modelEstimation);
            Checks.CheckEqual(n, n0);

            int currentIndex = 0;
            if ((modelEstimation & PhotometricModelEstimation.Exposure) == PhotometricModelEstimation.Exposure)
            {
                // Exposure takes the first ParameterCount values, and white balance takes the rest
                // starting at currentIndex.
                Exposure.SetParameters(ArrayUtils.GetRange(parametersLocal, currentIndex, Exposure.ParameterCount));
                currentIndex += Exposure.ParameterCount;
            }

            if ((modelEstimation & PhotometricModelEstimation.WhiteBalance) == PhotometricModelEstimation.WhiteBalance)
                WhiteBalance.SetParameters(ArrayUtils.GetRange(parametersLocal, currentIndex, WhiteBalance.ParameterCount));
        }

        /// <summary>
        /// Applies the model to a whole picture in the same stage order as ApplyForward, or in
        /// reverse order when forward is false. Each stage is passed the direction flag.
        /// </summary>
        public void Apply(SpatialPicture picture, bool forward, ProcessingOptions processingOptions = null)
        {
            Base.Checks.CheckPicture(picture, true);

            if (forward)
            {
                // Stages that report IsIdentity are skipped, so a default model makes no pass over
                // the picture.
                if (!Vignetting.IsIdentity)
                    Vignetting.Apply(picture, true);

                if (!Exposure.IsIdentity)
                    Exposure.Apply(picture, true);

                if (!WhiteBalance.IsIdentity)
                    WhiteBalance.Apply(picture, true);

                if (!ResponseFunction.IsIdentity)
                    ResponseFunction.Apply(picture, true);
            }
            else
            {
                // The inverse pass starts with response and ends with vignetting, the same order
                // as ApplyInverse.
                if (!ResponseFunction.IsIdentity)
                    ResponseFunction.Apply(picture, false);

                if (!WhiteBalance.IsIdentity)
                    WhiteBalance.Apply(picture, false);

                if (!Exposure.IsIdentity)
                    Exposure.Apply(picture, false);

                if (!Vignetting.IsIdentity)
                    Vignetting.Apply(picture, false);
            }
        }

        /// <summary>Initializes a new instance of a <see cref="PhotometricModel"/> object from an Xml element.</summary>
        public static PhotometricModel FromXml(XElement element)
        {
            // Each component reads its own child element, found by that component's XmlName. The
            // order of the children in the document therefore does not matter when reading.
            Checks.CheckNotNull(element);

            var exposure = Exposure.FromXml(element.Element(Exposure.XmlName));
            var responseFunction = ResponseFunction.FromXml(element.Element(ResponseFunction.XmlName));
            var vignetting = Vignetting.FromXml(element.Element(Vignetting.XmlName));
            var whiteBalance = WhiteBalance.FromXml(element.Element(WhiteBalance.XmlName));
            // The constructor's null checks also apply to whatever the four component readers
            // return.
            return new PhotometricModel(vignetting, exposure, whiteBalance, responseFunction);
        }

        /// <summary>Gets a Xml object representing this object.</summary>
        public XElement ToXml()
        {
            // The children are written in chain order. FromXml looks them up by name, so the order
            // is not needed to read them back.
            return new XElement(XmlName,
                Vignetting.ToXml(),
                Exposure.ToXml(),
                WhiteBalance.ToXml(),
                ResponseFunction.ToXml());
        }

        #endregion Methods
    }
}
