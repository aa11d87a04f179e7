/*
 * Fits the transforms of several mosaic nodes and one shared lens model together by least squares
 * over point pairs that link two nodes. The parameter vector holds one block of transform
 * parameters per bundle block, with the lens parameters at its end. A pair whose column index is
 * -1 refers to a fixed node, whose matrices come from dictionaries precomputed in the constructor.
 * GetResidual, GetJacobian and GetHessianGradient each start fresh caches keyed by node pair, and
 * GetPairDerivatives feeds both derivative methods, two rows per pair. All of them write candidate
 * parameters into one working transform and lens model held by the instance, so calls on one
 * instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Base.Math;
using CalneDor.Core;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace CalneDor.Stitching
{
	public sealed class BundleEstimationModel : EstimationModel<BundleEstimationPair>
	{
		private readonly IList<int> nodeIndices;

		/// <summary>
		/// Its Count sets how many transform blocks the parameter vector holds and how many times
		/// GetWeights repeats the transform weights; an empty map still reserves one block in
		/// parameterCount.
		/// </summary>
		private readonly IDictionary<int, int> mapBundleIndices;

		/// <summary>
		/// Transforms keyed by node index; any fixed node a pair refers to must have an entry,
		/// because its matrices are looked up by that key.
		/// </summary>
		private readonly IDictionary<int, Transform> transforms;

		/// <summary>
		/// Forward matrix of each given transform, computed once; only pairs whose target column is
		/// -1 read it, so these keep their initial values while estimated blocks change.
		/// </summary>
		private readonly IDictionary<int, Matrix> forwardMatrices;

		/// <summary>
		/// Inverse matrices of the given transforms, read only for a source node held fixed.
		/// </summary>
		private readonly IDictionary<int, Matrix> inverseMatrices;

		/// <summary>
		/// Working transform cloned from the first entry of transforms; its Parameters array is
		/// overwritten with a block's slice before each matrix or gradient is taken from it.
		/// </summary>
		private readonly Transform transform;

		private readonly LensModel lensModel;

		private readonly LensModelEstimation lensModelEstimation;

		private readonly int transformParameterCount;

		private readonly int lensParameterCount;

		/// <summary>
		/// Total length of the parameter vector; the lens slice always starts at parameterCount -
		/// lensParameterCount.
		/// </summary>
		private readonly int parameterCount;

		public IList<int> NodeIndices
		{
			get
			{
				return this.nodeIndices;
			}
		}

		public IDictionary<int, int> MapBundleIndices
		{
			get
			{
				return this.mapBundleIndices;
			}
		}

		public IDictionary<int, Transform> Transforms
		{
			get
			{
				return this.transforms;
			}
		}

		public Transform TransformReference
		{
			get
			{
				return this.transform;
			}
		}

		public LensModel LensModelReference
		{
			get
			{
				return this.lensModel;
			}
		}

		/// <summary>
		/// Holds the nodes being estimated and their map to bundle blocks, the current transforms
		/// of all nodes (the fixed ones are read from their matrices) and the shared lens model.
		/// One working transform of the mosaic's kind is reused for every evaluation.
		/// </summary>
		public BundleEstimationModel(IList<int> nodeIndices, IDictionary<int, int> mapBundleIndices, IDictionary<int, Transform> transforms,
			IList<BundleEstimationPair> pairs, LensModel lensModel, LensModelEstimation lensModelEstimation)
			: base(ErrorMetric.Transfer)
		{
			Checks.CheckNotNull(nodeIndices);
			Checks.CheckNotNull(mapBundleIndices);
			Checks.CheckNotNull(transforms);
			Checks.CheckNotNull(pairs);
			Checks.CheckNotNull(lensModel);
			Checks.CheckTrue(transforms.Count > 0);

			this.nodeIndices = nodeIndices;
			this.mapBundleIndices = mapBundleIndices;
			this.transforms = transforms;
			// Precomputing both directions here lets a fixed node cost one dictionary lookup per
			// evaluation.
			this.forwardMatrices = transforms.ToDictionary(pair => pair.Key, pair => pair.Value.ToMatrix());
			this.inverseMatrices = transforms.ToDictionary(pair => pair.Key, pair => pair.Value.GetInverse().ToMatrix());
			// First() is the reason transforms must be non-empty, which the check above enforces.
			this.transform = (Transform)transforms.Values.First().Clone();
			this.lensModel = (LensModel)lensModel.Clone();
			this.lensModelEstimation = lensModelEstimation;
			this.transformParameterCount = this.transform.Parameters.Length;
			// Zero when no lens parameter is estimated; every lens branch below is then skipped
			// and the lens stays as given.
			this.lensParameterCount = lensModel.GetParameterCount(lensModelEstimation);
			// Example: 3 bundle blocks, 8 transform parameters and 2 lens parameters give 3·8 + 2
			// = 26.
			this.parameterCount = GetModelParameterCount(this.transformParameterCount, this.lensParameterCount, Math.Max(1, mapBundleIndices.Count));
		}

		/// <summary>
		/// Scales a per-observation tolerance to a total: n = 100 and tolerance 0.5 give 100·0.25 =
		/// 25. n must be positive and tolerance non-negative.
		/// </summary>
		public static double GetObjectiveValue(int n, double tolerance)
		{
			Checks.CheckTrue(n > 0);
			Checks.CheckDouble(tolerance);
			Checks.CheckTrue(tolerance >= 0.0);
			return n * MathUtils.Sqr(tolerance);
		}

		/// <summary>
		/// Each node contributes at least one column while the lens may contribute none, hence the
		/// differing checks.
		/// </summary>
		public static int GetModelParameterCount(int transformParameterCount, int lensModelParameterCount, int nodeCount)
		{
			Checks.CheckTrue(transformParameterCount > 0);
			Checks.CheckTrue(lensModelParameterCount >= 0);
			Checks.CheckTrue(nodeCount > 0);
			return nodeCount * transformParameterCount + lensModelParameterCount;
		}

		/// <summary>
		/// Builds forward(target)·inverse(source), which carries an undistorted source point into
		/// the target node's frame. A fixed side (column -1) is read from the precomputed
		/// dictionaries; an estimated side loads its parameter slice into the working transform.
		/// The result is cached under the node pair, so later pairs between the same two nodes
		/// reuse it within one call.
		/// </summary>
		private Matrix GetRelativeMatrix(IDictionary<uint, Matrix> matrixCache, Vector<double> parameters, BundleEstimationPair pair)
		{
			// Node indices are narrowed to 16 bits for the key, so they must fit in a ushort for
			// keys to stay distinct.
			uint key = Mosaic.CombineIndices((ushort)pair.IndexNodeSource, (ushort)pair.IndexNodeTarget);
			Matrix matrix;
			if(matrixCache.TryGetValue(key, out matrix))
			{
				return matrix;
			}
			Matrix sourceMatrix;
			if(pair.IndexColumnSource == -1)
			{
				sourceMatrix = this.inverseMatrices[pair.IndexNodeSource];
			}
			else
			{
				// The source slice is consumed here before the target slice overwrites the same
				// working transform below.
				parameters.SubVector(pair.IndexColumnSource, this.transformParameterCount).ToArray().CopyTo(this.transform.Parameters, 0);
				sourceMatrix = this.transform.GetInverse().ToMatrix();
			}
			Matrix targetMatrix;
			if(pair.IndexColumnTarget == -1)
			{
				targetMatrix = this.forwardMatrices[pair.IndexNodeTarget];
			}
			else
			{
				parameters.SubVector(pair.IndexColumnTarget, this.transformParameterCount).ToArray().CopyTo(this.transform.Parameters, 0);
				targetMatrix = this.transform.ToMatrix();
			}
			// Source inverse is applied first, then target forward.
			matrix = targetMatrix.Multiply(sourceMatrix);
			matrixCache.Add(key, matrix);
			return matrix;
		}

		/// <summary>
		/// Two rows per pair, x then y, so residual must hold 2·data.Count entries. Lens parameters
		/// are loaded before the loop because every pair's undistort and redistort read them.
		/// </summary>
		public override void GetResidual(IList<BundleEstimationPair> data, Vector<double> parameters, ref Vector<double> residual)
		{
			Dictionary<uint, Matrix> matrixCache = new Dictionary<uint, Matrix>();
			if(this.lensParameterCount != 0)
			{
				this.lensModel.SetParameters(this.lensModelEstimation, parameters.SubVector(this.parameterCount - this.lensParameterCount, this.lensParameterCount).ToArray());
			}
			int row = 0;
			foreach(BundleEstimationPair pair in data)
			{
				Matrix matrix = this.GetRelativeMatrix(matrixCache, parameters, pair);
				// The source point is undistorted, carried by the relative matrix and redistorted,
				// then compared with the observed target point.
				Point point = this.lensModel.TransformPointInverse(pair.PointSource);
				point = matrix.Multiply(point);
				point = this.lensModel.TransformPointForward(point);
				residual[row++] = point.X - pair.PointTarget.X;
				residual[row++] = point.Y - pair.PointTarget.Y;
			}
		}

		/// <summary>
		/// Writes only the columns a pair touches: its source block and target block, each skipped
		/// for a fixed node, and the shared lens columns. Clearing first leaves every other entry
		/// zero.
		/// </summary>
		public override void GetJacobian(IList<BundleEstimationPair> data, Vector<double> parameters, ref Matrix<double> jacobian)
		{
			Dictionary<uint, Matrix> matrixCache = new Dictionary<uint, Matrix>();
			Dictionary<uint, Matrix[]> gradientCache = new Dictionary<uint, Matrix[]>();
			int columnCount = this.transformParameterCount * 2;
			if(this.lensParameterCount != 0)
			{
				columnCount += this.lensParameterCount;
			}
			// Local layout: columns 0..t-1 are the source block, t..2t-1 the target block, then
			// the lens. The buffer is reused for all pairs; a fixed side's columns keep stale
			// values but are never read, because the same -1 tests guard reading and writing.
			double[,] derivatives = new double[2, columnCount];
			jacobian.Clear();
			int row = 0;
			foreach(BundleEstimationPair pair in data)
			{
				this.GetPairDerivatives(pair, parameters, matrixCache, gradientCache, ref derivatives);
				if(pair.IndexColumnSource != -1)
				{
					for(int index = 0; index < this.transformParameterCount; index++)
					{
						jacobian[row, pair.IndexColumnSource + index] = derivatives[0, index];
						jacobian[row + 1, pair.IndexColumnSource + index] = derivatives[1, index];
					}
				}
				if(pair.IndexColumnTarget != -1)
				{
					for(int index = 0; index < this.transformParameterCount; index++)
					{
						jacobian[row, pair.IndexColumnTarget + index] = derivatives[0, this.transformParameterCount + index];
						jacobian[row + 1, pair.IndexColumnTarget + index] = derivatives[1, this.transformParameterCount + index];
					}
				}
				if(this.lensParameterCount != 0)
				{
					for(int index = 0; index < this.lensParameterCount; index++)
					{
						// Example: t = 8, two lens parameters, parameterCount 26: local columns 16
						// and 17 go to global columns 24 and 25.
						jacobian[row, this.parameterCount - this.lensParameterCount + index] = derivatives[0, columnCount - this.lensParameterCount + index];
						jacobian[row + 1, this.parameterCount - this.lensParameterCount + index] = derivatives[1, columnCount - this.lensParameterCount + index];
					}
				}
				row += 2;
			}
		}

		/// <summary>
		/// Accumulates the Gauss-Newton terms JᵀJ into hessian and Jᵀr into gradient pair by pair,
		/// without storing the full Jacobian. residual must come from GetResidual at the same
		/// parameters, since rows are matched two per pair in the same order.
		/// </summary>
		public override void GetHessianGradient(IList<BundleEstimationPair> data, Vector<double> parameters, Vector<double> residual, ref Matrix<double> hessian, ref Vector<double> gradient)
		{
			Dictionary<uint, Matrix> matrixCache = new Dictionary<uint, Matrix>();
			Dictionary<uint, Matrix[]> gradientCache = new Dictionary<uint, Matrix[]>();
			int columnCount = this.transformParameterCount * 2;
			if(this.lensParameterCount != 0)
			{
				columnCount += this.lensParameterCount;
			}
			double[,] derivatives = new double[2, columnCount];
			// Maps each local derivative column to its global parameter column, with -1 marking a
			// fixed node's block so it is skipped.
			int[] columns = new int[columnCount];
			hessian.Clear();
			gradient.Clear();
			int row = 0;
			foreach(BundleEstimationPair pair in data)
			{
				this.GetPairDerivatives(pair, parameters, matrixCache, gradientCache, ref derivatives);
				if(pair.IndexColumnSource != -1)
				{
					for(int index = 0; index < this.transformParameterCount; index++)
					{
						columns[index] = pair.IndexColumnSource + index;
					}
				}
				else
				{
					for(int index = 0; index < this.transformParameterCount; index++)
					{
						columns[index] = -1;
					}
				}
				if(pair.IndexColumnTarget != -1)
				{
					for(int index = 0; index < this.transformParameterCount; index++)
					{
						columns[this.transformParameterCount + index] = pair.IndexColumnTarget + index;
					}
				}
				else
				{
					for(int index = 0; index < this.transformParameterCount; index++)
					{
						columns[this.transformParameterCount + index] = -1;
					}
				}
				if(this.lensParameterCount != 0)
				{
					for(int index = 0; index < this.lensParameterCount; index++)
					{
						columns[columnCount - this.lensParameterCount + index] = this.parameterCount - this.lensParameterCount + index;
					}
				}
				// The diagonal gets the sum of squares over both rows; each off-diagonal product
				// over both rows is added once per unordered pair of local columns and mirrored,
				// keeping hessian symmetric.
				for(int index = 0; index < columnCount; index++)
				{
					int column = columns[index];
					if(column == -1)
					{
						continue;
					}
					double value = derivatives[0, index];
					hessian[column, column] += value * value;
					gradient[column] += value * residual[row];
					value = derivatives[1, index];
					hessian[column, column] += value * value;
					gradient[column] += value * residual[row + 1];
					for(int other = index + 1; other < columnCount; other++)
					{
						int otherColumn = columns[other];
						if(otherColumn != -1)
						{
							value = derivatives[0, index] * derivatives[0, other] + derivatives[1, index] * derivatives[1, other];
							hessian[column, otherColumn] += value;
							hessian[otherColumn, column] += value;
						}
					}
				}
				row += 2;
			}
		}

		/// <summary>
		/// Repeats the working transform's weights for each entry of the map and puts the lens
		/// weights in the last lensParameterCount entries, matching the parameter layout.
		/// </summary>
		public override void GetWeights(Vector<double> parameters, ref Vector<double> weights)
		{
			Vector<double> transformWeights = new DenseVector(this.transformParameterCount);
			this.transform.GetWeights(ref transformWeights);
			int offset = 0;
			for(int index = 0; index < this.mapBundleIndices.Count; index++)
			{
				transformWeights.CopySubVectorTo(weights, 0, offset, this.transformParameterCount);
				offset += this.transformParameterCount;
			}
			if(this.lensParameterCount != 0)
			{
				Vector<double> lensWeights = new DenseVector(this.lensParameterCount);
				this.lensModel.GetWeights(this.lensModelEstimation, ref lensWeights);
				lensWeights.CopySubVectorTo(weights, 0, this.parameterCount - this.lensParameterCount, this.lensParameterCount);
			}
		}

		/// <summary>
		/// With q2 the undistorted source point, q3 = M·q2 and Jf the lens forward Jacobian at q3,
		/// a source parameter gives Jf·(T_t·∂T_s⁻¹)·q2 and a target parameter Jf·(∂T_t·T_s⁻¹)·q2.
		/// The products in parentheses depend only on the node pair and are cached for the call; a
		/// fixed side's entries stay null and are never read.
		/// </summary>
		private void GetPairDerivatives(BundleEstimationPair pair, Vector<double> parameters, Dictionary<uint, Matrix> matrixCache, Dictionary<uint, Matrix[]> gradientCache, ref double[,] derivatives)
		{
			Matrix matrix = this.GetRelativeMatrix(matrixCache, parameters, pair);
			if(this.lensParameterCount != 0)
			{
				double[] lensParameters = parameters.SubVector(this.parameterCount - this.lensParameterCount, this.lensParameterCount).ToArray();
				this.lensModel.SetParameters(this.lensModelEstimation, lensParameters);
			}
			uint key = Mosaic.CombineIndices((ushort)pair.IndexNodeSource, (ushort)pair.IndexNodeTarget);
			Matrix[] gradients;
			if(!gradientCache.TryGetValue(key, out gradients))
			{
				Matrix[] sourceGradients = new Matrix[this.transformParameterCount];
				Matrix[] targetGradients = new Matrix[this.transformParameterCount];
				Matrix sourceMatrix;
				if(pair.IndexColumnSource == -1)
				{
					sourceMatrix = this.inverseMatrices[pair.IndexNodeSource];
				}
				else
				{
					// Loading the source slice, then the target slice, reuses one working
					// transform; each gradient is taken right after its own slice is loaded.
					parameters.SubVector(pair.IndexColumnSource, this.transformParameterCount).ToArray().CopyTo(this.transform.Parameters, 0);
					sourceMatrix = this.transform.ToMatrix().Inverse();
					this.transform.GetGradientInverse(ref sourceGradients);
				}
				Matrix targetMatrix;
				if(pair.IndexColumnTarget == -1)
				{
					targetMatrix = this.forwardMatrices[pair.IndexNodeTarget];
				}
				else
				{
					parameters.SubVector(pair.IndexColumnTarget, this.transformParameterCount).ToArray().CopyTo(this.transform.Parameters, 0);
					targetMatrix = this.transform.ToMatrix();
					this.transform.GetGradient(ref targetGradients);
				}
				gradients = new Matrix[this.transformParameterCount * 2];
				for(int index = 0; index < this.transformParameterCount; index++)
				{
					gradients[index] = pair.IndexColumnSource != -1 ? targetMatrix.Multiply(sourceGradients[index]) : null;
					gradients[index + this.transformParameterCount] = pair.IndexColumnTarget != -1 ? targetGradients[index].Multiply(sourceMatrix) : null;
				}
				gradientCache.Add(key, gradients);
			}
			Point point = pair.PointSource;
			Point point2 = this.lensModel.TransformPointInverse(point);
			Point point3 = matrix.Multiply(point2);
			Matrix jacobianForward = this.lensModel.GetJacobianForward(point3);
			if(pair.IndexColumnSource != -1)
			{
				for(int index = 0; index < this.transformParameterCount; index++)
				{
					Point point4 = jacobianForward.Multiply(gradients[index].Multiply(point2));
					derivatives[0, index] = point4.X;
					derivatives[1, index] = point4.Y;
				}
			}
			if(pair.IndexColumnTarget != -1)
			{
				for(int index = 0; index < this.transformParameterCount; index++)
				{
					Point point5 = jacobianForward.Multiply(gradients[index + this.transformParameterCount].Multiply(point2));
					derivatives[0, this.transformParameterCount + index] = point5.X;
					derivatives[1, this.transformParameterCount + index] = point5.Y;
				}
			}
			if(this.lensParameterCount != 0)
			{
				Point[] lensDerivatives = new Point[this.lensParameterCount];
				// Lens derivatives follow the same chain: derivatives of the inverse mapping at
				// the raw source point are carried through the relative matrix, then handed in the
				// same array to GetDerivativesForward at q3 with the final flag set.
				this.lensModel.GetDerivativesInverse(this.lensModelEstimation, point, ref lensDerivatives, false);
				for(int index = 0; index < this.lensParameterCount; index++)
				{
					lensDerivatives[index] = matrix.Multiply(lensDerivatives[index]);
				}
				this.lensModel.GetDerivativesForward(this.lensModelEstimation, point3, ref lensDerivatives, true);
				for(int index = 0; index < this.lensParameterCount; index++)
				{
					Point point6 = lensDerivatives[index];
					derivatives[0, this.transformParameterCount * 2 + index] = point6.X;
					derivatives[1, this.transformParameterCount * 2 + index] = point6.Y;
				}
			}
		}
	}
}
