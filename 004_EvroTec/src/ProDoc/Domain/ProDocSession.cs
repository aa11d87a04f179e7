namespace EvroTec.ProDoc.Domain;

public sealed class ProDocSession
{
    public const int CurrentSchemaVersion = 1;

    public int SchemaVersion { get; init; } = CurrentSchemaVersion;
    public Guid Id { get; init; } = Guid.NewGuid();
    public Guid DrawingId { get; init; }
    public string Name { get; set; } = "";
    public SessionState State { get; set; }
    public List<SessionItem> Items { get; init; } = [];
    public DateTime CreatedAt { get; init; } = DateTime.Now;
    public DateTime? FinalizedAt { get; set; }

    /// <summary>Sessão de origem, quando a sessão nasce de uma cópia de outra.</summary>
    public Guid? DuplicatedFrom { get; init; }

    public SessionOutcome? Outcome { get; set; }

    /// <summary>
    /// Último erro do percurso de edição, guardado sem transformar a sessão em falhada.
    /// </summary>
    public SessionEditError? LastEditError { get; set; }

    public bool IsDraft() => State == SessionState.Draft;

    public bool IsEditing() => State == SessionState.Editing;

    /// <summary>
    /// Primeiro envio rejeitado.
    /// </summary>
    public bool IsFailedFirstSend() => State == SessionState.Failed && !IsEditSend();

    public bool AcceptsChanges() => IsDraft() || IsEditing() || IsFailedFirstSend();

    /// <summary>
    /// The &amp;&amp; applies to the whole pattern, so a Draft with a successful outcome cannot be
    /// renamed either.
    /// </summary>
    public bool CanRename() => State is SessionState.Draft or SessionState.Failed
        && !IsEditSend();

    /// <summary>Qualquer operação que altere o conteúdo local: imagens, intents ou metadados do percurso.</summary>
    public bool CanBeChanged() => AcceptsChanges() || CanBeginEdit();

    /// <summary>
    /// A successful outcome means the session was already sent once, so any further send is an edit
    /// send.
    /// </summary>
    public bool IsEditSend() => Outcome?.IsSuccess() == true;

    // Completed, com resultado bem-sucedido, identificador do chat e todos os itens já enviados.
    public bool CanBeginEdit() => State == SessionState.Completed
        && Outcome is { } outcome && outcome.IsSuccess()
        && !string.IsNullOrWhiteSpace(outcome.ChatIdentifier)
        && Items is not null
        && Items.All(i => i is not null && i.IsSent());

    // Num percurso de modificação, apenas os itens pendentes são enviados.
    public IReadOnlyList<SessionItem> GetItemsToSend()
    {
        if (Items is null)
            return [];

        // A first send includes every non-null item, whether or not it was sent before.
        if (!IsEditSend())
            return [.. Items.Where(i => i is not null)];

        return [.. Items.Where(i => i is not null && i.IsPendingSend())];
    }

    /// <summary>
    /// Condições que bloqueiam Finalizar, na ordem em que devem ser resolvidas.
    /// </summary>
    public IReadOnlyList<SessionValidationIssue> GetFinalizeIssues()
    {
        List<SessionValidationIssue> issues = new();

        // This check does not stop validation, so the caller still gets every other blocking issue
        // too.
        if (!AcceptsChanges())
            issues.Add(SessionValidationIssue.NotDraft);

        // With no items, the later checks have nothing to inspect, so this returns early.
        if (Items is null || Items.Count == 0) {
            issues.Add(SessionValidationIssue.NoItems);
            return issues;
        }

        // Only one ItemWithoutIntent is reported, however many items lack an intent.
        foreach (SessionItem item in Items) {
            if (item is null || !item.IsValid()) {
                issues.Add(SessionValidationIssue.ItemWithoutIntent);
                break;
            }
        }

        // Num percurso de modificação, tem de haver pelo menos um item por enviar.
        if (IsEditing() && GetItemsToSend().Count == 0)
            issues.Add(SessionValidationIssue.NoChanges);

        return issues;
    }

    public bool CanFinalize() => GetFinalizeIssues().Count == 0;
}
