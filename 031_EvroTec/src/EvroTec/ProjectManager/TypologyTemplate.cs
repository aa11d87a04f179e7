using System;
using System.Collections.Generic;
using System.Linq;
using EvroTec.Modules.Compute;

namespace EvroTec.ProjectManager;

/// <summary>
/// Pre-defined quantity bindings for a typology, with default parameter values.
/// Instantiating a template creates concrete bindings in the document.
/// </summary>
public sealed record TypologyTemplate(
    string TypologyId,
    IReadOnlyList<QuantityBindingTemplate> DefaultBindings)
{
    /// <summary>
    /// Each call yields new bindings with fresh GUIDs, so instantiating twice never reuses IDs.
    /// Order follows SortOrder, and OrderBy keeps list order for equal values. A null
    /// PrezziarioCode becomes an empty string. ToDictionary throws if two ParameterDefs share a
    /// Name, and each parameter starts at its DefaultValue. Label and PrezziarioSearchHint are not
    /// carried over.
    /// </summary>
    public IReadOnlyList<QuantityBinding> Instantiate() =>
        DefaultBindings.OrderBy(t => t.SortOrder).Select(tmpl => new QuantityBinding(
            Guid.NewGuid().ToString("N"),
            tmpl.PrezziarioCode ?? string.Empty,
            tmpl.Mode,
            tmpl.BaseDimension,
            tmpl.ParameterDefs.ToDictionary(p => p.Name, p => p.DefaultValue),
            tmpl.ParameterDefs,
            tmpl.WbsNodeId,
            TypologyId,
            null)).ToList();
}

/// <summary>
/// Template for a single quantity binding within a typology.
/// </summary>
public sealed record QuantityBindingTemplate(
    string? PrezziarioCode,
    QuantityMode Mode,
    BaseDimension BaseDimension,
    IReadOnlyList<ParameterDefinition> ParameterDefs,
    string? WbsNodeId = null,
    string? Label = null,
    /// <summary>
    /// Optional search hint for prezziario selection at instantiation time.
    /// When provided, the UI can auto-search and suggest matching items.
    /// </summary>
    string? PrezziarioSearchHint = null,
    int SortOrder = 0);
