/*
 * Keeps a list of intent descriptors taken from a language-specific JSON file, stored in a
 * machine-wide data folder next to a sidecar hash file. Initialize first loads the stored copy,
 * then starts a background task that probes the server, logs in, picks the product attachment
 * matching the UI culture and downloads it only when its hash differs from the stored one.
 * Downloaded bytes are parsed before saving, so only content that yields intents reaches disk or
 * memory. File access shares one lock, and the in-memory list is swapped whole through a volatile
 * field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using EvroTec.ProDoc.Domain;

namespace EvroTec.ProDoc.Storage
{
	/// <summary>
	/// One process-wide instance, reached through Instance, serves the catalog interface; the
	/// constructor is private.
	/// </summary>
	public sealed class IntentManager : IIntentCatalog
	{
		/// <summary>
		/// Appended to the stored name, so "x.json" keeps its hash in "x.json.hash".
		/// </summary>
		private const string HashFileExtension = ".hash";

		/// <summary>
		/// Keeps only ".json" names whose base name ends in a hyphenated culture, and normalizes
		/// the wanted culture to underscore form. It then tries four case-insensitive passes in
		/// order: exact culture, same language, fallback culture, fallback language. Each pass
		/// returns the first candidate in input order. Example: with "a-it_IT.json" and
		/// "a-en_US.json", culture "it-CH" becomes "it_CH", has no exact match and picks
		/// "a-it_IT.json" by language "it". A null or blank culture can match nothing, so only the
		/// en_US passes can succeed.
		/// </summary>
		internal static string SelectFileForLanguage(System.Collections.Generic.IEnumerable<string> fileNames, string culture) { if (fileNames == null) return null; var candidates = fileNames.Where(n => !string.IsNullOrWhiteSpace(n) && string.Equals(Path.GetExtension(n), ".json", StringComparison.OrdinalIgnoreCase)).Select(n => (File: n, Culture: GetFileCulture(n))).Where(c => c.Culture != null).ToList(); string wanted = (culture ?? string.Empty).Trim().Replace('-', '_'); string wantedLanguage = LanguageOf(wanted); string fallbackLanguage = LanguageOf(FallbackCulture); return FirstMatch(candidates, c => SameText(c, wanted)) ?? FirstMatch(candidates, c => SameText(LanguageOf(c), wantedLanguage)) ?? FirstMatch(candidates, c => SameText(c, FallbackCulture)) ?? FirstMatch(candidates, c => SameText(LanguageOf(c), fallbackLanguage)); }
		/// <summary>
		/// A blank value on either side counts as a mismatch; otherwise "ABC " equals "abc".
		/// </summary>
		internal static bool HashEquals(string first, string second) { if (string.IsNullOrWhiteSpace(first) || string.IsNullOrWhiteSpace(second)) return false; return string.Equals(first.Trim(), second.Trim(), StringComparison.OrdinalIgnoreCase); }
		/// <summary>
		/// A missing local JSON always needs a download. A blank remote hash keeps an existing
		/// file. Otherwise a different or unreadable stored hash triggers an update. The nested
		/// lock in ReadStoredHash is fine because Monitor locks are reentrant.
		/// </summary>
		internal bool IsUpdateNeeded(string fileName, string remoteHash) { lock (_fileLock) { if (!File.Exists(GetJsonPath(fileName))) return true; if (string.IsNullOrWhiteSpace(remoteHash)) return false; return !HashEquals(remoteHash, ReadStoredHash(fileName)); } }
		/// <summary>
		/// The JSON is written before its hash, so an interruption between the two leaves the older
		/// hash beside new content, and the next comparison against the remote hash decides again.
		/// </summary>
		internal void SaveDownloaded(string fileName, byte[] content, string hash) { if (content == null) throw new ArgumentNullException("content"); if (string.IsNullOrWhiteSpace(hash)) throw new ArgumentException("Hash del cloud mancante.", "hash"); lock (_fileLock) { Directory.CreateDirectory(IntentDirectory); WriteAtomically(GetJsonPath(fileName), content); WriteAtomically(GetHashPath(fileName), new System.Text.UTF8Encoding(false).GetBytes(hash.Trim())); } }
		/// <summary>
		/// Null means nothing is stored under that name.
		/// </summary>
		internal string GetStoredJsonPath(string fileName) { lock (_fileLock) { string path = GetJsonPath(fileName); return File.Exists(path) ? path : null; } }
		/// <summary>
		/// A missing, empty, unreadable or inaccessible hash file yields null, which HashEquals
		/// treats as a mismatch.
		/// </summary>
		internal string ReadStoredHash(string fileName) { lock (_fileLock) { string path = GetHashPath(fileName); if (!File.Exists(path)) return null; try { string hash = File.ReadAllText(path, System.Text.Encoding.UTF8).Trim(); return hash.Length == 0 ? null : hash; } catch (IOException) { return null; } catch (UnauthorizedAccessException) { return null; } } }
		private static string GetJsonPath(string fileName) { return Path.Combine(IntentDirectory, ToSafeFileName(fileName)); }
		private static string GetHashPath(string fileName) { return GetJsonPath(fileName) + HashFileExtension; }
		/// <summary>
		/// Path.GetFileName drops directory parts, so every path lands directly in the intent
		/// folder. Blank names, "." or ".." and names with invalid characters throw.
		/// </summary>
		private static string ToSafeFileName(string fileName) { string name = Path.GetFileName(fileName ?? string.Empty); if (string.IsNullOrWhiteSpace(name) || name == "." || name == ".." || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) throw new ArgumentException("Nome del file degli intent non valido: " + fileName, "fileName"); return name; }
		/// <summary>
		/// Writes a sibling ".tmp" file and then swaps it in, so readers see either the old file or
		/// the complete new one. A leftover ".tmp" is overwritten on the next write.
		/// </summary>
		private static void WriteAtomically(string path, byte[] content) { string temporaryPath = path + ".tmp"; File.WriteAllBytes(temporaryPath, content); if (File.Exists(path)) File.Replace(temporaryPath, path, null); else File.Move(temporaryPath, path); }
		/// <summary>
		/// "it-IT" becomes "it_IT" to match the underscore form used in file names.
		/// </summary>
		internal static string GetUiCulture() { return CultureInfo.CurrentUICulture.Name.Replace('-', '_'); }
		/// <summary>
		/// Takes the text after the last hyphen: "intents-en_US.json" gives "en_US". With no
		/// hyphen, or a trailing one, the result is null and the file is not a candidate.
		/// </summary>
		private static string GetFileCulture(string fileName) { string name = Path.GetFileNameWithoutExtension(fileName); int separator = name.LastIndexOf('-'); if (separator < 0 || separator == name.Length - 1) return null; return name.Substring(separator + 1); }
		/// <summary>
		/// "en_US" gives "en"; a string without an underscore is returned whole.
		/// </summary>
		private static string LanguageOf(string culture) { int separator = culture.IndexOf('_'); return separator < 0 ? culture : culture.Substring(0, separator); }
		/// <summary>
		/// A null or empty first value never matches, so an empty culture selects nothing.
		/// </summary>
		private static bool SameText(string first, string second) { return !string.IsNullOrEmpty(first) && string.Equals(first, second, StringComparison.OrdinalIgnoreCase); }
		private static string FirstMatch(System.Collections.Generic.List<(string File, string Culture)> candidates, Func<string, bool> predicate) { foreach (var candidate in candidates) if (predicate(candidate.Culture)) return candidate.File; return null; }
		/// <summary>
		/// Null, empty, larger than MaxFileBytes or malformed JSON returns null. Each item's label
		/// is its cleaned description, falling back to its title; items with neither are skipped,
		/// and a missing id defaults to the label. An item is kept only if its label (ignoring
		/// case) and its id (exact) are both new, so the first occurrence wins. Example: "Open"
		/// with id "a", then "open" with id "b", keeps only the first. An empty result becomes
		/// null, so callers never install an empty list.
		/// </summary>
		internal static IReadOnlyList<IntentDescriptor> ParseIntents(byte[] content) { if (content == null || content.Length == 0 || content.Length > MaxFileBytes) return null; IntentFileDto dto; try { dto = JsonSerializer.Deserialize<IntentFileDto>(content, JsonOptions); } catch (JsonException) { return null; } if (dto?.Intent == null) return null; List<IntentDescriptor> result = new List<IntentDescriptor>(); HashSet<string> textKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase); HashSet<string> ids = new HashSet<string>(StringComparer.Ordinal); foreach (IntentDto item in dto.Intent) { string label = Clean(item?.Description); if (label.Length == 0) label = Clean(item?.Title); if (label.Length == 0) continue; string id = Clean(item?.Id); if (id.Length == 0) id = label; if (!textKeys.Contains(label) && !ids.Contains(id)) { textKeys.Add(label); ids.Add(id); result.Add(new IntentDescriptor(id, label)); } } return result.Count > 0 ? result.AsReadOnly() : null; }
		/// <summary>
		/// The size on disk is checked before reading. IO and access errors become null.
		/// </summary>
		internal static IReadOnlyList<IntentDescriptor> ParseIntentsFile(string path) { try { FileInfo file = new FileInfo(path); return file.Exists && file.Length <= MaxFileBytes ? ParseIntents(File.ReadAllBytes(path)) : null; } catch (IOException) { return null; } catch (UnauthorizedAccessException) { return null; } }
		/// <summary>
		/// Null becomes "". Longer text is cut to MaxTextLength and trailing whitespace is removed
		/// after the cut.
		/// </summary>
		private static string Clean(string text) { string clean = (text ?? string.Empty).Trim(); return clean.Length <= MaxTextLength ? clean : clean.Substring(0, MaxTextLength).TrimEnd(); }
		/// <summary>
		/// File names are listed under the lock, while selection and parsing run outside it.
		/// GetStoredJsonPath locks again and rechecks that the file exists. The current list is
		/// replaced only when parsing yields intents.
		/// </summary>
		internal bool LoadFromLocal() { string[] fileNames; lock (_fileLock) { if (!Directory.Exists(IntentDirectory)) return false; fileNames = Directory.GetFiles(IntentDirectory, "*.json").Select(Path.GetFileName).ToArray(); } string chosen = SelectFileForLanguage(fileNames, GetUiCulture()); if (chosen == null) return false; string path = GetStoredJsonPath(chosen); IReadOnlyList<IntentDescriptor> intents = path == null ? null : ParseIntentsFile(path); if (intents == null) return false; _intents = intents; return true; }
		/// <summary>
		/// Null or empty input is ignored, so an update never empties the catalog.
		/// </summary>
		internal void Apply(IReadOnlyList<IntentDescriptor> intents) { if (intents == null || intents.Count == 0) return; _intents = intents; }
		/// <summary>
		/// Logs in, asks for one active product with the intent product code and takes its non-null
		/// attachments. It selects a file by UI culture, then compares hashes. When the stored copy
		/// is current, it reloads from disk only if the catalog is still empty. Otherwise it
		/// resolves the link, downloads, parses, then saves and applies. A blank remote hash is
		/// stored as "-" because SaveDownloaded rejects blank hashes. Caller cancellation is
		/// rethrown; any other exception becomes Failed with its type name and message.
		/// </summary>
		internal async System.Threading.Tasks.Task<(UpdateStatus Status, string Message)> UpdateFromCloudAsync(string restUrl, string username, string password, System.Threading.CancellationToken cancellationToken = default) { try { RentaRo.Api.ApiClient api = new RentaRo.Api.ApiClient(new RentaRo.Api.ApiClientSettings { RestUrl = restUrl }); RentaRo.Api.Apis.RentaRo.ApiResults.VisitorResult login = await api.RentaRo.Login(username, password).ConfigureAwait(false); if (login == null || login.Status != Utility.Status.eStatus.OK) return (UpdateStatus.LoginFailed, "Accesso non riuscito."); RentaRo.Api.Models.ProductRestModelSearchCriteria criteria = new RentaRo.Api.Models.ProductRestModelSearchCriteria { Take = 1, From = 0, Code = IntentProductCode, State = RentaRo.Api.Support.Support.eState.Active }; RentaRo.Api.Apis.MPProductWeb.ApiResults.ProductsGetResult productResult = await api.MPProductWeb.Get(criteria).ConfigureAwait(false); if (productResult == null || productResult.Status != Utility.Status.eStatus.OK) { string cloudError = productResult?.Error?.Message ?? "errore sconosciuto"; return (UpdateStatus.Failed, "Lettura del prodotto non riuscita: " + cloudError); } List<RentaRo.Api.Models.AttachmentRestModel> attachments = productResult.Products?.FirstOrDefault()?.Attachments?.Where(a => a != null).ToList(); if (attachments == null || attachments.Count == 0) return (UpdateStatus.NotFound, "Prodotto melbelix-intent-prodoc senza allegati."); string fileName = SelectFileForLanguage(attachments.Select(a => a.FileName), GetUiCulture()); if (fileName == null) return (UpdateStatus.NotFound, "Nessun JSON per " + GetUiCulture() + " né per en_US."); RentaRo.Api.Models.AttachmentRestModel attachment = attachments.First(a => string.Equals(a.FileName, fileName, StringComparison.Ordinal)); string remoteHash = Convert.ToString(attachment.HashCode, CultureInfo.InvariantCulture); if (!IsUpdateNeeded(fileName, remoteHash)) { if (_intents.Count == 0) LoadFromLocal(); return (UpdateStatus.UpToDate, fileName + " già aggiornato."); } Uri downloadUri = ToDownloadUri(attachment.HyperLink, restUrl); if (downloadUri == null) return (UpdateStatus.Failed, "Link di download di " + fileName + " non valido."); byte[] content = await DownloadAsync(downloadUri, cancellationToken).ConfigureAwait(false); if (content == null) return (UpdateStatus.Failed, "Download di " + fileName + " vuoto o troppo grande."); IReadOnlyList<IntentDescriptor> intents = ParseIntents(content); if (intents == null) return (UpdateStatus.Failed, fileName + " scaricato ma non valido: non salvato."); SaveDownloaded(fileName, content, string.IsNullOrWhiteSpace(remoteHash) ? "-" : remoteHash); Apply(intents); return (UpdateStatus.Updated, fileName + " scaricato: " + intents.Count + " intent."); } catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested) { throw; } catch (Exception exception) { return (UpdateStatus.Failed, exception.GetType().Name + ": " + exception.Message); } }
		private static Uri ToDownloadUri(string hyperLink, string restUrl) { if (string.IsNullOrWhiteSpace(hyperLink)) return null; Uri uri; if (!Uri.TryCreate(hyperLink.Trim(), UriKind.Absolute, out uri)) { Uri rest; if (!Uri.TryCreate(restUrl, UriKind.Absolute, out rest) || !Uri.TryCreate(rest, hyperLink.Trim(), out uri)) return null; } return uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp ? uri : null; }
		/// <summary>
		/// Only headers are awaited first, so a declared length over the limit is rejected before
		/// the body is read. Bytes are still counted per 16 KiB chunk, since the header may be
		/// absent. A non-success status throws and is caught by the caller. An empty body gives
		/// null.
		/// </summary>
		private static async System.Threading.Tasks.Task<byte[]> DownloadAsync(Uri uri, System.Threading.CancellationToken cancellationToken) { using (System.Net.Http.HttpResponseMessage response = await Http.GetAsync(uri, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false)) { response.EnsureSuccessStatusCode(); long? length = response.Content.Headers.ContentLength; if (length.HasValue && length.Value > MaxFileBytes) return null; using (System.IO.Stream stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false)) { using (System.IO.MemoryStream buffer = new System.IO.MemoryStream()) { byte[] chunk = new byte[16 * 1024]; int read; while ((read = await stream.ReadAsync(chunk, 0, chunk.Length, cancellationToken).ConfigureAwait(false)) > 0) { if (buffer.Length + read > MaxFileBytes) return null; buffer.Write(chunk, 0, read); } return buffer.Length == 0 ? null : buffer.ToArray(); } } } }
		/// <summary>
		/// Interlocked.Exchange lets only the first call proceed, even if that call fails. The
		/// local load comes first, so a catalog is available before any network work. A missing URL
		/// or missing credentials records LastUpdate and starts no task. The background task is not
		/// awaited; its outcome shows only in LastUpdate.
		/// </summary>
		public void Initialize(string restUrl) { if (System.Threading.Interlocked.Exchange(ref _initialized, 1) == 1) return; try { LoadFromLocal(); } catch (Exception exception) { LastUpdate = (UpdateStatus.Failed, "Copia locale non letta: " + exception.Message); } if (string.IsNullOrWhiteSpace(restUrl)) { LastUpdate = (UpdateStatus.Failed, "URL del cloud mancante: aggiornamento saltato."); return; } string username; string password; try { RalleRix.License.Managers.PDLicenseMngr license = new RalleRix.License.Managers.PDLicenseMngr(null); username = license.RegGetEmail(); password = license.RegGetPassword(); } catch (Exception exception) { LastUpdate = (UpdateStatus.Failed, "Credenziali non lette: " + exception.Message); return; } if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password)) { LastUpdate = (UpdateStatus.LoginFailed, "Credenziali non salvate: aggiornamento saltato."); return; } System.Threading.CancellationToken token = _shutdown.Token; System.Threading.Tasks.Task.Run(() => UpdateInBackgroundAsync(restUrl, username, password, token)); }
		/// <summary>
		/// An ObjectDisposedException from Cancel is ignored.
		/// </summary>
		public void Shutdown() { try { _shutdown.Cancel(); } catch (ObjectDisposedException) { } }
		/// <summary>
		/// Null until an outcome is recorded by Initialize or by the background task.
		/// </summary>
		internal (UpdateStatus Status, string Message)? LastUpdate { get; private set; }
		/// <summary>
		/// Every exception, cancellation included, is turned into LastUpdate, so the unawaited task
		/// does not end faulted.
		/// </summary>
		private async System.Threading.Tasks.Task UpdateInBackgroundAsync(string restUrl, string username, string password, System.Threading.CancellationToken token) { try { if (!await IsServerReachableAsync(restUrl, token).ConfigureAwait(false)) { LastUpdate = (UpdateStatus.Failed, "Server non raggiungibile: resta la copia locale."); return; } LastUpdate = await UpdateFromCloudAsync(restUrl, username, password, token).ConfigureAwait(false); } catch (OperationCanceledException) { LastUpdate = (UpdateStatus.Failed, "Aggiornamento annullato alla chiusura."); } catch (Exception exception) { LastUpdate = (UpdateStatus.Failed, exception.GetType().Name + ": " + exception.Message); } }
		/// <summary>
		/// Any HTTP response, whatever its status, counts as reachable. The 10-second limit is
		/// linked to the shutdown token: a timeout returns false, while a shutdown cancellation
		/// propagates. An invalid URL returns false.
		/// </summary>
		private static async System.Threading.Tasks.Task<bool> IsServerReachableAsync(string restUrl, System.Threading.CancellationToken token) { Uri uri; if (!Uri.TryCreate(restUrl, UriKind.Absolute, out uri)) return false; using (System.Threading.CancellationTokenSource timeout = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(token)) { timeout.CancelAfter(System.TimeSpan.FromSeconds(10)); try { using (await Http.GetAsync(uri, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, timeout.Token).ConfigureAwait(false)) return true; } catch (System.Net.Http.HttpRequestException) { return false; } catch (OperationCanceledException) when (!token.IsCancellationRequested) { return false; } } }
		/// <summary>
		/// Starts as an empty array and is only ever replaced by non-empty lists, so the result is
		/// never null.
		/// </summary>
		public IReadOnlyList<IntentDescriptor> GetAll() { return _intents; }
		/// <summary>
		/// Linear search with an exact, case-sensitive id comparison; a null or empty id returns
		/// null.
		/// </summary>
		public IntentDescriptor Find(string id) { if (string.IsNullOrEmpty(id)) return null; foreach (IntentDescriptor intent in _intents) if (string.Equals(intent.Id, id, StringComparison.Ordinal)) return intent; return null; }
		/// <summary>
		/// Falls back to the id itself, or to "" for a null id.
		/// </summary>
		public string GetDisplayLabel(string id) { return Find(id)?.Label ?? id ?? string.Empty; }

		/// <summary>
		/// Used when the UI culture matches no file, first exactly and then by its language "en".
		/// </summary>
		private const string FallbackCulture = "en_US";
		/// <summary>
		/// The byte cap applies to downloads, stored files and parsed input. The text cap applies
		/// to each label and id.
		/// </summary>
		private const int MaxFileBytes = 256 * 1024; private const int MaxTextLength = 1000;
		/// <summary>
		/// A machine-wide application-data folder, computed once.
		/// </summary>
		private static readonly string IntentDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Melbelix Group", "EvroTec", "Intent");
		private const string IntentProductCode = "melbelix-intent-prodoc";
		/// <summary>
		/// One shared client with a 30-second per-request timeout, alongside the 10-second
		/// reachability limit.
		/// </summary>
		private static readonly System.Net.Http.HttpClient Http = new System.Net.Http.HttpClient { Timeout = System.TimeSpan.FromSeconds(30) };
		public static IntentManager Instance { get; } = new IntentManager();
		/// <summary>
		/// _initialized is the 0/1 flag for Interlocked, _fileLock guards every disk access, and
		/// _shutdown supplies the background token.
		/// </summary>
		private int _initialized; private readonly object _fileLock = new object(); private readonly System.Threading.CancellationTokenSource _shutdown = new System.Threading.CancellationTokenSource();
		/// <summary>
		/// Volatile, so a list set on the background thread becomes visible to readers without
		/// locking. Lists are replaced, never modified.
		/// </summary>
		private volatile IReadOnlyList<IntentDescriptor> _intents = Array.Empty<IntentDescriptor>();
		/// <summary>
		/// Lenient options: property names ignore case, comments are skipped and trailing commas
		/// are allowed.
		/// </summary>
		private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
		private IntentManager() { }
		/// <summary>
		/// The root object is expected to hold an "Intent" array.
		/// </summary>
		private sealed class IntentFileDto { [System.Text.Json.Serialization.JsonPropertyName("Version")] public string Version { get; set; } [System.Text.Json.Serialization.JsonPropertyName("Intent")] public System.Collections.Generic.List<IntentDto> Intent { get; set; } }
		private sealed class IntentDto { [System.Text.Json.Serialization.JsonPropertyName("id")] public string Id { get; set; } [System.Text.Json.Serialization.JsonPropertyName("title")] public string Title { get; set; } [System.Text.Json.Serialization.JsonPropertyName("description")] public string Description { get; set; } }
		/// <summary>
		/// Outcome codes reported together with a message.
		/// </summary>
		internal enum UpdateStatus { Updated = 0, UpToDate = 1, LoginFailed = 2, NotFound = 3, Failed = 4 }
	}
}
