using Autodesk.AutoCAD.Runtime;

namespace Norrimex
{
    /// <summary>
    /// I comandi che la palette InDocfa invia alla riga di comando (DC_*): ciascuno esegue il
    /// lavoro corrispondente di AnInDocfaMng.
    /// </summary>
    public partial class Commands
    {
        #region Commands DC (InDocfa)

        [CommandMethod("DC_SELFOLDER")]
        public static void CmdDocfaSelectFolder()
        {
            if (!InitPaletteSet())
                return;
            string csFolder;
            AnInDocfaMng.SelectFolderDest(out csFolder);
        }

        [CommandMethod("DC_B1")]
        public static void CmdDocfaInsertCartiglio()
        {
            if (!InitPaletteSet())
                return;
            AnInDocfaMng.InsertCartiglio();
        }

        [CommandMethod("DC_B2")]
        public static void CmdDocfaSuperficieUtile()
        {
            if (!InitPaletteSet())
                return;
            AnInDocfaMng.SuperficieUtile();
        }

        [CommandMethod("DC_B3")]
        public static void CmdDocfaNavigaImmobili()
        {
            if (!InitPaletteSet())
                return;
            AnInDocfaMng.NavigaImmobili();
        }

        [CommandMethod("DC_B4")]
        public static void CmdDocfaDatiMetrici()
        {
            if (!InitPaletteSet())
                return;
            AnInDocfaMng.DatiMetrici();
        }

        [CommandMethod("DC_VANI")]
        public static void CmdDocfaInfoVani()
        {
            if (!InitPaletteSet())
                return;
            AnInDocfaMng.InfoVani();
        }

        [CommandMethod("DC_CD")]
        public static void CmdDocfaExportPlan()
        {
            if (!InitPaletteSet())
                return;
            AnInDocfaMng.ExportPlan();
        }

        [CommandMethod("DC_CP_A")]
        public static void CmdDocfaPoligonoA()
        {
            if (!InitPaletteSet())
                return;
            AnInDocfaMng.DrawPoligono(AnInDocfaMng.LayerDocfaPoligoniA, AnInDocfaMng.ColorIndexPoligoniA);
        }

        [CommandMethod("DC_CP_A1")]
        public static void CmdDocfaPoligonoA1()
        {
            if (!InitPaletteSet())
                return;
            AnInDocfaMng.DrawPoligono(AnInDocfaMng.LayerDocfaPoligoniA1, AnInDocfaMng.ColorIndexPoligoniA1);
        }

        [CommandMethod("DC_CP_A2")]
        public static void CmdDocfaPoligonoA2()
        {
            if (!InitPaletteSet())
                return;
            AnInDocfaMng.DrawPoligono(AnInDocfaMng.LayerDocfaPoligoniA2, AnInDocfaMng.ColorIndexPoligoniA2);
        }

        [CommandMethod("DC_CP_B")]
        public static void CmdDocfaPoligonoB()
        {
            if (!InitPaletteSet())
                return;
            AnInDocfaMng.DrawPoligono(AnInDocfaMng.LayerDocfaPoligoniB, AnInDocfaMng.ColorIndexPoligoniB);
        }

        [CommandMethod("DC_CP_C")]
        public static void CmdDocfaPoligonoC()
        {
            if (!InitPaletteSet())
                return;
            AnInDocfaMng.DrawPoligono(AnInDocfaMng.LayerDocfaPoligoniC, AnInDocfaMng.ColorIndexPoligoniC);
        }

        [CommandMethod("DC_CP_D")]
        public static void CmdDocfaPoligonoD()
        {
            if (!InitPaletteSet())
                return;
            AnInDocfaMng.DrawPoligono(AnInDocfaMng.LayerDocfaPoligoniD, AnInDocfaMng.ColorIndexPoligoniD);
        }

        [CommandMethod("DC_CP_E")]
        public static void CmdDocfaPoligonoE()
        {
            if (!InitPaletteSet())
                return;
            AnInDocfaMng.DrawPoligono(AnInDocfaMng.LayerDocfaPoligoniE, AnInDocfaMng.ColorIndexPoligoniE);
        }

        [CommandMethod("DC_CP_F")]
        public static void CmdDocfaPoligonoF()
        {
            if (!InitPaletteSet())
                return;
            AnInDocfaMng.DrawPoligono(AnInDocfaMng.LayerDocfaPoligoniF, AnInDocfaMng.ColorIndexPoligoniF);
        }

        [CommandMethod("DC_CP_G")]
        public static void CmdDocfaPoligonoG()
        {
            if (!InitPaletteSet())
                return;
            AnInDocfaMng.DrawPoligono(AnInDocfaMng.LayerDocfaPoligoniG, AnInDocfaMng.ColorIndexPoligoniG);
        }

        #endregion
    }
}
