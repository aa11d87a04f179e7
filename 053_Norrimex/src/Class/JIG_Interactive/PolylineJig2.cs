using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Norrimex.Class.JIG_Interactive
{
    /// <summary>
    /// Entity jig that drags the last vertex of the given polyline; the polyline must already have
    /// at least one vertex or Update has no index to set.
    /// </summary>
    public class PolylineJig2 : EntityJig
    {
        Point3d _tempPoint;
        Polyline _pline;
        bool _isDone = false;

        public PolylineJig2(Polyline pline) : base(pline)
        {
            _pline = pline;
        }
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var opts = new JigPromptPointOptions(
                "\nSpecifica punto successivo [Undo/Rosso/Bianco]: ");

            // aggiungi le keyword
            opts.Keywords.Add("Undo");
            // Colour keywords change the entity immediately and then fall through to the
            // point-distance check, using whatever Value the keyword result carries.
            opts.Keywords.Add("Rosso");
            opts.Keywords.Add("Bianco");

            var res = prompts.AcquirePoint(opts);

            // === Gestione keyword ===
            if (res.Status == PromptStatus.Keyword)
            {
                switch (res.StringResult)
                {
                    // Returning NoChange leaves the dragged vertex where it is; no vertex is
                    // removed.
                    case "Undo":
                        // --- UNDO ---
                        // Per gestire l’undo in un JIG a singola selezione
                        // si può semplicemente ignorare il campionamento per questo giro.
                        // Nella maggior parte dei casi non serve fare altro:
                        // il Jig non aggiornerà il punto se Sampler ritorna NoChange.
                        return SamplerStatus.NoChange;

                    case "Rosso":
                        // ACI 1 is red, and ACI 7 below is white/black.
                        _pline.ColorIndex = 1;
                        break;

                    case "Bianco":
                        _pline.ColorIndex = 7;
                        break;
                }
            }

            // === Comportamento normale: se il punto è diverso lo aggiorna ===
            if (res.Value.DistanceTo(_tempPoint) < 0.001)
                return SamplerStatus.NoChange;

            // Moves under 0.001 drawing units return NoChange, which avoids redrawing for jitter;
            // the first sample is compared with the default origin.
            _tempPoint = res.Value;
            return SamplerStatus.OK;
        }
        protected override bool Update()
        {
            // Only X and Y are used, so the Z of the picked point is dropped.
            _pline.SetPointAt(_pline.NumberOfVertices - 1,
            new Point2d(_tempPoint.X, _tempPoint.Y));

            return true;
        }
    }
}
