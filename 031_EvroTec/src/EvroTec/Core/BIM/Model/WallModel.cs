using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;

namespace EvroTec.Core.BIM.Model
{
    /// <summary>
    /// Rappresentazione logica di un muro con topologia connettiva.
    /// Supporta sia muri rettilinei che arbitrari, con gap per fori e join di estremità.
    /// </summary>
    public class WallModel
    {
        /// <summary>Parametri fisici del muro</summary>
        public WallParameters Params { get; set; } = new WallParameters();

        /// <summary>Riferimento allo stile del muro</summary>
        public WallStyleRef Style { get; set; } = new WallStyleRef();

        /// <summary>Topologia del muro: join di estremità e gap per fori/aperture</summary>
        public WallTopology Topology { get; set; } = new WallTopology();

        /// <summary>Stato interno del muro (dirty flag, tipo polyline)</summary>
        public WallState State { get; set; } = new WallState();

        /// <summary>Vertici arbitrari per muri non rettilinei</summary>
        public WallArbitraryGeometry ArbitraryGeo { get; set; }

        /// <summary>Riferimento BIM: collegamento a tipo muro di catalogo</summary>
        public WallBimTypeRef BimType { get; set; } = new WallBimTypeRef();
    }

    /// <summary>
    /// Parametri fisici esportabili di un muro 3D.
    /// </summary>
    public class WallParameters
    {
        /// <summary>Altezza del muro</summary>
        public double WallHeight { get; set; } = 3.0;

        /// <summary>Nome del livello di base</summary>
        public string LevelName { get; set; } = "Livello 0";

        /// <summary>Quota base del muro</summary>
        public double BaseHeight { get; set; }

        /// <summary>Offset perpendicolare dalla linea centrale</summary>
        public double JustificationOffset { get; set; }

        /// <summary>Inverte la normale perpendicolare</summary>
        public bool FlipNormal { get; set; }
    }

    /// <summary>
    /// Riferimento al nome dello stile di muro (catalogo).
    /// </summary>
    public class WallStyleRef
    {
        public string StyleName { get; set; } = "Standard";
    }

    /// <summary>
    /// Topologia di un singolo strato del muro: tagli di estremità, stato dei join e gap.
    /// </summary>
    public class WallLayerTopology
    {
        public Point3d? StartSlicePivot { get; set; }
        public Vector3d? StartSliceDir { get; set; }
        public Point3d? EndSlicePivot { get; set; }
        public Vector3d? EndSliceDir { get; set; }
        /// <summary>
        /// Join states are free strings starting as "Pending"; nothing here limits their values.
        /// </summary>
        public string StartJoinState { get; set; } = "Pending";
        public string EndJoinState { get; set; } = "Pending";
        public List<WallGap> LeftGaps { get; set; } = new List<WallGap>();
        public List<WallGap> RightGaps { get; set; } = new List<WallGap>();
    }

    /// <summary>
    /// Topologia di connessione: gestisce join di estremità (taglio inclinato)
    /// e gap per fori/aperture. I tagli e i gap dello strato 0 sono esposti direttamente.
    /// </summary>
    public class WallTopology
    {
        public bool AllowJoinStart { get; set; }
        public bool AllowJoinEnd { get; set; }
        public double? VisualStartParam { get; set; }
        public double? VisualEndParam { get; set; }
        public List<Point3d> StartFillPoly { get; set; }
        public List<Point3d> EndFillPoly { get; set; }

        /// <summary>Topologia per indice di strato</summary>
        public Dictionary<int, WallLayerTopology> Layers { get; set; } = new Dictionary<int, WallLayerTopology>();

        /// <summary>
        /// Reading any layer-0 property through the shortcuts below creates the layer-0 entry if it
        /// is missing, so even a getter changes Layers.
        /// </summary>
        private WallLayerTopology GetLayer(int index)
        {
            // Layers are created on demand for any index, so the dictionary holds only indexes
            // that were touched.
            if (!Layers.ContainsKey(index))
                Layers[index] = new WallLayerTopology();
            return Layers[index];
        }

        public Point3d? StartSlicePivot
        {
            get => GetLayer(0).StartSlicePivot;
            set => GetLayer(0).StartSlicePivot = value;
        }

        public Vector3d? StartSliceDir
        {
            get => GetLayer(0).StartSliceDir;
            set => GetLayer(0).StartSliceDir = value;
        }

        public Point3d? EndSlicePivot
        {
            get => GetLayer(0).EndSlicePivot;
            set => GetLayer(0).EndSlicePivot = value;
        }

        public Vector3d? EndSliceDir
        {
            get => GetLayer(0).EndSliceDir;
            set => GetLayer(0).EndSliceDir = value;
        }

        /// <summary>
        /// The list is the stored layer-0 list itself; adding to it changes the topology directly.
        /// </summary>
        public List<WallGap> LeftGaps
        {
            get => GetLayer(0).LeftGaps;
            // Setting null stores null in layer 0, and readers of LeftGaps then get null, not an
            // empty list.
            set => GetLayer(0).LeftGaps = value;
        }

        public List<WallGap> RightGaps
        {
            get => GetLayer(0).RightGaps;
            set => GetLayer(0).RightGaps = value;
        }
    }

    /// <summary>
    /// Stato interno del rendering: dirty flag, tipo polyline.
    /// </summary>
    public class WallState
    {
        public bool IsDirty { get; set; } = false;
        public bool IsArbitrary { get; set; } = false;
    }

    /// <summary>
    /// Vertici per muri arbitrari (non rettilinei).
    /// </summary>
    public class WallArbitraryGeometry
    {
        public List<Point3d> LeftProfileVertices { get; set; } = new List<Point3d>();
        public List<Point3d> RightProfileVertices { get; set; } = new List<Point3d>();
    }

    /// <summary>
    /// Riferimento BIM: collegamento a tipo muro in catalogo.
    /// </summary>
    public class WallBimTypeRef
    {
        public ObjectId TypeId { get; set; } = ObjectId.Null;
    }

    /// <summary>
    /// Un gap/apertura su un lato del muro (sottrazione di sezione).
    /// </summary>
    public class WallGap
    {
        /// <summary>
        /// Start and end are parameters along the wall; nothing here checks that start is below
        /// end.
        /// </summary>
        public double StartParam { get; set; }
        public double EndParam { get; set; }
        /// <summary>
        /// ObjectId of the wall whose crossing makes this gap, if any.
        /// </summary>
        public ObjectId IntersectingWallId { get; set; }
    }
}
