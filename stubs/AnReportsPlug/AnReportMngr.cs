// Stand-in for AnReportsPlug.Manager.AnReportMngr: the vendor's PDF report engine can't be had, so the
// survey report is refused and LastError says why.
using AnReportsPlug.Class;

namespace AnReportsPlug.Manager
{
    public static class AnReportMngr
    {
        public static string LastError { get; private set; } = "";

        public static bool DoPrintReportSurvey(AnReportSurveyCntx cntx)
        {
            LastError = "The report engine (AnReportsPlug) is not available: the survey report of "
                        + (cntx == null ? 0 : cntx.Items.Count) + " points was not written.";
            return false;
        }
    }
}
