// Stand-in for AnReportsPlug.Class.AnReportSurveyCntx: what a survey report prints and where it is written.
using System.Collections.Generic;

namespace AnReportsPlug.Class
{
    public class AnReportSurveyCntx
    {
        public AnReportSurveyCntx(List<AnReportPoint> items, string outputPdfPath)
        {
            Items = items ?? new List<AnReportPoint>();
            OutputPdfPath = outputPdfPath;
        }

        public List<AnReportPoint> Items { get; }
        public string OutputPdfPath { get; }
        public string LogoPath { get; set; }
        public string FooterTextRow1 { get; set; }
        public string FooterTextRow2 { get; set; }
    }
}
