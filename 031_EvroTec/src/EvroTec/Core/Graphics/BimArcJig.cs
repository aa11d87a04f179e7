using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.Graphics
{
    /// <summary>
    /// Jig di preview per la creazione di un arco parametrico BIM.
    /// Visualizza l'arco in tempo reale durante il drag del terzo punto.
    /// </summary>
    public class BimArcJig : EntityJig
    {
        private readonly Point3d _startPt;
        private readonly Point3d _endPt;
        private Point3d _throughPt;
        private readonly WallModel _previewModel;

        // Cache dei valori geometrici dall'ultimo Update() valido.
        // Se l'utente genera un punto degenere (es. collineare con gli
        // estremi), si mantiene l'ultimo stato valido del visual entity.
        private Point3d _lastCenter;
        private double  _lastRadius;
        private double  _lastStartAngle;
        private double  _lastEndAngle;
        private bool    _hasValidArc;

        public BimArcJig(Arc arc, Point3d startPt, Point3d endPt,
                         Point3d initThrough, WallModel model)
            : base(arc)
        {
            _startPt = startPt;
            _endPt = endPt;
            _throughPt = initThrough;
            _previewModel = model;

            // Inizializza la cache dai valori dell'arco visual di partenza
            _lastCenter     = arc.Center;
            _lastRadius     = arc.Radius;
            _lastStartAngle = arc.StartAngle;
            _lastEndAngle   = arc.EndAngle;
            _hasValidArc    = true;

            // attiva la modalita' jig per l'overrule
            BimOverruleContext.EnterJigDraw(model);
        }

        /// <summary>
        /// Only the through point is sampled; the two endpoints stay fixed for the life of the jig.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var opts = new JigPromptPointOptions("\nPunto sull'arco [Spazio = inverti lato]: ");
            opts.UserInputControls = UserInputControls.DoNotEchoCancelForCtrlC | UserInputControls.AcceptMouseUpAsPoint;
            opts.UseBasePoint = true;
            opts.BasePoint = MidPoint(_startPt, _endPt);

            PromptPointResult ppr = prompts.AcquirePoint(opts);
            if (ppr.Status == PromptStatus.None)
                return SamplerStatus.Cancel;
            if (ppr.Status != PromptStatus.OK)
                return SamplerStatus.Cancel;

            // Z is forced to 0 so the preview stays in the XY plane; ApplyToArc always sets the
            // normal to the Z axis.
            var newPt = new Point3d(ppr.Value.X, ppr.Value.Y, 0);
            // Moves under 0.001 drawing units return NoChange, so Update is not run again for tiny
            // jitter.
            if (newPt.DistanceTo(_throughPt) < 0.001)
                return SamplerStatus.NoChange;

            _throughPt = newPt;
            return SamplerStatus.OK;
        }

        protected override bool Update()
        {
            try
            {
                // The three-point constructor throws when the points cannot define a circle
                // (collinear or coincident); the catch below then reuses the cached arc.
                var arc = new CircularArc3d(_startPt, _throughPt, _endPt);
                Point3d center = arc.Center;
                double  radius = arc.Radius;

                // Aggiorna StartAngle/EndAngle per coprire il lato del _throughPt
                double startAngle = AngleFromCenter(center, _startPt);
                double endAngle = AngleFromCenter(center, _endPt);
                // Atan2 gives two endpoint angles, and the counterclockwise sweep between them
                // covers only one side of the circle. If the through point is not in that sweep,
                // the endpoints are swapped so the drawn arc passes through it.
                if (!IsPointInCCWSweep(center, startAngle, endAngle, _throughPt))
                {
                    // Swap per coprire l'altro lato (CCW)
                    double tmp = startAngle;
                    startAngle = endAngle;
                    endAngle = tmp;
                }

                // Cache: salviamo i valori dell'ultimo Update valido
                _lastCenter     = center;
                _lastRadius     = radius;
                _lastStartAngle = startAngle;
                _lastEndAngle   = endAngle;
                _hasValidArc    = true;

                ApplyToArc(center, radius, startAngle, endAngle);
                return true;
            }
            catch
            {
                // Punto degenere (es. collineare con gli estremi): NON
                // resettare l'arco a un fallback hardcoded, ma preservare
                // l'ultimo valido.
                if (_hasValidArc)
                {
                    // The constructor sets _hasValidArc from the starting arc, so this branch
                    // always runs. The return false below is never reached as the code stands.
                    ApplyToArc(_lastCenter, _lastRadius, _lastStartAngle, _lastEndAngle);
                    return true;
                }
                // Nessun valido mai ricevuto: meglio ritornare false
                // piuttosto che mostrare una forma arbitraria
                return false;
            }
        }

        /// <summary>
        /// Applica center/radius/startAngle/endAngle all'arco visual.
        /// </summary>
        private void ApplyToArc(Point3d center, double radius, double startAngle, double endAngle)
        {
            var visual = (Arc)Entity;
            visual.Center     = center;
            visual.Radius     = radius;
            visual.StartAngle = startAngle;
            visual.EndAngle   = endAngle;
            // The normal is reset on every apply because the angles are measured in the XY plane.
            visual.Normal     = Vector3d.ZAxis;
        }

        private static double AngleFromCenter(Point3d center, Point3d pt)
        {
            double a = Math.Atan2(pt.Y - center.Y, pt.X - center.X);
            // Atan2 returns a value in (-π, π]; shifting by 2π gives [0, 2π). For example, -π/2
            // becomes 3π/2.
            if (a < 0) a += 2 * Math.PI;
            return a;
        }

        /// <summary>
        /// This tests whether pt falls in the counterclockwise sweep from startAngle to endAngle,
        /// with wrap-around. For example, start 3π/2 and end π/2 give a sweep of π; a test angle of
        /// 0 has offset π/2, so it is inside.
        /// </summary>
        private static bool IsPointInCCWSweep(Point3d center, double startAngle, double endAngle, Point3d pt)
        {
            double testAngle = AngleFromCenter(center, pt);
            double sweep = endAngle - startAngle;
            if (sweep < 0) sweep += 2 * Math.PI;

            double offset = testAngle - startAngle;
            if (offset < 0) offset += 2 * Math.PI;

            // A point exactly on an endpoint angle counts as inside.
            return offset <= sweep;
        }

        private static Point3d MidPoint(Point3d a, Point3d b) =>
            new Point3d((a.X + b.X) / 2, (a.Y + b.Y) / 2, 0);
    }
}
