using System.Collections.Frozen;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace EvroTec.Support.Imaging
{
	/// <summary>
	/// Estensioni statiche per la conversione di immagini in stringa Base64,
	/// con supporto automatico del MIME type e del data-URI prefix.
	/// </summary>
	public static class ImageBase64Converter
	{
		// -----------------------------------------------------------------------
		// Mapping interno: formato -> MIME + estensioni riconosciute
		// -----------------------------------------------------------------------

		private sealed record FormatMeta(string MimeType, ImageFormat Format, string[] Extensions);

		private static readonly FrozenDictionary<ImageFormat, FormatMeta> s_meta
			= new Dictionary<ImageFormat, FormatMeta>
			{
				[ImageFormat.Jpeg] = new("image/jpeg", ImageFormat.Jpeg, [".jpg", ".jpeg", ".jfif"]),
				[ImageFormat.Png] = new("image/png", ImageFormat.Png, [".png"]),
				[ImageFormat.Gif] = new("image/gif", ImageFormat.Gif, [".gif"]),
				[ImageFormat.Bmp] = new("image/bmp", ImageFormat.Bmp, [".bmp", ".dib"]),
				[ImageFormat.Webp] = new("image/webp", ImageFormat.Webp, [".webp"]),
				[ImageFormat.Tiff] = new("image/tiff", ImageFormat.Tiff, [".tif", ".tiff"]),
				[ImageFormat.Ico] = new("image/x-icon", ImageFormat.Ico, [".ico"]),
				[ImageFormat.Avif] = new("image/avif", ImageFormat.Avif, [".avif"]),
				[ImageFormat.Svg] = new("image/svg+xml", ImageFormat.Svg, [".svg"]),
			}.ToFrozenDictionary();

		private static readonly FrozenDictionary<string, ImageFormat> s_extMap = BuildExtensionMap();

		private static FrozenDictionary<string, ImageFormat> BuildExtensionMap()
		{
			// The case-insensitive comparer makes ".PNG" and ".png" resolve to the same format.
			var dict = new Dictionary<string, ImageFormat>(StringComparer.OrdinalIgnoreCase);
			// If two formats ever listed the same extension, the later entry would overwrite the
			// earlier one.
			foreach (var (fmt, meta) in s_meta)
				foreach (var ext in meta.Extensions)
					dict[ext] = fmt;
			// The comparer has to be passed again; ToFrozenDictionary does not carry it over from
			// the source dictionary.
			return dict.ToFrozenDictionary(StringComparer.OrdinalIgnoreCase);
		}

		// Magic bytes per la rilevazione automatica del formato
		private static readonly (byte[] Magic, int Offset, ImageFormat Format)[] s_signatures =
		[
			( [ 0xFF, 0xD8, 0xFF                         ], 0, ImageFormat.Jpeg ),
			( [ 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A       ], 0, ImageFormat.Png  ),
			( [ 0x47, 0x49, 0x46, 0x38                   ], 0, ImageFormat.Gif  ),
			( [ 0x42, 0x4D                               ], 0, ImageFormat.Bmp  ),
			( [ 0x49, 0x49, 0x2A, 0x00                   ], 0, ImageFormat.Tiff ),
			( [ 0x4D, 0x4D, 0x00, 0x2A                   ], 0, ImageFormat.Tiff ),
			( [ 0x00, 0x00, 0x01, 0x00                   ], 0, ImageFormat.Ico  ),
			( [ 0x52, 0x49, 0x46, 0x46                   ], 0, ImageFormat.Webp ), // richiede verifica "WEBP" a offset 8
		];

		// -----------------------------------------------------------------------
		// API pubbliche
		// -----------------------------------------------------------------------

		/// <summary>
		/// Carica un file immagine e restituisce la sua rappresentazione in Base64.
		/// </summary>
		/// <param name="filePath">Percorso assoluto o relativo del file immagine.</param>
		/// <param name="ct">Token di cancellazione opzionale.</param>
		public static async Task<ImageBase64Result> FromFileAsync(
			string filePath,
			CancellationToken ct = default)
		{
			ArgumentException.ThrowIfNullOrWhiteSpace(filePath);

			if (!File.Exists(filePath))
				throw new FileNotFoundException("File immagine non trovato.", filePath);

			var fileInfo = new FileInfo(filePath);
			// The limit is 50 MiB (50 × 1024 × 1024 = 52428800) and is checked before the file is
			// read into memory.
			if (fileInfo.Length > 52428800L)
				throw new InvalidOperationException(
					$"File troppo grande ({fileInfo.Length:N0} byte). Limite: {52428800L:N0} byte.");

			byte[] bytes = await File.ReadAllBytesAsync(filePath, ct).ConfigureAwait(false);
			// The path doubles as the hint, so its extension decides the format only when no magic
			// bytes match.
			var format = DetectFormat(bytes, filePath);

			return BuildResult(bytes, format);
		}

		/// <summary>
		/// Converte uno stream in Base64. Lo stream deve supportare la lettura.
		/// Il formato viene rilevato tramite magic bytes.
		/// </summary>
		public static async Task<ImageBase64Result> FromStreamAsync(
			Stream stream,
			string? hint = null,
			CancellationToken ct = default)
		{
			ArgumentNullException.ThrowIfNull(stream);
			if (!stream.CanRead)
				throw new ArgumentException("Lo stream non è leggibile.", nameof(stream));

			using var ms = new MemoryStream();
			// The stream is copied from its current position to the end and is never disposed
			// here; the caller keeps ownership of it.
			await stream.CopyToAsync(ms, ct).ConfigureAwait(false);
			// Unlike FromBytes, an empty stream is not rejected here; it reaches DetectFormat,
			// which throws NotSupportedException unless the hint names a format.
			var bytes = ms.ToArray();
			var format = DetectFormat(bytes, hint);

			return BuildResult(bytes, format);
		}

		/// <summary>
		/// Converte un array di byte già in memoria. Il formato viene rilevato
		/// tramite magic bytes; se non riconosciuto è necessario fornire un <paramref name="hint"/>.
		/// </summary>
		/// <param name="bytes">Bytes dell'immagine.</param>
		/// <param name="hint">Estensione (es. ".png") o MIME type (es. "image/png") come fallback.</param>
		public static ImageBase64Result FromBytes(
			ReadOnlySpan<byte> bytes,
			string? hint = null)
		{
			if (bytes.IsEmpty)
				throw new ArgumentException("Array di byte vuoto.", nameof(bytes));

			// The span is copied to an array because both detection and Base64 encoding work on
			// byte[].
			byte[] arr = bytes.ToArray();
			var format = DetectFormat(arr, hint);

			return BuildResult(arr, format);
		}

		/// <summary>
		/// Restituisce il MIME type corrispondente al formato.
		/// </summary>
		public static string GetMimeType(ImageFormat format) =>
			s_meta.TryGetValue(format, out var meta) ? meta.MimeType : "application/octet-stream";

		/// <summary>
		/// Verifica se un'estensione è supportata.
		/// </summary>
		public static bool IsExtensionSupported(string extension) =>
			s_extMap.ContainsKey(extension);

		// -----------------------------------------------------------------------
		// URL → file
		// -----------------------------------------------------------------------

		/// <summary>
		/// HttpClient condiviso per il download di immagini.
		/// Usa un HttpClientHandler condiviso.
		/// </summary>
		private static readonly HttpClient s_httpClient = CreateHttpClient();

		/// <summary>
		/// On .NET Framework the handler is HttpClientHandler (SocketsHttpHandler and
		/// DecompressionMethods.All are .NET Core only); redirects and gzip/deflate are kept.
		/// </summary>
		private static HttpClient CreateHttpClient() => new(new HttpClientHandler
		{
			AllowAutoRedirect = true,
			MaxAutomaticRedirections = 5,
			AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate,
		});

		/// <summary>
		/// Scarica un'immagine da un URL HTTP/HTTPS e la salva su disco.
		///
		/// <para>Logica di risoluzione del nome file, in ordine di priorità:</para>
		/// <list type="number">
		///   <item><see cref="UrlDownloadOptions.FileName"/> se valorizzato;</item>
		///   <item><c>Content-Disposition: filename</c> nella risposta HTTP;</item>
		///   <item>Ultimo segmento del percorso URL (senza query-string);</item>
		///   <item>Nome GUID casuale con estensione rilevata dal formato immagine.</item>
		/// </list>
		///
		/// <para>L'estensione del nome file viene sempre verificata e corretta se
		/// non corrisponde al formato rilevato dai magic bytes.</para>
		/// </summary>
		/// <param name="url">URL HTTP o HTTPS dell'immagine.</param>
		/// <param name="destinationFolder">Cartella di destinazione (verrà creata se assente ed options è impostato).</param>
		/// <param name="options">Opzioni di scaricamento.</param>
		/// <param name="ct">Token di cancellazione.</param>
		/// <returns>Percorso del file salvato e informazioni sull'immagine.</returns>
		/// <exception cref="HttpRequestException">Errore di rete o HTTP.</exception>
		/// <exception cref="DirectoryNotFoundException">La cartella non esiste e CreateDirectory è false.</exception>
		/// <exception cref="InvalidOperationException">Dimensione eccessiva, Content-Type non immagine o file già esistente con Overwrite=false.</exception>
		/// <exception cref="NotSupportedException">Il formato immagine non è riconoscibile.</exception>
		public static async Task<UrlDownloadResult> SaveFromUrlAsync(
			string url,
			string destinationFolder,
			UrlDownloadOptions? options = null,
			CancellationToken ct = default)
		{
			ArgumentException.ThrowIfNullOrWhiteSpace(url);
			ArgumentException.ThrowIfNullOrWhiteSpace(destinationFolder);

			options ??= new UrlDownloadOptions();

			if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
				throw new ArgumentException("URL non valido: '" + url + "'", nameof(url));

			if (uri.Scheme is not ("http" or "https"))
				throw new ArgumentException(
					"Schema non supportato '" + uri.Scheme + "'. Sono ammessi http e https.",
					nameof(url));

			// With CreateDirectory set, the folder is created before any network call, so it
			// exists even if the download later fails.
			if (options.CreateDirectory)
				Directory.CreateDirectory(destinationFolder);
			else if (!Directory.Exists(destinationFolder))
				throw new DirectoryNotFoundException(
					"La cartella di destinazione non esiste: '" + destinationFolder + "'");

			// The linked source combines the caller's token with options.Timeout, so either one
			// cancels the send and the body read.
			using var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
			cts.CancelAfter(options.Timeout);

			using var request = new HttpRequestMessage(HttpMethod.Get, uri);
			request.Headers.UserAgent.ParseAdd(options.UserAgent);
			request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("image/*"));

			// ResponseHeadersRead returns as soon as the headers arrive, so the Content-Type and
			// Content-Length checks can reject a response before its body is buffered.
			using var response = await s_httpClient
				.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cts.Token)
				.ConfigureAwait(false);

			response.EnsureSuccessStatusCode();

			string contentType = response.Content.Headers.ContentType?.MediaType ?? string.Empty;

			// Verifica Content-Type
			if (!contentType.StartsWith("image/", StringComparison.OrdinalIgnoreCase)
				&& !string.IsNullOrEmpty(contentType))
			{
				throw new InvalidOperationException(
					"Il server ha risposto con Content-Type '" + contentType + "', atteso 'image/*'.");
			}

			// Content-Length opzionale: early-exit se dichiarato troppo grande
			long? contentLength = response.Content.Headers.ContentLength;
			// The declared length is only an early exit. The body is still capped while it is
			// read, because the header may be missing or understate the size.
			if (contentLength.HasValue && contentLength.Value > options.MaxSizeBytes)
			{
				throw new InvalidOperationException(
					$"Content-Length dichiarato ({contentLength.Value:N0} byte) supera il limite " +
					$"di {options.MaxSizeBytes:N0} byte.");
			}

			// Lettura con cap dinamico (protegge da risposte senza Content-Length)
			byte[] imageBytes;
			using (var bodyStream = await response.Content.ReadAsStreamAsync(cts.Token)
											.ConfigureAwait(false))
			{
				imageBytes = await ReadWithSizeLimitAsync(bodyStream, options.MaxSizeBytes, cts.Token)
					.ConfigureAwait(false);
			}

			// Rilevamento formato: magic bytes → Content-Type come hint
			var format = DetectFormat(imageBytes, contentType);
			// The indexer cannot fail here, because DetectFormat returns only formats that have an
			// entry in s_meta or throws.
			var meta = s_meta[format];

			// Risoluzione e validazione nome file
			string? rdpFilename = response.Content.Headers.ContentDisposition?.FileNameStar
								  ?? response.Content.Headers.ContentDisposition?.FileName;
			string fileName = ResolveFileName(options.FileName, rdpFilename, uri, meta);

			// Percorso completo
			string destPath = Path.Combine(destinationFolder, fileName);

			// This check runs after the full download, so an existing file is reported only once
			// the bytes are already in memory.
			if (!options.Overwrite && File.Exists(destPath))
				throw new InvalidOperationException(
					"Il file '" + destPath + "' esiste già. Impostare Overwrite = true per sovrascriverlo.");

			// Scrittura atomica: tmp → rename
			string tmpPath = destPath + ".tmp";
			try
			{
				// The write uses ct, not cts.Token, so options.Timeout stops applying once the
				// body has been read.
				await File.WriteAllBytesAsync(tmpPath, imageBytes, ct).ConfigureAwait(false);
				// When Overwrite is false, a file created at destPath after the earlier existence
				// check makes Move throw, and the catch then deletes the temporary file.
				File.Move(tmpPath, destPath, overwrite: options.Overwrite);
			}
			catch
			{
				// On any failure the temporary file is removed and the original exception is
				// rethrown unchanged.
				if (File.Exists(tmpPath)) File.Delete(tmpPath);
				throw;
			}

			return new UrlDownloadResult(
				SavedPath: Path.GetFullPath(destPath),
				Format: format,
				MimeType: meta.MimeType,
				SizeBytes: imageBytes.LongLength,
				SourceUrl: uri);
		}

		// -----------------------------------------------------------------------
		// Helpers interni privati
		// -----------------------------------------------------------------------

		/// <summary>
		/// Legge uno stream in un array di byte, lanciando
		/// <see cref="InvalidOperationException"/> se il totale supera
		/// <paramref name="maxBytes"/> durante la lettura.
		/// </summary>
		private static async Task<byte[]> ReadWithSizeLimitAsync(
			Stream source,
			long maxBytes,
			CancellationToken ct)
		{
			using var ms = new MemoryStream(81920);
			byte[] buffer = new byte[81920];
			int read;

			while ((read = await source.ReadAsync(buffer, ct).ConfigureAwait(false)) > 0)
			{
				ms.Write(buffer, 0, read);
				// The check runs after each write, so memory can exceed maxBytes by at most one
				// buffer (81920 bytes) before the exception is thrown.
				if (ms.Length > maxBytes)
					throw new InvalidOperationException(
						$"Dimensione del download supera il limite di {maxBytes:N0} byte.");
			}

			return ms.ToArray();
		}

		/// <summary>
		/// Determina il nome file di destinazione seguendo l'ordine di priorità:
		/// opzione esplicita → Content-Disposition → ultimo segmento URL → GUID.
		/// L'estensione è sempre allineata al formato reale.
		/// </summary>
		private static string ResolveFileName(
			string? optionName,
			string? contentDispositionName,
			Uri uri,
			FormatMeta meta)
		{
			// 1. Nome esplicito nelle opzioni
			if (!string.IsNullOrWhiteSpace(optionName))
				return EnsureExtension(optionName.Trim(), meta);

			// 2. Content-Disposition header della risposta
			if (!string.IsNullOrWhiteSpace(contentDispositionName))
			{
				// Alcuni server inviano il valore tra virgolette: filename="foto.jpg"
				string cleaned = SanitizeFileName(contentDispositionName.Trim('"', ' '));
				// A name made only of invalid characters sanitises to empty, and resolution then
				// falls through to the URL segment.
				if (!string.IsNullOrWhiteSpace(cleaned))
					return EnsureExtension(cleaned, meta);
			}

			// 3. Ultimo segmento del path URL (senza query-string né fragment)
			string path = Uri.UnescapeDataString(uri.Segments[^1].TrimEnd('/'));
			if (!string.IsNullOrWhiteSpace(path) && path != "/")
			{
				string fromUrl = SanitizeFileName(path);
				if (!string.IsNullOrWhiteSpace(fromUrl))
					return EnsureExtension(fromUrl, meta);
			}

			// 4. GUID casuale + estensione dal formato rilevato
			return Guid.NewGuid().ToString("N") + meta.Extensions[0];
		}

		/// <summary>
		/// Garantisce che il nome file abbia un'estensione coerente con il formato rilevato.
		/// Se l'estensione è già valida viene mantenuta; in caso contrario viene
		/// rimossa (se presente) e sostituita con l'estensione canonica.
		/// </summary>
		private static string EnsureExtension(string name, FormatMeta meta)
		{
			string ext = Path.GetExtension(name);
			// The extension is compared case-insensitively, so "PHOTO.JPEG" is kept as it is for
			// Jpeg.
			if (!string.IsNullOrEmpty(ext)
				&& meta.Extensions.Contains(ext, StringComparer.OrdinalIgnoreCase))
			{
				return name; // estensione già corretta
			}

			// Rimuove l'eventuale estensione errata e aggiunge quella corretta
			string stem = Path.GetFileNameWithoutExtension(name);
			return stem + meta.Extensions[0];
		}

		/// <summary>
		/// Rimuove i caratteri non validi dal nome di un file di sistema.
		/// </summary>
		private static string SanitizeFileName(string name)
		{
			char[] invalid = Path.GetInvalidFileNameChars();
			return new string([.. name.Where(c => !invalid.Contains(c))]);
		}

		private static ImageBase64Result BuildResult(byte[] bytes, ImageFormat format)
		{
			var meta = s_meta[format];
			var base64 = Convert.ToBase64String(bytes);
			var mimeType = meta.MimeType;
			string dataUrl = "data:" + mimeType + ";base64," + base64;

			return new ImageBase64Result(
				Base64Data: base64,
				DataUri: dataUrl,
				MimeType: mimeType,
				Format: format,
				SizeBytes: bytes.LongLength);
		}

		/// <summary>
		/// Rileva il formato tramite magic bytes. Se non riconosciuto, usa l'estensione
		/// o il MIME type passato come hint.
		/// </summary>
		private static ImageFormat DetectFormat(byte[] bytes, string? hint)
		{
			if (TryDetectByMagicBytes(bytes, out var format))
			{
				// WEBP ha magic bytes RIFF ma va confermato a offset 8
				if (format == ImageFormat.Webp && !IsWebp(bytes))
					format = ImageFormat.Bmp; // fallback: la firma RIFF non è WEBP
				return format;
			}

			// Fallback: usa l'hint
			if (!string.IsNullOrWhiteSpace(hint))
			{
				// A hint starting with "image/" is treated as a MIME type and turned into an
				// extension; anything else is read as a file name or extension. A MIME type with
				// parameters, such as "image/png; charset=x", maps to null and falls through to
				// the exception.
				var ext = hint.StartsWith("image/", StringComparison.OrdinalIgnoreCase)
					? MimeToExtension(hint)
					: Path.GetExtension(hint);

				if (!string.IsNullOrEmpty(ext) && s_extMap.TryGetValue(ext, out var fmt))
					return fmt;
			}

			throw new NotSupportedException(
				"Formato immagine non riconosciuto. " +
				"Fornire un hint (estensione o MIME) se il file non ha magic bytes standard " +
				"(es. SVG, AVIF).");
		}

		private static bool TryDetectByMagicBytes(byte[] bytes, out ImageFormat format)
		{
			// Signatures are tried in array order and the first match wins, so a new entry whose
			// prefix overlaps an existing one must be placed with that in mind.
			foreach (var (magic, offset, fmt) in s_signatures)
			{
				// The length check comes first so that AsSpan never runs past a short buffer; a
				// 2-byte input can match only the 2-byte Bmp signature.
				if (bytes.Length >= offset + magic.Length
					&& bytes.AsSpan(offset, magic.Length).SequenceEqual(magic))
				{
					format = fmt;
					return true;
				}
			}
			// The out value is set only because the language requires it; callers read it only
			// when the method returns true.
			format = ImageFormat.Jpeg;
			return false;
		}

		/// <summary>
		/// WebP is confirmed by the four ASCII bytes "WEBP" at offset 8, after the 4-byte RIFF tag
		/// and the 4-byte size field, so at least 12 bytes are needed.
		/// </summary>
		private static bool IsWebp(byte[] bytes) =>
			bytes.Length >= 12 && bytes.AsSpan(8, 4).SequenceEqual("WEBP"u8);

		private static string? MimeToExtension(string mime) => mime.ToLowerInvariant() switch
		{
			"image/jpeg" => ".jpg",
			"image/png" => ".png",
			"image/gif" => ".gif",
			"image/bmp" => ".bmp",
			"image/webp" => ".webp",
			"image/tiff" => ".tiff",
			"image/x-icon" => ".ico",
			"image/avif" => ".avif",
			"image/svg+xml" => ".svg",
			_ => null
		};
	}
}
