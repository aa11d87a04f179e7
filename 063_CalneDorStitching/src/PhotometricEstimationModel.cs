namespace CalneDor.Stitching
{
   using System;
   using Checks = CalneDor.Core.Checks;
   using System.Collections.Generic;
   using Base;
   using Base.ColorManagement;
   using Base.Math.Solvers;
   using Core;
   using MathNet.Numerics.LinearAlgebra;
   using LocalizableStrings = StitchingLocalizableStrings;

   /// <summary>
   ///   Represents an error function which is optimized to find the optimal set of photometric parameters.
   /// </summary>
   public sealed class PhotometricEstimationModel : INonlinearModel<PhotometricEstimationPair>
   {
      #region Constants

      /// <summary>
      ///   The number of residuals of each <see cref="PhotometricEstimationPair" /> when using
      ///   <see cref="ErrorMetric.SymmetricTransfer" />.
      /// </summary>
      private const int VectorSizeSymmetricTransfer = 6;

      /// <summary>
      ///   The number of residuals of each <see cref="PhotometricEstimationPair" /> when using
      ///   <see cref="ErrorMetric.Transfer" />.
      /// </summary>
      private const int VectorSizeTransfer = 3;

      #endregion

      #region Constructors

      /// <summary>
      ///   Initializes a new instance of the <see cref="PhotometricEstimationModel" /> class.
      /// </summary>
      /// <param name="modelEstimation">The type of model estimation which defines the robustness level.</param>
      /// <param name="photometricModel">The initial photometric model.</param>
      /// <param name="errorMetric">The photometric error function to estimate the parameters.</param>
      public PhotometricEstimationModel(
         PhotometricModelEstimation modelEstimation,
         PhotometricModel photometricModel,
         ErrorMetric errorMetric)
      {
         // ModelEstimation.None would leave nothing to estimate, so it is rejected here, before
         // any parameter count is derived from it.
         Checks.CheckNotEqual(modelEstimation, PhotometricModelEstimation.None);
         Checks.CheckNotNull(photometricModel);
         Checks.CheckEqualAny(errorMetric, ErrorMetric.Transfer, ErrorMetric.SymmetricTransfer);

         // The parameter counts depend on the estimation type, so they are taken once here and fix
         // the size of every buffer below.
         this.m_Model = modelEstimation;
         this.m_ParameterCountGlobal = photometricModel.GetParameterCountGlobal(modelEstimation);
         this.m_ParameterCountLocal = photometricModel.GetParameterCountLocal(modelEstimation);
         // Source and target are separate clones, so one pair's two images can hold different
         // local parameters at once without touching the caller's model.
         this.m_ModelSource = (PhotometricModel)photometricModel.Clone();
         this.m_ModelTarget = (PhotometricModel)photometricModel.Clone();
         this.m_ErrorMetric = errorMetric;

         // These buffers are reused for every sample, so their lengths must match the counts the
         // models report for this estimation type.
         this.m_InnerDerivativesLocal = new Color64[this.m_ParameterCountLocal];
         this.m_InnerDerivativesGlobal = new Color64[this.m_ParameterCountGlobal];

         int errorVectorSize;
         switch (this.m_ErrorMetric)
         {
            case ErrorMetric.SymmetricTransfer:
               errorVectorSize = VectorSizeSymmetricTransfer;
               break;

            case ErrorMetric.Transfer:
               errorVectorSize = VectorSizeTransfer;
               break;

            default:
               throw new ApplicationException(StitchingLocalizableStrings.UnrecognizedPhotometricErrorMetricExceptionMessage.Format(this.m_ErrorMetric));
         }

         // Each row has the source locals, then the target locals, then the globals. With 1 local
         // and 0 global parameters that is 1*2+0 = 2 columns.
         this.m_RowSize = (this.m_ParameterCountLocal * 2) + this.m_ParameterCountGlobal;
         // This holds one row per residual: 3 for Transfer and 6 for SymmetricTransfer.
         this.m_RowValues = new Double[errorVectorSize, this.m_RowSize];
         this.m_VectorSize = errorVectorSize;

         // These are the column offsets of the three blocks inside a row of m_RowValues, not
         // positions in the parameter vector.
         this.m_IndexSource = 0;
         this.m_IndexTarget = this.m_ParameterCountLocal;
         this.m_IndexGlobal = (this.m_ParameterCountLocal * 2);
      }

      #endregion

      #region Methods

      /// <summary>
      ///   Calculates the approximation of the Hessian matrix and the gradient vector.
      /// </summary>
      /// <param name="data">The data.</param>
      /// <param name="parameters">The parameters to estimate.</param>
      /// <param name="residual">The vector with the images of all <paramref name="parameters" />.</param>
      /// <param name="hessian">
      ///   The Hessian matrix as a positive-definite, symmetric matrix approximating the second derivatives of
      ///   the cost function at the point defined by <paramref name="parameters" />.
      /// </param>
      /// <param name="gradient">
      ///   The gradient vector containing the first derivatives at the point defined by
      ///   <paramref name="parameters" />.
      /// </param>
      public void GetHessianGradient(IList<PhotometricEstimationPair> data, Vector<double> parameters, Vector<double> residual, ref Matrix<double> hessian, ref Vector<double> gradient)
      {
         // The parameter vector holds all image locals first, laid out image by image, with the
         // globals at the end. This value is therefore the offset where the globals start, not a
         // count.
         int parameterCountLocal = this.m_ParameterCountLocal;
         int parameterCountGlobal = parameters.Count - this.m_ParameterCountGlobal;
         // This maps each row column to a column of the full Hessian. The global slots are the
         // same for every pair, so they are filled once before the loop.
         int[] indices = new int[this.m_RowSize];
         for (int i = 0; i < this.m_ParameterCountGlobal; i++)
         {
            indices[this.m_IndexGlobal + i] = parameterCountGlobal + i;
         }

         // Globals must be set before the per-pair locals, because FillRowValues reads both from
         // the two cloned models.
         this.SetParameters(parameters, parameterCountGlobal);

         // This is the offset into the residual vector. It advances by m_VectorSize per pair and
         // must follow the same pair order that GetResidual used.
         int kResidual = 0;
         foreach (PhotometricEstimationPair t in data)
         {
            // Pair k's locals start at bundle*local. For example, bundle 3 with 1 local parameter
            // starts at 3.
            int indexBundleSource = t.IndexBundleSource * parameterCountLocal;
            int indexBundleTarget = t.IndexBundleTarget * parameterCountLocal;
            for (int k = 0; k < parameterCountLocal; k++)
            {
               indices[this.m_IndexSource + k] = indexBundleSource + k;
               indices[this.m_IndexTarget + k] = indexBundleTarget + k;
            }

            this.SetParameters(parameters, t.IndexBundleSource, t.IndexBundleTarget);
            this.FillRowValues(t);
            for (int k = 0; k < this.m_RowSize; k++)
            {
               // The variable is reused here to hold the Hessian column for row column k. It no
               // longer holds a bundle offset.
               indexBundleSource = indices[k];
               for (int i = 0; i < this.m_VectorSize; i++)
               {
                  double rowValue = this.m_RowValues[i, k];
                  // This accumulates J^T J on the diagonal and J^T r for the gradient. The caller
                  // must pass both zeroed, because this only adds.
                  hessian[indexBundleSource, indexBundleSource] += rowValue * rowValue;
                  gradient[indexBundleSource] += rowValue * residual[kResidual + i];
               }

               // Only pairs above the diagonal are computed, and each is mirrored so the Hessian
               // stays symmetric. Each entry costs m_VectorSize multiplies.
               for (int l = k + 1; l < this.m_RowSize; l++)
               {
                  indexBundleTarget = indices[l];
                  double product = 0.0;
                  for (int j = 0; j < this.m_VectorSize; j++)
                  {
                     product += this.m_RowValues[j, k] * this.m_RowValues[j, l];
                  }

                  hessian[indexBundleSource, indexBundleTarget] += product;
                  hessian[indexBundleTarget, indexBundleSource] += product;
               }
            }

            // The step must equal the residuals per pair, or later pairs would read the wrong
            // residuals.
            kResidual += this.m_VectorSize;
         }
      }

      /// <summary>
      ///   Calculates the Jacobian matrix.
      /// </summary>
      /// <param name="data">The data.</param>
      /// <param name="parameters">The parameters to estimate.</param>
      /// <param name="jacobian">The Jacobian matrix of the residual functions with respect to the <paramref name="parameters" />.</param>
      public void GetJacobian(IList<PhotometricEstimationPair> data, Vector<double> parameters, ref Matrix<double> jacobian)
      {
         // This is the start offset of the globals in the parameter vector, as in
         // GetHessianGradient.
         int parameterCountGlobal = parameters.Count - this.m_ParameterCountGlobal;
         this.SetParameters(parameters, parameterCountGlobal);
         int kSample = 0;
         foreach (PhotometricEstimationPair t in data)
         {
            int indexBundleSource = t.IndexBundleSource * this.m_ParameterCountLocal;
            int indexBundleTarget = t.IndexBundleTarget * this.m_ParameterCountLocal;
            this.SetParameters(parameters, t.IndexBundleSource, t.IndexBundleTarget);
            this.FillRowValues(t);
            // Only the columns of this pair's two images and the globals are written. Other
            // entries in the pair's rows keep whatever the caller put there.
            for (int k = 0; k < this.m_VectorSize; k++)
            {
               for (int i = 0; i < this.m_ParameterCountLocal; i++)
               {
                  jacobian[kSample + k, indexBundleSource + i] = this.m_RowValues[k, this.m_IndexSource + i];
               }

               for (int i = 0; i < this.m_ParameterCountLocal; i++)
               {
                  jacobian[kSample + k, indexBundleTarget + i] = this.m_RowValues[k, this.m_IndexTarget + i];
               }

               for (int i = 0; i < this.m_ParameterCountGlobal; i++)
               {
                  jacobian[kSample + k, parameterCountGlobal + i] = this.m_RowValues[k, this.m_IndexGlobal + i];
               }
            }

            // The Jacobian row block must follow the same pair order and step as the residual
            // vector.
            kSample += this.m_VectorSize;
         }
      }

      /// <summary>
      ///   Calculates the residuals for the given data and returns the residual vector.
      /// </summary>
      /// <param name="data">The data.</param>
      /// <param name="parameters">The parameters to estimate.</param>
      /// <param name="residual">
      ///   The residual vector, i.e. the vector with the values of all residual function for the point
      ///   defined by <paramref name="parameters" />.
      /// </param>
      public void GetResidual(IList<PhotometricEstimationPair> data, Vector<double> parameters, ref Vector<double> residual)
      {
         // This is the offset of the globals; they are shared by all pairs, so they are set once
         // before the loop.
         int parameterCountGlobal = parameters.Count - this.m_ParameterCountGlobal;
         this.SetParameters(parameters, parameterCountGlobal);
         int kRow = 0;
         // An unrecognized metric writes nothing, but the constructor only admits the two handled
         // values.
         switch (this.m_ErrorMetric)
         {
            case ErrorMetric.SymmetricTransfer:
               foreach (PhotometricEstimationPair t in data)
               {
                  this.SetParameters(parameters, t.IndexBundleSource, t.IndexBundleTarget);
                  FloatingPoint locationSource = t.LocationSource;
                  FloatingPoint locationTarget = t.LocationTarget;
                  Color64 colorSource = t.ColorSource;
                  Color64 colorTarget = t.ColorTarget;
                  // Each sample is carried to the other image by undoing its own model and then
                  // applying the other model. The residual is the gap to the colour that image
                  // actually recorded.
                  Color64 color3Source = this.m_ModelSource.ApplyInverse(locationSource, colorSource);
                  color3Source = this.m_ModelTarget.ApplyForward(locationTarget, color3Source);
                  Color64 color3Target = this.m_ModelTarget.ApplyInverse(locationTarget, colorTarget);
                  color3Target = this.m_ModelSource.ApplyForward(locationSource, color3Target);
                  residual[kRow] = color3Source.Channel1 - colorTarget.Channel1;
                  residual[kRow + 1] = color3Source.Channel2 - colorTarget.Channel2;
                  residual[kRow + 2] = color3Source.Channel3 - colorTarget.Channel3;
                  // The second three residuals run the reverse direction, target into source, so
                  // both images are pulled toward each other.
                  residual[kRow + 3] = color3Target.Channel1 - colorSource.Channel1;
                  residual[kRow + 4] = color3Target.Channel2 - colorSource.Channel2;
                  residual[kRow + 5] = color3Target.Channel3 - colorSource.Channel3;

                  kRow += VectorSizeSymmetricTransfer;
               }

               break;

            case ErrorMetric.Transfer:
               foreach (PhotometricEstimationPair t in data)
               {
                  this.SetParameters(parameters, t.IndexBundleSource, t.IndexBundleTarget);
                  FloatingPoint locationSource = t.LocationSource;
                  FloatingPoint locationTarget = t.LocationTarget;
                  Color64 colorSource = t.ColorSource;
                  Color64 colorTarget = t.ColorTarget;
                  Color64 color3 = this.m_ModelSource.ApplyInverse(locationSource, colorSource);
                  color3 = this.m_ModelTarget.ApplyForward(locationTarget, color3);
                  {
                     residual[kRow] = color3.Channel1 - colorTarget.Channel1;
                     residual[kRow + 1] = color3.Channel2 - colorTarget.Channel2;
                     residual[kRow + 2] = color3.Channel3 - colorTarget.Channel3;
                     // The step must equal VectorSizeTransfer so that rows line up with
                     // GetJacobian and GetHessianGradient.
                     kRow += VectorSizeTransfer;
                  }
               }

               break;
         }
      }

      /// <summary>
      ///   Returns the size of the vector required for the calculation of error metrics and derivatives.
      /// </summary>
      /// <param name="data">The data points.</param>
      /// <returns>A vector size.</returns>
      public int GetVectorSize(IList<PhotometricEstimationPair> data)
      {
         // An empty list gives size 0.
         int count = data.Count;

         switch (this.m_ErrorMetric)
         {
            case ErrorMetric.SymmetricTransfer:
               return count * VectorSizeSymmetricTransfer;

            case ErrorMetric.Transfer:
               return count * VectorSizeTransfer;

            default:
               throw new ApplicationException(LocalizableStrings.UnrecognizedPhotometricErrorMetricExceptionMessage.Format(this.m_ErrorMetric));
         }
      }

      /// <summary>
      ///   Returns the weight for the <paramref name="parameters" />. Given the the current estimate is nearly perfect, the
      ///   solver will ignore the weight.
      /// </summary>
      /// <param name="parameters">The current parameters.</param>
      /// <param name="weights">The weights. Must be in the range [0..1].</param>
      public void GetWeights(Vector<double> parameters, ref Vector<double> weights)
      {
         // Every parameter gets weight 1, so the weights have no effect on the solve.
         int k = parameters.Count;

         for (int i = 0; i < k; i++)
         {
            weights[i] = 1.0;
         }
      }
      #endregion
      #region Static Methods

      /// <summary>
      ///   Returns the number of model parameters.
      /// </summary>
      /// <param name="nodeCount">The number of nodes.</param>
      /// <param name="parameterCountLocal">The local parameter count.</param>
      /// <param name="parameterCountGlobal">The global parameter count.</param>
      /// <returns>The number of parameters necessary for the current settings.</returns>
      public static int GetModelParameterCount(int nodeCount, int parameterCountLocal, int parameterCountGlobal)
      {
         // The count is all local blocks followed by the globals. For example, 4 nodes with 1
         // local and 2 globals gives 4*1+2 = 6.
         Checks.CheckTrue(nodeCount > 0);
         Checks.CheckTrue(parameterCountLocal >= 0);
         Checks.CheckTrue(parameterCountGlobal >= 0);

         return (nodeCount * parameterCountLocal) + parameterCountGlobal;
      }

      /// <summary>
      ///   Fills the derivatives matrix with the row values of the matrix.
      /// </summary>
      /// <param name="p">The point.</param>
      private void FillRowValues(PhotometricEstimationPair p)
      {
         // Any other metric leaves m_RowValues untouched from the previous pair. The constructor
         // prevents that case.
         switch (this.m_ErrorMetric)
         {
            case ErrorMetric.SymmetricTransfer:
               FillRowValuesSymmetricTransfer(p);
               break;

            case ErrorMetric.Transfer:
               FillRowValuesTransfer(p);
               break;

            default:
               break;
         }
      }

      /// <summary>
      ///   Fills the derivatives matrix of the
      ///   <see cref="INonlinearModel{PhotometricEstimationPair}" />
      ///   with row values of the matrix.
      /// </summary>
      /// <param name="p">The point.</param>
      private void FillRowValuesSymmetricTransfer(PhotometricEstimationPair p)
      {
         FloatingPoint locationSource = p.LocationSource;
         FloatingPoint locationTarget = p.LocationTarget;
         Color64 colorSource = p.ColorSource;
         Color64 colorTarget = p.ColorTarget;
         // k1 and k2 are the samples with their own model undone. They are the inputs to the other
         // image's forward model, matching the residual in GetResidual.
         Color64 k1 = this.m_ModelSource.ApplyInverse(locationSource, colorSource);
         Color64 k2 = this.m_ModelTarget.ApplyInverse(locationTarget, colorTarget);
         ColorMatrix derivateSource = this.m_ModelSource.GetDerivativesOuterForward(locationSource, k2);
         ColorMatrix derivateTarget = this.m_ModelTarget.GetDerivativesOuterForward(locationTarget, k1);

         // Inner Derivatives w.r.t. Parameters: Source Sample
         this.m_ModelSource.GetDerivativesInnerLocalInverse(this.m_Model, locationSource, colorSource, this.m_InnerDerivativesLocal, false);
         // The chain rule applies: the derivative of the inverse is scaled by the target's forward
         // outer derivative, since the source parameter acts through the target's forward model.
         this.m_InnerDerivativesLocal.ForEach(derivateTarget.Multiply);
         for (int i = 0; i < this.m_ParameterCountLocal; i++)
         {
            this.m_RowValues[0, this.m_IndexSource + i] = this.m_InnerDerivativesLocal[i].Channel1;
            this.m_RowValues[1, this.m_IndexSource + i] = this.m_InnerDerivativesLocal[i].Channel2;
            this.m_RowValues[2, this.m_IndexSource + i] = this.m_InnerDerivativesLocal[i].Channel3;
         }

         // The source model is the outer function on the reverse path, so its forward inner
         // derivatives are used without an outer factor.
         this.m_ModelSource.GetDerivativesInnerLocalForward(this.m_Model, locationSource, k2, this.m_InnerDerivativesLocal, false);
         for (int i = 0; i < this.m_ParameterCountLocal; i++)
         {
            this.m_RowValues[3, this.m_IndexSource + i] = this.m_InnerDerivativesLocal[i].Channel1;
            this.m_RowValues[4, this.m_IndexSource + i] = this.m_InnerDerivativesLocal[i].Channel2;
            this.m_RowValues[5, this.m_IndexSource + i] = this.m_InnerDerivativesLocal[i].Channel3;
         }

         // Inner Derivatives w.r.t. Parameters: Target Sample
         this.m_ModelTarget.GetDerivativesInnerLocalForward(this.m_Model, locationTarget, k1, this.m_InnerDerivativesLocal, false);
         for (int i = 0; i < this.m_ParameterCountLocal; i++)
         {
            this.m_RowValues[0, this.m_IndexTarget + i] = this.m_InnerDerivativesLocal[i].Channel1;
            this.m_RowValues[1, this.m_IndexTarget + i] = this.m_InnerDerivativesLocal[i].Channel2;
            this.m_RowValues[2, this.m_IndexTarget + i] = this.m_InnerDerivativesLocal[i].Channel3;
         }

         // The target's inverse derivative feeds the source's forward model, so it is scaled by
         // the source's outer derivative.
         this.m_ModelTarget.GetDerivativesInnerLocalInverse(this.m_Model, locationTarget, colorTarget, this.m_InnerDerivativesLocal, false);
         this.m_InnerDerivativesLocal.ForEach(derivateSource.Multiply);
         for (int i = 0; i < this.m_ParameterCountLocal; i++)
         {
            this.m_RowValues[3, this.m_IndexTarget + i] = this.m_InnerDerivativesLocal[i].Channel1;
            this.m_RowValues[4, this.m_IndexTarget + i] = this.m_InnerDerivativesLocal[i].Channel2;
            this.m_RowValues[5, this.m_IndexTarget + i] = this.m_InnerDerivativesLocal[i].Channel3;
         }

         // Inner Derivatives w.r.t. Parameters: Global
         this.m_ModelSource.GetDerivativesInnerGlobalInverse(this.m_Model, locationSource, colorSource, this.m_InnerDerivativesGlobal, false);
         this.m_ModelTarget.GetDerivativesInnerGlobalForward(this.m_Model, locationTarget, k1, this.m_InnerDerivativesGlobal, true);
         for (int i = 0; i < this.m_ParameterCountGlobal; i++)
         {
            this.m_RowValues[0, this.m_IndexGlobal + i] = this.m_InnerDerivativesGlobal[i].Channel1;
            // Each row takes its own channel, as in the Transfer version.
            this.m_RowValues[1, this.m_IndexGlobal + i] = this.m_InnerDerivativesGlobal[i].Channel2;
            this.m_RowValues[2, this.m_IndexGlobal + i] = this.m_InnerDerivativesGlobal[i].Channel3;
         }

         // This is the reverse path: the target inverse is combined with the source forward
         // through the same shared buffer.
         this.m_ModelTarget.GetDerivativesInnerGlobalInverse(this.m_Model, locationTarget, colorTarget, this.m_InnerDerivativesGlobal, false);
         this.m_ModelSource.GetDerivativesInnerGlobalForward(this.m_Model, locationSource, k2, this.m_InnerDerivativesGlobal, true);
         for (int i = 0; i < this.m_ParameterCountGlobal; i++)
         {
            this.m_RowValues[3, this.m_IndexGlobal + i] = this.m_InnerDerivativesGlobal[i].Channel1;
            this.m_RowValues[4, this.m_IndexGlobal + i] = this.m_InnerDerivativesGlobal[i].Channel2;
            this.m_RowValues[5, this.m_IndexGlobal + i] = this.m_InnerDerivativesGlobal[i].Channel3;
         }
      }

      /// <summary>
      ///   Fills the derivatives matrix of the
      ///   <see cref="INonlinearModel{PhotometricEstimationPair}" />
      ///   with row values of the matrix.
      /// </summary>
      /// <param name="p">The point.</param>
      private void FillRowValuesTransfer(PhotometricEstimationPair p)
      {
         FloatingPoint locationSource = p.LocationSource;
         FloatingPoint locationTarget = p.LocationTarget;
         Color64 colorSource = p.ColorSource;
         Color64 colorTarget = p.ColorTarget;

         Color64 k1 = this.m_ModelSource.ApplyInverse(locationSource, colorSource);
         // Only the target's outer forward derivative is needed, because the source enters solely
         // through its inverse.
         ColorMatrix derivateTarget = this.m_ModelTarget.GetDerivativesOuterForward(locationTarget, k1);

         // Inner Derivatives w.r.t. Parameters: Source Sample
         this.m_ModelSource.GetDerivativesInnerLocalInverse(this.m_Model, locationSource, colorSource, this.m_InnerDerivativesLocal, false);
         // This scales each source-local inner derivative by the target's outer derivative,
         // following the chain rule through the target's forward model.
         this.m_InnerDerivativesLocal.ForEach(derivateTarget.Multiply);
         for (int i = 0; i < this.m_ParameterCountLocal; i++)
         {
            this.m_RowValues[0, this.m_IndexSource + i] = this.m_InnerDerivativesLocal[i].Channel1;
            this.m_RowValues[1, this.m_IndexSource + i] = this.m_InnerDerivativesLocal[i].Channel2;
            this.m_RowValues[2, this.m_IndexSource + i] = this.m_InnerDerivativesLocal[i].Channel3;
         }

         // Inner Derivatives w.r.t. Parameters: Target Sample
         this.m_ModelTarget.GetDerivativesInnerLocalForward(this.m_Model, locationTarget, k1, this.m_InnerDerivativesLocal, false);
         for (int i = 0; i < this.m_ParameterCountLocal; i++)
         {
            this.m_RowValues[0, this.m_IndexTarget + i] = this.m_InnerDerivativesLocal[i].Channel1;
            this.m_RowValues[1, this.m_IndexTarget + i] = this.m_InnerDerivativesLocal[i].Channel2;
            this.m_RowValues[2, this.m_IndexTarget + i] = this.m_InnerDerivativesLocal[i].Channel3;
         }

         // Inner Derivatives w.r.t. Parameters: Global
         this.m_ModelSource.GetDerivativesInnerGlobalInverse(this.m_Model, locationSource, colorSource, this.m_InnerDerivativesGlobal, false);
         // composite true combines these with the inverse values the previous call left in the
         // same buffer, so the call order matters.
         this.m_ModelTarget.GetDerivativesInnerGlobalForward(this.m_Model, locationTarget, k1, this.m_InnerDerivativesGlobal, true);
         for (int i = 0; i < this.m_ParameterCountGlobal; i++)
         {
            this.m_RowValues[0, this.m_IndexGlobal + i] = this.m_InnerDerivativesGlobal[i].Channel1;
            this.m_RowValues[1, this.m_IndexGlobal + i] = this.m_InnerDerivativesGlobal[i].Channel2;
            this.m_RowValues[2, this.m_IndexGlobal + i] = this.m_InnerDerivativesGlobal[i].Channel3;
         }
      }

      /// <summary>
      ///   Sets the global parameters.
      /// </summary>
      /// <param name="a">The data.</param>
      /// <param name="parameterCountGlobal">Number of parameters for the model.</param>
      private void SetParameters(Vector<double> a, int parameterCountGlobal)
      {
         // The same global values go to both models, because the globals are shared by every
         // image.
         double[] parameters = new Double[this.m_ParameterCountGlobal];
         // This copies m_ParameterCountGlobal values starting at the offset passed in, which is
         // where the globals begin in the parameter vector.
         a.SubVector(parameterCountGlobal, this.m_ParameterCountGlobal).ToArray().CopyTo(parameters, 0);
         this.m_ModelSource.SetParametersGlobal(this.m_Model, parameters);
         this.m_ModelTarget.SetParametersGlobal(this.m_Model, parameters);
      }

      /// <summary>
      ///   Sets the physical parameters for the current sample.
      /// </summary>
      /// <param name="a">The data.</param>
      /// <param name="indexBundleSource">The index bundle source.</param>
      /// <param name="indexBundleTarget">The index bundle target.</param>
      private void SetParameters(Vector<double> a, int indexBundleSource, int indexBundleTarget)
      {
         // One buffer is reused for both images. The source model is set before the buffer is
         // overwritten with the target's values.
         double[] parameters = new Double[this.m_ParameterCountLocal];

         double[] parametersSource = a.SubVector(indexBundleSource * this.m_ParameterCountLocal, this.m_ParameterCountLocal).ToArray();
         double[] weightsOrClipping = parameters;
         parametersSource.CopyTo(weightsOrClipping, 0);
         this.m_ModelSource.SetParametersLocal(this.m_Model, parameters);
         // If source and target are the same bundle, both models receive identical local
         // parameters.
         a.SubVector(indexBundleTarget * this.m_ParameterCountLocal, this.m_ParameterCountLocal).ToArray().CopyTo(parameters, 0);
         this.m_ModelTarget.SetParametersLocal(this.m_Model, parameters);
      }
      #endregion
      #region Private Fields

      /// <summary>
      ///   The error metric to calculate the error of a sample during the optimization process.
      /// </summary>
      private readonly ErrorMetric m_ErrorMetric;

      /// <summary>
      ///   The estimation type, e.g. Exposure, WB or XYZ.
      /// </summary>
      private readonly PhotometricModelEstimation m_Model;

      /// <summary>
      ///   The error function per source image.
      /// </summary>
      private readonly PhotometricModel m_ModelSource;

      /// <summary>
      ///   The error function per target image.
      /// </summary>
      private readonly PhotometricModel m_ModelTarget;

      /// <summary>
      ///   The number of parameter of t he local types.
      /// </summary>
      private readonly int m_ParameterCountLocal;

      /// <summary>
      ///   The number of parameter of t he global types.
      /// </summary>
      private readonly int m_ParameterCountGlobal;

      /// <summary>
      ///   Precalculated indices for the global parameters
      /// </summary>
      private readonly int m_IndexGlobal;

      /// <summary>
      ///   Precalculated indices for the source value
      /// </summary>
      private readonly int m_IndexSource;

      /// <summary>
      ///   Precalculates indices for the target value.
      /// </summary>
      private readonly int m_IndexTarget;

      /// <summary>
      ///   The vector size of the inner derivatives.
      /// </summary>
      private readonly int m_RowSize;

      /// <summary>
      ///   The deriviatives of a single sample.
      /// </summary>
      private readonly Color64[] m_InnerDerivativesLocal;

      /// <summary>
      ///   The deriviatives of a single sample.
      /// </summary>
      private readonly Color64[] m_InnerDerivativesGlobal;

      /// <summary>
      ///   The inner derivatives for a single row. The number of rows corresponds to
      ///   the vector size of a data element. The number of columns is given by rowSize.
      /// </summary>
      private readonly Double[,] m_RowValues;

      /// <summary>
      ///   The number of residuals per data sample.
      /// </summary>
      private readonly int m_VectorSize;


      #endregion
   }
}
