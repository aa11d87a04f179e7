#nullable enable

using System;

namespace EvroTec.Support.Imaging
{
    // -------------------------------------------------
    // Risultato della conversione immagine → Base64
    // -------------------------------------------------
    public sealed record ImageBase64Result(
        string Base64Data,
        string DataUri,
        string MimeType,
        ImageFormat Format,
        long SizeBytes);

    // -------------------------------------------------
    // Opzioni per il download da URL
    // -------------------------------------------------
    public sealed class UrlDownloadOptions
    {
        /// <summary>
        /// Dimensione massima del file scaricabile in byte.
        /// Default: 50 MB.
        /// </summary>
        public long MaxSizeBytes { get; init; } = 50L * 1024 * 1024;

        /// <summary>
        /// Timeout della richiesta HTTP. Default: 30 secondi.
        /// </summary>
        public TimeSpan Timeout { get; init; } = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Se true, sovrascrive il file esistente. Default: false.
        /// </summary>
        public bool Overwrite { get; init; } = false;

        /// <summary>
        /// Nome del file da salvare.
        /// </summary>
        public string? FileName { get; init; } = null;

        /// <summary>
        /// Se true, crea le directory mancanti. Default: true.
        /// </summary>
        public bool CreateDirectory { get; init; } = true;

        /// <summary>
        /// User-Agent da includere nella richiesta HTTP.
        /// </summary>
        public string UserAgent { get; init; } = "ImageBase64Converter/1.0";
    }

    // -------------------------------------------------
    // Risultato del download
    // -------------------------------------------------
    public sealed record UrlDownloadResult(
        string SavedPath,
        ImageFormat Format,
        string MimeType,
        long SizeBytes,
        Uri SourceUrl);
}
