namespace EvroTec.Core.BIM.Data;

/// <summary>Stato dell'assegnazione di una proprietà a un elemento.</summary>
public enum PropertyAssignmentState
{
    NonAssegnato,
    Assegnato,
    NonSupportato
}
