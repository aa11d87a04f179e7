using System;
using Autodesk.AutoCAD.Colors;

namespace MasterMap
{
    /// <summary>
    /// Utilità: angoli, colori AutoCAD e focus sulla finestra di AutoCAD.
    /// </summary>
    public class AnpUtil
    {
        public static double GetRadianti(double dGradi)
        {
            return dGradi * Math.PI / 180.0;
        }

        public static double GetGradi(double dRadianti)
        {
            return dRadianti * 180.0 / Math.PI;
        }

        /// <summary>
        /// Colore RGB dell'indice AutoCAD (ACI).
        /// </summary>
        public static System.Drawing.Color GetColor(short nColorIndex)
        {
            return Color.FromColorIndex(ColorMethod.ByAci, nColorIndex).ColorValue;
        }

        /// <summary>
        /// Indice AutoCAD (ACI) più vicino al colore RGB.
        /// </summary>
        public static short GetColorIndex(System.Drawing.Color cColor)
        {
            return (short)EntityColor.LookUpAci(cColor.R, cColor.G, cColor.B);
        }

        /// <summary>
        /// Riporta il focus alla finestra del disegno prima di un prompt.
        /// </summary>
        public static void AcSetFocus()
        {
            AnpPromptMng.SetFocusToActiveDocument();
        }
    }
}
