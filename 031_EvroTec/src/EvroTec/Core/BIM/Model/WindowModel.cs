using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace EvroTec.Core.BIM.Model
{
    /// <summary>
    /// Categoria di apertura: finestra o porta.
    /// La categoria è inferita dal sillHeight ma resta editabile.
    ///   sillHeight ~= 0            → Door
    ///   sillHeight > 0             → Window
    /// </summary>
    public enum OpeningCategory
    {
        Window,
        Door,
        Opening
    }

    /// <summary>
    /// Finestra/porta: stile di default + override per istanza concreta.
    /// Un Model può avere uno StyleName di riferimento e override su Width/Height/SillHeight/Flip.
    /// </summary>
    public class WindowModel
    {
        /// <summary>
        /// Handles are stored as strings so they can be written and resolved again in the drawing.
        /// </summary>
        public string HostWallHandle { get; set; }
        public string StyleName { get; set; }

        // Parametro (0..1) lungo il muro
        public double CenterParam { get; set; }

        // Handle del BlockReference AutoCAD associato
        public string BlockRefHandle { get; set; }

        /// <summary>True se la finestra ha un blocco associato.</summary>
        public bool HasBlock => !string.IsNullOrEmpty(BlockRefHandle);

        // --- Per-instance param overrides (null = usa il default dello style/block) ---
        public double? OverrideWidth     { get; set; }
        public double? OverrideHeight    { get; set; }
        public double? OverrideSillHeight{ get; set; }
        public bool    HasOverrides =>
            OverrideWidth.HasValue || OverrideHeight.HasValue || OverrideSillHeight.HasValue;

        /// <summary>True se l'utente ha forzato il flip.</summary>
        public bool UserFlip { get; set; }

        /// <summary>Descrizione testuale degli override attivi per l'UI.</summary>
        public string OverrideSummary
        {
            get
            {
                // With no override and no flip the summary is the fixed text "(nessuno)", not an
                // empty string.
                if (!HasOverrides && !UserFlip) return "(nessuno)";
                var parts = new List<string>();
                // Example: width 1.2 and flip give "W=1.200 FLIP", with three decimals each.
                if (OverrideWidth.HasValue)    parts.Add($"W={OverrideWidth.Value:F3}");
                if (OverrideHeight.HasValue)   parts.Add($"H={OverrideHeight.Value:F3}");
                if (OverrideSillHeight.HasValue) parts.Add($"Sill={OverrideSillHeight.Value:F3}");
                if (UserFlip) parts.Add("FLIP");
                return string.Join(" ", parts);
            }
        }
    }

    public class WindowStyle
    {
        public string StyleName { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double SillHeight { get; set; }
        public string BlockName { get; set; }     // nome del blocco AutoCAD (null = default)

        /// <summary>Categoria dedotta da sillHeight (porta vs finestra).</summary>
        public OpeningCategory Category { get; set; }

        /// <summary>Se true, lo stile è stato creato dall'utente
        /// e non proviene dalla libreria di default.</summary>
        public bool IsUserDefined { get; set; }

        /// <summary>Chiave del componente finestra letta dal blocco (null se assente).</summary>
        public string? ComponentKey { get; set; }

        public bool HasComponentKey => !string.IsNullOrEmpty(ComponentKey);

        public WindowStyle() { }

        public WindowStyle(string name, double width, double height = 1.2, double sillHeight = 0.9, string blockName = null)
        {
            StyleName = name;
            Width = width;
            Height = height;
            SillHeight = sillHeight;
            BlockName = blockName;
            // The category is set only here; later changes to SillHeight do not update it.
            Category = InferCategory(sillHeight);
            IsUserDefined = false;
        }

        /// <summary>
        /// Below 0.001 counts as a door, so a sill of 0.0005 is a door and 0.001 is a window;
        /// negative sills are doors too.
        /// </summary>
        public static OpeningCategory InferCategory(double sillHeight) =>
            sillHeight < 0.001 ? OpeningCategory.Door : OpeningCategory.Window;

        public bool HasBlock => !string.IsNullOrEmpty(BlockName);
    }
}
