using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Norrimex.Class
{
  /// <summary>
  /// Utility statiche non-bloccanti per interrogare rete e timestamp remoti,
  /// pensate per la verifica licenze.
  /// <para>
  /// Due probe indipendenti con timeout diversi:
  /// <list type="bullet">
  ///   <item><description><see cref="CheckInternetConnectionAsync"/> — HEAD
  ///         a piu' endpoint canonici; restituisce <c>true</c> al primo
  ///         status &lt; 500.</description></item>
  ///   <item><description><see cref="GetNetworkTimeUtcAsync"/> — recupera il
  ///         campo <c>Date</c> dell'intestazione HTTP dalla prima fonte
  ///         che risponde.</description></item>
  /// </list>
  /// </para>
  /// </summary>
  public static class NetworkTimeService
  {
    /// <summary>
    /// Client HTTP riusabile per tutta la vita dell'AppDomain, con
    /// <see cref="SocketsHttpHandler"/> esplicito per evitare il rischio di
    /// socket exhaustion che si apre instanziando un nuovo HttpClient per
    /// ogni probe. Configurazione difensiva: connect timeout breve
    /// (2 s) cosi' da non rallentare l'avvio quando la rete e' assente,
    /// lifetime pooled condiviso tra le chiamate.
    /// </summary>
    private static readonly HttpClient _httpClient = CreateHttpClient();

    /// <summary>
    /// These limits are applied through linked tokens and expire before the client-wide 5 s
    /// Timeout, which only acts as an outer bound.
    /// </summary>
    private static readonly TimeSpan ConnectivityTimeout = TimeSpan.FromSeconds(2);
    private static readonly TimeSpan TimeSourceTimeout = TimeSpan.FromSeconds(3);
    /// <summary>
    /// Both positive and negative results are reused for 30 s. Because the timestamp starts at
    /// MinValue, the first call always probes.
    /// </summary>
    private static readonly TimeSpan ConnectivityCacheTtl = TimeSpan.FromSeconds(30);
    private static DateTime _lastConnectivityCheck = DateTime.MinValue;
    /// <summary>
    /// Guards the timestamp and the result as a pair, so a reader never sees one updated without
    /// the other.
    /// </summary>
    private static readonly object _connectivityLock = new object();
    private static bool _lastConnectivityResult;

    /// <summary>
    /// Endpoint canonici di verifica della connettivita'.
    /// </summary>
    private static readonly string[] ConnectivityProbes = new[]
    {
      "http://clients3.google.com/generate_204",
      "http://www.msftconnecttest.com/connecttest.txt",
      "http://detectportal.firefox.com/success.txt"
    };

    /// <summary>
    /// Fonti interrogate in parallelo per l'intestazione HTTP <c>Date</c>.
    /// </summary>
    private static readonly string[] TimeSourceUrls = new[]
    {
      "https://www.cloudflare.com",
      "https://www.google.com",
      "https://www.microsoft.com"
    };

    private static HttpClient CreateHttpClient()
    {
      // On .NET Framework the handler is HttpClientHandler (SocketsHttpHandler is .NET Core only): the
      // 5-second client timeout bounds the connection too, and connection pooling is the framework's.
      HttpClientHandler handler = new HttpClientHandler
      {
        AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate,
      };

      HttpClient client = new HttpClient(handler, disposeHandler: true)
      {
        Timeout = TimeSpan.FromSeconds(5),
      };
      client.DefaultRequestHeaders.UserAgent.ParseAdd("MelbelixGroup-LicenseCheck/1.0");
      return client;
    }

    /// <summary>
    /// Sonda di connettivita&apos; non-bloccante: tenta in PARALLELO
    /// <see cref="ConnectivityProbes"/> e si ferma al primo successo. Per
    /// <see cref="ConnectivityCacheTtl"/> il risultato e' cachato in memoria
    /// per evitare ricalcoli ravvicinati.
    /// </summary>
    /// <param name="cancellationToken">Cancellation esterna (es. shutdown applicazione).</param>
    /// <returns><c>true</c> se almeno una probe ritorna 1xx–4xx.</returns>
    public static async Task<bool> CheckInternetConnectionAsync(CancellationToken cancellationToken = default)
    {
      lock (_connectivityLock)
      {
        // The lock is released before any await. Two callers arriving after expiry may both probe,
        // and the later write wins.
        if (DateTime.UtcNow - _lastConnectivityCheck < ConnectivityCacheTtl)
          return _lastConnectivityResult;
      }

      using CancellationTokenSource timeoutCts =
        CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
      // One 2 s budget covers all three probes together, not each one.
      timeoutCts.CancelAfter(ConnectivityTimeout);

      Task<bool>[] tasks = new Task<bool>[ConnectivityProbes.Length];
      for (int i = 0; i < ConnectivityProbes.Length; i++)
        tasks[i] = ProbeAsync(ConnectivityProbes[i], timeoutCts.Token);

      bool online = false;
      try
      {
        // Task.WhenAny throws on an empty array, so the loop stops once every probe has finished
        // without success.
        while (tasks.Length > 0)
        {
          Task<bool> completed = await Task.WhenAny(tasks).ConfigureAwait(false);
          // ProbeAsync swallows its own errors, so a finished probe normally carries a result. The
          // status check still keeps Result from rethrowing.
          if (completed.Status == TaskStatus.RanToCompletion && completed.Result)
          {
            online = true;
            break;
          }
          // Rimuove il task appena completato dall'array (O(n) con n=3, accettabile)
          tasks = RemoveTask(tasks, completed);
        }
      }
      catch
      {
        // Cancellazione o eccezione di Task.WhenAny: si considera assente
        // la connettivita'.
        online = false;
      }
      finally
      {
        // Cancella gli altri probe ancora pendenti.
        timeoutCts.Cancel();
      }

      lock (_connectivityLock)
      {
        _lastConnectivityCheck = DateTime.UtcNow;
        _lastConnectivityResult = online;
      }
      return online;
    }

    /// <summary>
    /// HEAD with ResponseHeadersRead fetches no body. Any failure, including timeout or
    /// cancellation, reads as no answer rather than an exception.
    /// </summary>
    private static async Task<bool> ProbeAsync(string url, CancellationToken token)
    {
      try
      {
        using HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Head, url);
        using HttpResponseMessage resp =
          await _httpClient.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, token)
            .ConfigureAwait(false);
        // 1xx/2xx/3xx/4xx = qualcuno ha risposto: la rete e' viva
        return (int)resp.StatusCode < 500;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Drops the finished task by reference. The result is one element shorter, so toRemove must
    /// appear exactly once.
    /// </summary>
    private static Task<bool>[] RemoveTask(Task<bool>[] tasks, Task<bool> toRemove)
    {
      Task<bool>[] reduced = new Task<bool>[tasks.Length - 1];
      int idx = 0;
      foreach (Task<bool> t in tasks)
        if (!ReferenceEquals(t, toRemove))
          reduced[idx++] = t;
      return reduced;
    }

    /// <summary>
    /// Legge l&apos;intestazione HTTP <c>Date</c> di fonti esterne interrogate
    /// in parallelo. Restituisce il valore (UTC) della prima fonte che risponde
    /// con una data, oppure <c>null</c> se nessuna fonte risponde entro
    /// <see cref="TimeSourceTimeout"/>.
    /// </summary>
    /// <param name="cancellationToken">Cancellazione esterna (es. finestra di
    /// chiusura dell&apos;app o background worker).</param>
    public static async Task<DateTime?> GetNetworkTimeUtcAsync(CancellationToken cancellationToken = default)
    {
      using CancellationTokenSource timeoutCts =
        CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
      // Three seconds overall for all time sources; the caller's token can end it sooner.
      timeoutCts.CancelAfter(TimeSourceTimeout);

      Task<DateTime?>[] tasks = new Task<DateTime?>[TimeSourceUrls.Length];
      for (int i = 0; i < TimeSourceUrls.Length; i++)
        tasks[i] = FetchServerDateAsync(TimeSourceUrls[i], timeoutCts.Token);

      try
      {
        while (tasks.Length > 0)
        {
          Task<DateTime?> completed = await Task.WhenAny(tasks).ConfigureAwait(false);
          // The fastest source with a Date header wins, and listing order gives no priority.
          // Cancelling stops the remaining requests.
          if (completed.Status == TaskStatus.RanToCompletion && completed.Result.HasValue)
          {
            // Una risposta valida basta: cancella gli altri.
            timeoutCts.Cancel();
            return completed.Result;
          }
          tasks = RemoveTaskDT(tasks, completed);
        }
      }
      catch
      {
        // Eccezione di Task.WhenAny o cancellazione.
      }
      // Null when every source failed or lacked a Date header, or when time ran out first.
      return null;
    }

    private static async Task<DateTime?> FetchServerDateAsync(string url, CancellationToken token)
    {
      try
      {
        using HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Head, url);
        using HttpResponseMessage resp =
          await _httpClient.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, token)
            .ConfigureAwait(false);
        // The HTTP Date header has one-second resolution. UtcDateTime yields a value of Kind Utc.
        if (resp.Headers.Date.HasValue)
          return resp.Headers.Date.Value.UtcDateTime;
        return null;
      }
      catch
      {
        return null;
      }
    }

    private static Task<DateTime?>[] RemoveTaskDT(Task<DateTime?>[] tasks, Task<DateTime?> toRemove)
    {
      Task<DateTime?>[] reduced = new Task<DateTime?>[tasks.Length - 1];
      int idx = 0;
      foreach (Task<DateTime?> t in tasks)
        if (!ReferenceEquals(t, toRemove))
          reduced[idx++] = t;
      return reduced;
    }
  }
}
