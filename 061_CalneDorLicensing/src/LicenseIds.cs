namespace CalneDor.Licensing
{
	// The features and products that the CalneDor libraries name when they check the license
	// (see Checks.CheckLicense(Enum)). Every one of them needs the installed license.

	public enum LicenseFeature { AdvancedImaging }

	public enum Features { ImageInterpolation, MosaicImageCreation, Wpf_Controls_Ruler }

	public enum ExtendedFeature { ComponentLabeling }

	public enum ProductFeatures { BasicImaging }

	public enum LicenseProcessingInfo { CalneDorSuite }

	public enum Feature { MetadataEdit }

	public enum ProductVersions { All }

	public enum LicenseProduct { Controls }

	public enum LicensedProduct { HighDynamicRange, Viewer }

	public enum ProductType { Hdri }

	public enum LicenseId { Productive }

	public enum LicenseModuleTypes { Stitching }

	public enum LicenseLevel { Free }

	public enum LicenseBit { Stitching }

	public enum ProductFunction { PathFinding }

	public enum LicensedComponent { BufferedStitcher }

	public enum LicensingMarkers { Stitching }
}
