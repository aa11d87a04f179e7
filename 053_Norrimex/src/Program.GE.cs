namespace Norrimex
{
    internal static partial class Program
    {
        /// <summary>
        /// "Utility" del menu della palette Strumenti: la quarta scheda del gruppo di palette (Informazioni), come
        /// Libretto, Proposta e InDocfa aprono le prime tre.
        /// </summary>
        public static void ViewUtility()
        {
            Commands.CmdInfo();
        }//fine ViewUtility
    }//fine Program
}//fine namespace
