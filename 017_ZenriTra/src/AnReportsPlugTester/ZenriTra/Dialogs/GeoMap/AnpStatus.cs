/*
 * Lists five status values; None is first, so it is the default.
 */
namespace AnReportsPlugTester.ZenriTra.Dialogs.GeoMap {
    public enum AnpStatus {
        None,
        Edit,
        EditImage,
        QualityAssurance,
        PdfProcessing 
    }
}
