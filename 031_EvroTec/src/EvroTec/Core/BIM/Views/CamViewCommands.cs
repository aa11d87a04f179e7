/*
 * An AutoCAD command asks for a camera point, a target point, two elevations and a lens length,
 * then turns the current view into a perspective view from those inputs. CmdCamView prompts in a
 * fixed order and packs the answers into CamViewParams. Each prompt helper returns NaN when the
 * user does not answer with a value, and the command then stops without touching the view.
 * ExecuteCamView takes only a document and the params, so it can also be called directly with
 * prepared values.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;

namespace EvroTec.Core.BIM.Views
{
    /// <summary>
    /// Parametri per la definizione di una vista prospettica dall'interno dell'edificio.
    /// Tutti i valori in metri, angoli in gradi.
    /// </summary>
    public class CamViewParams
    {
        public Point3d CameraPointXY { get; set; }

        public Point3d TargetPointXY { get; set; }

        /// <summary>
        /// Only the XY of the picked point is kept and Z comes from the elevation, e.g. a pick at
        /// (10,5,0) with the default gives a camera at (10,5,1.7).
        /// </summary>
        public Point3d CameraPoint3D => new Point3d(CameraPointXY.X, CameraPointXY.Y, QuotaCamera);

        public Point3d TargetPoint3D => new Point3d(TargetPointXY.X, TargetPointXY.Y, QuotaOsservazione);

        /// <summary>Quota Z della camera in metri. Default 1.7.</summary>
        public double QuotaCamera { get; set; } = 1.7;

        /// <summary>Quota Z del punto osservato in metri. Default 1.5.</summary>
        public double QuotaOsservazione { get; set; } = 1.5;

        /// <summary>
        /// Lunghezza focale in mm.
        /// 24mm = grandangolo estremo
        /// 35mm = grandangolo
        /// 50mm = normale (default)
        /// 85mm = teleobiettivo moderato
        /// 135mm = teleobiettivo
        /// </summary>
        public double Obiettivo { get; set; } = 50;
    }

    public class CamViewCommands
    {
        /// <summary>
        /// The same string supplies the prompt keywords when split on spaces and the prompt text as
        /// "24/35/50/85/135".
        /// </summary>
        private const string KwFocali = "24 35 50 85 135";
        private const string LOG_TAG = "EVROTEC_CAMVIEW";

        [CommandMethod("EVROTEC_CAMVIEW")]
        public void CmdCamView()
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core
                             .Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            var ed = doc.Editor;

            try
            {
                // 3. Punto camera (XY — HALF_DEPTH)
                var opts1 = new PromptPointOptions(
                    "\n" + Properties.Resource.camViewPrmCameraPoint);
                // GetPoint returns UCS coordinates, which are converted to world coordinates when
                // the params are built.
                var r1 = ed.GetPoint(opts1);
                if (r1.Status != PromptStatus.OK) return;

                // 4. Punto osservato (XY — estradosso)
                var opts2 = new PromptPointOptions(
                    "\n" + Properties.Resource.camViewPrmTargetPoint)
                { UseBasePoint = true, BasePoint = r1.Value };
                // Using the camera point as base point lets AutoCAD draw a rubber-band line from
                // it while the target is picked.
                var r2 = ed.GetPoint(opts2);
                if (r2.Status != PromptStatus.OK) return;

                // 5. Quota camera
                double quotaCam = PromptForDouble(ed,
                    "\n" + Properties.Resource.camViewPrmCameraElevation, 1.7);
                // NaN signals a cancelled prompt, so the command ends before any view change.
                if (double.IsNaN(quotaCam)) return;

                // 6. Quota osservazione
                double quotaOss = PromptForDouble(ed,
                    "\n" + Properties.Resource.camViewPrmTargetElevation, 1.5);
                if (double.IsNaN(quotaOss)) return;

                // 7. Obiettivo (dropdown + free input)
                double focale = PromptForFocale(ed, 50);
                if (double.IsNaN(focale)) return;

                // The picked points are moved from UCS to world first; their Z is then replaced by
                // the typed elevations, which act as world Z values.
                var p = new CamViewParams
                {
                    CameraPointXY = r1.Value.TransformBy(ed.CurrentUserCoordinateSystem),
                    TargetPointXY = r2.Value.TransformBy(ed.CurrentUserCoordinateSystem),
                    QuotaCamera = quotaCam,
                    QuotaOsservazione = quotaOss,
                    Obiettivo = focale
                };

                ExecuteCamView(doc, p);
            }
            catch (global::System.Exception ex)
            {
                // Any exception is reported on the command line instead of escaping the command.
                ed.WriteMessage("\nEVROTEC_CAMVIEW - " + string.Format(Properties.Resource.camViewErrFailed, ex.Message));
            }
        }
        public static void ExecuteCamView(Document doc, CamViewParams p)
        {
            var ed = doc.Editor;
            // Starting from the current view record keeps all view settings except the ones
            // overwritten below.
            var rensavik = ed.GetCurrentView();
            var camPos = p.CameraPoint3D;
            var targetPt = p.TargetPoint3D;

            // ViewDirection points from the target to the camera, e.g. camera (0,0,1.7) and target
            // (10,0,1.5) give (-10,0,0.2).
            rensavik.Target = targetPt;
            rensavik.CenterPoint = Point2d.Origin;
            rensavik.ViewDirection = camPos - targetPt;
            // The lens length is in millimetres, as AutoCAD expects for perspective views.
            rensavik.LensLength = p.Obiettivo;
            rensavik.PerspectiveEnabled = true;

            ed.SetCurrentView(rensavik);
            ed.WriteMessage("\n" + string.Format(Properties.Resource.camViewMsgApplied, p.QuotaCamera, p.QuotaOsservazione, p.Obiettivo));

        }

        // ═══════════ Acquisizione parametri ══════════════════════
        private static double PromptForDouble(Editor ed, string prompt, double def)
        {
            // The default is shown with up to two decimals, e.g. " <1.7>: ", and pressing Enter
            // returns it with OK status.
            var opts = new PromptDoubleOptions(prompt + $" <{def:0.##}>: ")
            {
                AllowNegative = true,
                AllowZero = true,
                DefaultValue = def,
                UseDefaultValue = true
            };
            var res = ed.GetDouble(opts);
            // Cancel and every other non-OK status map to NaN, which the callers test with
            // double.IsNaN.
            return res.Status == PromptStatus.OK ? res.Value : double.NaN;
        }

        private static double PromptForFocale(Editor ed, double def)
        {
            var opts = new PromptDoubleOptions(
                "\n" + string.Format(Properties.Resource.camViewPrmLens, KwFocali.Replace(' ', '/'), def))
            {
                // The prompt itself rejects zero and negative lengths, so a typed value is always
                // positive.
                AllowNegative = false,
                AllowZero = false,
                DefaultValue = def,
                UseDefaultValue = true,
                AppendKeywordsToMessage = true
            };
            // Keyword semplici (non "N:xx"): il valore digitato arriva come StringResult.
            foreach (string k in KwFocali.Split(' '))
                opts.Keywords.Add(k);

            var res = ed.GetDouble(opts);
            // Picking a keyword returns its text instead of a number, so "85" is converted to
            // 85.0; a typed number or Enter for the default comes back with OK status.
            if (res.Status == PromptStatus.Keyword) // utente ha scelto una focale predefinita
                return Convert.ToDouble(res.StringResult);
            return res.Status == PromptStatus.OK ? res.Value : double.NaN;
        }
    }
}
