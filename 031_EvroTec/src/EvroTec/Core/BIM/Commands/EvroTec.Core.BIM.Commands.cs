using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Kot atama operasyonu için kullanıcıdan toplanan parametreler.
    /// </summary>
    public sealed class LevelSetParams
    {
        /// <summary>
        /// Değer girilmediğini belirten sentinel; bu yüzden double.MinValue.
        /// </summary>
        public const double Unset = double.MinValue;
        public string LayerName { get; set; }
        /// <summary>
        /// Starts at Unset so a caller can tell "no value given" from a real elevation of 0;
        /// compare against Unset rather than testing for zero.
        /// </summary>
        public double BaseElevation { get; set; } = Unset;
        public double LevelHeight { get; set; } = Unset;
        public bool RegenAfterSet { get; set; } = true;

        /// <summary>
        /// Kot + kat yüksekliği verilmiş parametre seti oluşturur.
        /// </summary>
        public static LevelSetParams For(string layerName, double baseElevation, double levelHeight, bool regenAfterSet = true)
            => new LevelSetParams
            {
                LayerName = layerName,
                BaseElevation = baseElevation,
                LevelHeight = levelHeight,
                RegenAfterSet = regenAfterSet,
            };

        /// <summary>
        /// Mevcut AutoCAD layerını baz al; elevation/height boş bırak.
        /// </summary>
        public static LevelSetParams FromCurrentLayer(Autodesk.AutoCAD.ApplicationServices.Document doc)
        {
            string layerName;
            // The transaction is disposed without Commit, which is enough here because nothing is
            // written.
            using (var tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
            {
                // Clayer is the ObjectId of the drawing's current layer; it is opened read-only
                // only to copy its name.
                var layer = (LayerTableRecord)tr.GetObject(doc.Database.Clayer, OpenMode.ForRead);
                layerName = layer.Name;
            }
            // Only the layer is filled in; BaseElevation and LevelHeight stay at Unset and
            // RegenAfterSet stays true.
            return new LevelSetParams { LayerName = layerName };
        }
    }
}
