namespace Norrimex
{
    internal static partial class Program
    {
        // Il ribbon "Proposta di aggiornamento": il tema (BackgroundManager) aggiorna il suo bottone.
        public static RibbonSet.AnRibbonProposta m_cRibbonProposta = new RibbonSet.AnRibbonProposta();
    }
}
