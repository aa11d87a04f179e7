/*
 * Declares the ProDoc service client. FinalizeAsync sends a session, mapping each item to a file
 * path, and takes a callback that receives an int, progress reports and an optional project name.
 * GetDocumentAccessAsync resolves a document URL.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using EvroTec.ProDoc.Domain;

namespace EvroTec.ProDoc.Cloud;

/// <summary>Fase della finalizzazione di una sessione verso il servizio.</summary>
public enum FinalizeStage
{
    SigningIn,
    CreatingProject,
    Uploading,
    Generating
}

/// <summary>Client del servizio ProDoc.</summary>
public interface IProDocClient
{
    Task<FinalizeResult> FinalizeAsync(
        ProDocSession session,
        Func<SessionItem, string> resolveItemPath,
        Action<int> projectCreated,
        IProgress<FinalizeProgress> progress,
        string? projectName,
        CancellationToken cancellationToken);

    Task<DocumentAccessResult> GetDocumentAccessAsync(string documentUrl, CancellationToken cancellationToken);
}
