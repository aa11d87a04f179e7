using System;
using System.Xml.Linq;
using CalneDor.Core;

namespace CalneDor.Stitching
{
	/// <summary>
	/// Represents a projective transformation between two pixel systems.
	/// </summary>
	public sealed class Reprojection : ICloneable
	{
		public const string XmlName = "Reprojection";
		private const string xmlnIsRotational = "isRotational";
		private const string xmlnTransform = "transform";
		private const string xmlnTransformInverse = "transformInverse";
		private const string xmlnCameraMatrixTarget = "CameraMatrixTarget";
		private const string xmlnLensModel = "LensModel";
		private const string xmlnProjectionTarget = "ProjectionTarget";


		private readonly CameraMatrix mCameraMatrixTarget;


		private readonly bool mIsRotational;


		private readonly LensModel mLensModel;


		private readonly Projection mProjectionTarget;


		private readonly Matrix mTransform;
		private readonly Matrix mTransformInverse;



		public CameraMatrix CameraMatrixTarget
		{
			get
			{
				return mCameraMatrixTarget;
			}
		}

		public bool IsRotational
		{
			get
			{
				return mIsRotational;
			}
		}

		public LensModel LensModel
		{
			get
			{
				return mLensModel;
			}
		}

		public Projection ProjectionTarget
		{
			get
			{
				return mProjectionTarget;
			}
		}

		public Matrix Transform
		{
			get
			{
				return mTransform;
			}
		}

		public Matrix TransformInverse
		{
			get
			{
				return mTransformInverse;
			}
		}


		static Reprojection()
		{
			CalneDor.Licensing.Checks.CheckLicense(CalneDor.Licensing.LicenseBit.Stitching);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Reprojection"/> class.
		/// </summary>
		/// <param name="lensModel">The source lens model.</param>
		/// <param name="transformForward">The transformation which transforms source points to the target projection.</param>
		/// <param name="projectionTarget">The target reprojection.</param>
		public Reprojection(LensModel lensModel, Transform transformForward, Projection projectionTarget,
						 CameraMatrix cameraMatrixTarget)
			: this(lensModel, transformForward.ToMatrix(), transformForward.GetInverse().ToMatrix(),
				   transformForward.IsRotational, projectionTarget, cameraMatrixTarget)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Reprojection"/> class.
		/// </summary>
		/// <param name="lensModel">The source lens model.</param>
		/// <param name="transform">The forward transformation matrix.</param>
		/// <param name="transformInverse">The inverse transformation matrix.</param>
		/// <param name="isRotational">if set to <c>true</c>, shifting of camera systems is not considered.</param>
		/// <param name="projectionTarget">The target reprojection.</param>
		/// <param name="cameraMatrixTarget">The target camera matrix.</param>
		public Reprojection(LensModel lensModel, Matrix transform, Matrix transformInverse, bool isRotational, Projection projectionTarget, CameraMatrix cameraMatrixTarget)
		{
			// Only the transforms and the target projection are required to be non-zero and
			// non-null. cameraMatrixTarget is not checked, yet Clone and ToXml call it.
			Checks.CheckNotNull(lensModel);
			Checks.CheckFalse(transform.IsZero);
			Checks.CheckFalse(transformInverse.IsZero);
			Checks.CheckNotNull(projectionTarget);

			mLensModel = lensModel;
			mTransform = transform;
			mTransformInverse = transformInverse;
			mIsRotational = isRotational;
			mProjectionTarget = projectionTarget;
			mCameraMatrixTarget = cameraMatrixTarget;
		}


		/// <summary>
		/// Projects a point from the external image compensating lens distortion.
		/// </summary>
		/// <param name="pSource">The external image point.</param>
		public Point FromImage(Point pSource)
		{
			// Lens distortion is removed before the transform, and ToImage applies the steps in
			// reverse order; the two methods round-trip only in this order.
			var pNormalized = mLensModel.TransformPointInverse(pSource);
			var pTarget = mTransform.Multiply(pNormalized);
			return pTarget;
		}

		/// <summary>
		/// Projects a point to the external image while reconstructing lens distortion.
		/// </summary>
		/// <param name="pSource">The internal point.</param>
		public Point ToImage(Point pSource)
		{
			var pNormalized = mTransformInverse.Multiply(pSource);
			var pTarget = mLensModel.TransformPointForward(pNormalized);
			return pTarget;
		}

		/// <summary>
		/// Projects a point of the target space onto the canvas (target projection, then target
		/// camera matrix).
		/// </summary>
		public Point ToCanvas(Point pSpace)
		{
			return CameraMatrixTarget.MultiplyPointForward(ProjectionTarget.ProjectPointForward(pSpace));
		}

		/// <summary>
		/// Casts a canvas point back into the target space (the inverse of <see cref="ToCanvas"/>).
		/// </summary>
		public Point FromCanvas(Point pCanvas)
		{
			return ProjectionTarget.ProjectPointInverse(CameraMatrixTarget.MultiplyPointInverse(pCanvas));
		}

		/// <summary>
		/// Maps a point of the external image onto the canvas.
		/// </summary>
		public Point ReprojectPointForward(Point pImage)
		{
			return ToCanvas(FromImage(pImage));
		}

		/// <summary>
		/// Maps a canvas point back into the external image.
		/// </summary>
		public Point ReprojectPointInverse(Point pCanvas)
		{
			return ToImage(FromCanvas(pCanvas));
		}


		#region ICloneable
		public object Clone()
		{
			// Lens, projection and camera matrix are cloned. The transform matrices are passed as
			// they are.
			return new Reprojection((LensModel)mLensModel.Clone(), mTransform, mTransformInverse, mIsRotational, (Projection)mProjectionTarget.Clone(), (CameraMatrix)mCameraMatrixTarget.Clone());
		}
		#endregion


		#region XML conversion
		public static Reprojection FromXml(XElement element)
		{
			Checks.CheckNotNull(element);

			var isRotationalValue = XmlConversions.ToBoolean(element.Attribute(xmlnIsRotational).Value);
			var transformValue = Matrix.FromXmlString(element.Attribute(xmlnTransform).Value);
			var transformInverseValue = Matrix.FromXmlString(element.Attribute(xmlnTransformInverse).Value);
			var cameraMatrixTargetValue = CameraMatrix.FromXml(element.Element(xmlnCameraMatrixTarget).Element(CameraMatrix.XmlName));
			// The lens model is read from an element named LensModel nested inside the LensModel
			// wrapper, matching what ToXml writes when LensModel.ToXml uses that name.
			var lensModelValue = LensModel.FromXml(element.Element(xmlnLensModel).Element(xmlnLensModel));
			var projectionTargetValue = Projection.FromXml(element.Element(xmlnProjectionTarget).Element(Projection.XmlName));
			
			return new Reprojection(lensModelValue, transformValue, transformInverseValue, isRotationalValue, projectionTargetValue, cameraMatrixTargetValue);
		}

		public XElement ToXml()
		{
			return new XElement(XmlName,
				new XAttribute(xmlnIsRotational, XmlConversions.ToXmlString(IsRotational)),
				new XAttribute(xmlnTransform, Transform.ToXmlString()),
				new XAttribute(xmlnTransformInverse, TransformInverse.ToXmlString()),
				new XElement(xmlnCameraMatrixTarget, CameraMatrixTarget.ToXml()),
				new XElement(xmlnLensModel, LensModel.ToXml()),
				new XElement(xmlnProjectionTarget, ProjectionTarget.ToXml()));
		}
		#endregion
	}
}
