/*
 * Command-line prompt helpers for the active drawing: picking a point, a rectangle by two corners
 * or a corner from a base point, and cancelling any running command before giving the drawing view
 * focus. The rectangle and corner pickers return 0 on success, 1 on error, 2 on cancel and 3 when
 * nothing was entered, while SelectPoint folds these into false. Out points start at the origin
 * and are set only from accepted input.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using EvroTec.Properties;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Support.Manager
{
    class AnpPromptMng
    {
        /// <summary>
        /// Select single DWG Point
        /// WARNING : NO INOLCK DOCUMENT IN THI FUNCTION
        /// </summary>
        public static bool SelectPoint(out Point3d cPoint, string csPrompt)
        {
            cPoint = Point3d.Origin;

            if (string.IsNullOrEmpty(csPrompt)) csPrompt = "\nSelect a single point";
            else csPrompt = "\n" + csPrompt;

            Document cDwg = Application.DocumentManager.MdiActiveDocument;
            PromptPointOptions cPoptions = new PromptPointOptions(csPrompt);
            // AllowNone lets Enter end the prompt with status None, which is reported as false,
            // like a cancel.
            cPoptions.AllowNone = true;

            PromptPointResult result = cDwg.Editor.GetPoint(cPoptions);

            if (result.Status == PromptStatus.Error) return false;
            if (result.Status == PromptStatus.Cancel) return false;
            if (result.Status == PromptStatus.None) return false;
            // Any status other than Error, Cancel or None, normally OK, copies the picked point.
            cPoint = result.Value;
            return true;
        }

        public static void ClearActiveCommand()
        {
            Document cDwg = Application.DocumentManager.MdiActiveDocument;
            if (cDwg != null)
            {
                // Two escape characters are queued, not run at once, to cancel the running
                // command; echo is off, so they do not show on the command line.
                cDwg.SendStringToExecute("\x1B" + "\x1B", true, false, false);
            }
        }

        /// <summary>
        /// True if an other dwg command is already active
        /// </summary>
        public static bool IsACommandActive()
        {
            // CMDACTIVE is read as a short; any nonzero value means a command is running.
            short nActive = (short)Application.GetSystemVariable("CMDACTIVE");
            return (nActive != 0);
        }

        public static void GoFocus()
        {
            if (IsACommandActive())
            {
                ClearActiveCommand();
            }

            Utils.SetFocusToDwgView();
        }



        public static int SelectRectangle(string csPrompt, out Point3d cPointStart, out Point3d cPointEnd)
        {
            cPointStart = Point3d.Origin;
            cPointEnd = Point3d.Origin;

            if (string.IsNullOrEmpty(csPrompt)) csPrompt = Resource.msgSelectRectangle;

            else csPrompt = "\n" + csPrompt;

            Editor cEditor = Application.DocumentManager.MdiActiveDocument.Editor;

            PromptPointOptions cPsptOptions = new PromptPointOptions(csPrompt);
            PromptPointResult result = cEditor.GetPoint(cPsptOptions);

            if (result.Status == PromptStatus.Error) return 1;
            if (result.Status == PromptStatus.Cancel) return 2;
            if (result.Status == PromptStatus.None) return 3;

            // The start point is kept even if the corner prompt fails, so callers must check the
            // return code, not the points.
            cPointStart = result.Value;

            // GetCorner drags a rectangle from the first point, giving the user a rubber-band
            // preview.
            PromptCornerOptions cPropts = new PromptCornerOptions(Resource.msgSecondPoint, cPointStart);

            PromptPointResult result2 = cEditor.GetCorner(cPropts);

            if (result2.Status == PromptStatus.Error) return 1;
            if (result2.Status == PromptStatus.Cancel) return 2;
            if (result2.Status == PromptStatus.None) return 3;
            cPointEnd = result2.Value;

            return 0;
        }
        
        public static int SelectCorner(string csPrompt, Point3d cBasePoint, out Point3d cPointEnd)
        {
            cPointEnd = Point3d.Origin;
            // GoFocus runs first and may cancel a command already in progress before this prompt
            // opens.
            GoFocus();

            if (string.IsNullOrEmpty(csPrompt)) csPrompt = "\nA Punto: ";
            else csPrompt = "\n" + csPrompt;

            Document cDwg = Application.DocumentManager.MdiActiveDocument;
            using (cDwg.LockDocument())
            {
                Editor cEditor = cDwg.Editor;

                PromptCornerOptions cPsptOptions = new PromptCornerOptions(csPrompt, cBasePoint);
                PromptPointResult result = cEditor.GetCorner(cPsptOptions);

                if (result.Status == PromptStatus.Error) return 1;
                if (result.Status == PromptStatus.Cancel) return 2;
                if (result.Status == PromptStatus.None) return 3;

                cPointEnd = result.Value;
                return 0;
            }
        }
    }
}
