using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using BrireLix.Core;
using BrireLix.Core.Styles;

namespace BrireLix.Docx;

/// <summary>Carica gli stili da un template Word (.dotx o .docx) in un <see cref="StyleRegistry"/>.</summary>
public static class TemplateLoader
{
    /// <summary>
    /// Captures each w:styleId from the raw XML text; this relies on the literal "w" prefix and
    /// double-quoted attributes.
    /// </summary>
    private static readonly Regex StyleIdRegex = new("<w:style\\b[^>]*\\bw:styleId=\"([^\"]+)\"", RegexOptions.Compiled);

    /// <summary>Carica <paramref name="templatePath"/> sostituendo la libreria stili del registro.</summary>
    /// <exception cref="FileNotFoundException"/>
    /// <exception cref="InvalidOperationException">Il file non è un archivio valido o manca word/styles.xml.</exception>
    public static void LoadStylesInto(StyleRegistry registry, string templatePath)
    {
        if (!File.Exists(templatePath))
        {
            throw new FileNotFoundException($"Template non trovato: {templatePath}", templatePath);
        }

        using ZipArchive zip = ZipFile.OpenRead(templatePath);
        // Both .dotx and .docx are ZIP packages with styles in word/styles.xml; a non-ZIP file
        // makes OpenRead throw before this check.
        ZipArchiveEntry entry = zip.GetEntry("word/styles.xml")
            ?? throw new InvalidOperationException(
                $"Il file '{templatePath}' non contiene word/styles.xml: non è un template Word valido.");

        string stylesXml;
        using (Stream stream = entry.Open())
        using (StreamReader reader = new(stream))
        {
            stylesXml = reader.ReadToEnd();
        }

        // Validazione XML (lancia XmlException se malformato).
        XDocument.Parse(stylesXml);

        // The raw XML is stored only after parsing succeeds, so a malformed file leaves the
        // registry unchanged.
        registry.SetTemplateStylesXml(stylesXml);

        // Template ids are registered so existing styles can be referred to by id.
        foreach (Match m in StyleIdRegex.Matches(stylesXml))
        {
            registry.RegisterTemplateStyleId(m.Groups[1].Value);
        }
    }
}
