namespace Norrimex
{
    /// <summary>
    /// Il gestore dei prompt e delle entità del disegno (implementato da AnPromptMng); i chiamanti
    /// usano la classe, nessun membro è chiamato attraverso l'interfaccia.
    /// </summary>
    interface IAnPromptMng
    {
    }

    /// <summary>
    /// Il gestore dei layer (implementato da AnLayerMng); i chiamanti usano la classe.
    /// </summary>
    interface IAnLayerMng
    {
    }
}
