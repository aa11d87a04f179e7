using System.Diagnostics;

namespace EvroTec.Safety
{
	/// <summary>
	/// Factory per creare l'exporter corretto in base al formato scelto.
	/// Switch rapido tra RTF e HTML senza cambiare codice chiamante.
	/// </summary>
	public static class ChecklistExporterFactory
	{
		public static IChecklistExporter Create(ExportFormat format)
		{
			// Any format other than Html falls back to the RTF exporter, so a new ExportFormat
			// value silently gets RTF until it is handled here.
			return format == ExportFormat.Html
				? (IChecklistExporter)new HtmlChecklistExporter()
				: new RtfChecklistExporter();
		}
	}
}
