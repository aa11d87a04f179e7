/*
 * Finds or creates named layouts in the active document and adjusts them: it sets the plot style
 * table, resizes the first viewport, or adds a new layout with its own viewport. GetLayout is the
 * shared lookup. The other methods call it first and stop with false or null when the name is not
 * found. CreateLayout and GetLayout hold a document lock and write errors to the command line,
 * while SetStyle and ChangeViewPortInLayout swallow exceptions and return false.
 * NewLayoutAndNewPVport builds on CreateLayout and makes the layout current before adding a
 * viewport to PaperSpace.
 */
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using System;

namespace ZenriTra
{
    public class AnpLayoutMng
    {
        /// <summary>
        /// Create new layout and return it as "AcadLayout" object, if already exist return it
        /// </summary>
        /// <param name="csName">"LayoutName"</param>
        /// <returns></returns>
        public static AcadLayout CreateLayout(string csName)
        {
            // The lock covers both the lookup and the add. GetLayout takes a second, nested lock
            // of its own inside this one.
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                try
                {
                    AcadLayout cAcadLayout = null;

                    // An existing layout is returned unchanged, so repeated calls with the same
                    // name never add a second layout.
                    if (GetLayout(csName, out cAcadLayout))
                        return cAcadLayout;

                    cAcadLayout = Program.AnpDocument.ActiveAcadDocument.Layouts.Add(csName);

                    return cAcadLayout;
                }
                catch (System.Exception e)
                {
                    // On failure the message goes to the editor and null is returned.
                    // NewLayoutAndNewPVport checks for that null and stops.
                    AnpPromptMng.EditorWriteMessage(e.Message);
                    return null;
                }
            }
        }

        public static void CreateLayoutFromDwt(string csFileName)
        {
        }

        /// <summary>
        /// Return the Layout is exist (TRUE), it is not exist return (FALSE)
        /// </summary>
        /// <param name="csName">Nome Layout</param>
        /// <param name="cLayout">Layout</param>
        /// <returns></returns>
        public static bool GetLayout(string csName, out AcadLayout cLayout)
        {
            cLayout = null;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                try
                {
                    // The scan is linear and uses string ==, which is ordinal and case-sensitive,
                    // so "Layout1" does not match "layout1".
                    foreach (AcadLayout acadLayout in Program.AnpDocument.ActiveAcadDocument.Layouts)
                    {
                        if (acadLayout.Name == csName)
                        {
                            cLayout = acadLayout;
                            return true;
                        }
                    }
                    return false;
                }
                catch (System.Exception e)
                {
                    AnpPromptMng.EditorWriteMessage(e.Message);
                    return false;
                }
            }
        }
        /// <summary>
        /// Set Style in Layout
        /// </summary>
        /// <param name="csName"></param>
        /// <returns></returns>
        public static bool SetStyle(string csName)
        {
            try
            {
                AcadLayout cAcadLayout;

                if (!GetLayout(csName, out cAcadLayout))
                    return false;

                // The same table name is assigned whatever the layout is. Any exception here makes
                // the method return false.
                cAcadLayout.StyleSheet = "MYSTYLE.STB";
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Change Dimension of the viewport in the layout
        /// </summary>
        /// <param name="csName"></param>
        /// <returns></returns>
        public static bool ChangeViewPortInLayout(string csName)
        {
            try
            {
                AcadLayout cAcadLayout;

                if (!GetLayout(csName, out cAcadLayout))
                    return false;

                // Only the entity at index 1 of the layout's block is checked, and only when the
                // block holds at least two entities. If that entity is not a viewport, nothing is
                // changed, but true is still returned.
                if (cAcadLayout.Block.Count > 1 && cAcadLayout.Block.Item(1).ObjectName == "AcDbViewport")
                {
                    AcadPViewport vp = cAcadLayout.Block.Item(1) as AcadPViewport;
                    vp.Height = 5;
                    vp.Width = 5;
                    
                    // A new double[3] is all zeros, so the viewport centre moves to (0,0,0).
                    double[] center = new double[3];
                    vp.Center = center;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Create new layout and new viewport in paperspace
        /// </summary>
        /// <param name="csName"></param>
        public static void NewLayoutAndNewPVport(string csName)
        {
            AcadLayout cAcadLayout;

            cAcadLayout = CreateLayout(csName);
            if (cAcadLayout == null)
                return;

            // The layout is made current first, so PaperSpace below refers to this layout's paper
            // space.
            Program.AnpDocument.ActiveAcadDocument.ActiveLayout = cAcadLayout;

            double[] aPoint = new double[3];
            aPoint[0] = 5;
            aPoint[1] = 5;
            aPoint[2] = 0;

            // The viewport is centred at (5,5,0) with width 5 and height 4.
            AcadPViewport viewport = Program.AnpDocument.ActiveAcadDocument.PaperSpace.AddPViewport(aPoint, 5, 4.0);
            viewport.Display(true);
            viewport.ViewportOn = true;
            // The snap base point takes two coordinates, here (1500, 1005).
            aPoint = new double[] { 1500, 1005 };
            viewport.SnapBasePoint = aPoint;
        }
    }
}
