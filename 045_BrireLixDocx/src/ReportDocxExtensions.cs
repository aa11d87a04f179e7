using BrireLix.Core;
using BrireLix.Core.Model;
using BrireLix.Core.Styles;

namespace BrireLix.Docx;

/// <summary>
/// Extension methods that write a report to Word and attach a style template to it.
/// </summary>
public static class ReportDocxExtensions
{
    /// <summary>Salva il report come documento Word (.docx) valido.</summary>
    public static void SaveAsDocx(this Report report, string outputPath)
    {
        // A bare file name has no directory part, so nothing is created and the file goes to the
        // current directory.
        string? dir = Path.GetDirectoryName(outputPath);
        if (!string.IsNullOrEmpty(dir))
        {
            Directory.CreateDirectory(dir);
        }

        DocumentNode document = report.Build();
        DocxWriter.Write(document, report.Styles, outputPath);
    }

    /// <summary>Carica gli stili da un template .dotx/.docx e li imposta sul report.</summary>
    public static Report UseStyleTemplate(this Report report, string templatePath)
    {
        TemplateLoader.LoadStylesInto(report.Styles, templatePath);
        return report;
    }
}
