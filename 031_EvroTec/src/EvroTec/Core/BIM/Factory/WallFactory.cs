/*
 * Builds and records walls from one shared parameter template holding style, height, base
 * elevation, justification, flipped normal and level. The With* methods mutate that template and
 * return the same factory, so calls can be chained before Register or Create. Each of those copies
 * the template into a new WallModel, attaches a classified type when the style name resolves to
 * one, and saves the model against the entity's id. It then flags the entity as missing its 3D
 * geometry, and any failure in that last step is ignored. Both operations work inside a
 * transaction supplied by the caller.
 */
using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Logic;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Factory
{
    /// <summary>
    /// Crea o registra pareti applicando un modello di parametri comune (stile, altezza,
    /// giustificazione, normale).
    /// </summary>
    public class WallFactory
    {
        /// <summary>
        /// Database used for type lookup, for the current space in Create, and for dirty marking.
        /// </summary>
        private Database _db;
        /// <summary>
        /// Mutable template shared by all later Register and Create calls; changing it afterwards
        /// affects only models built after the change.
        /// </summary>
        private WallModel _template;

        public WallFactory(Database db)
        {
            _db = db;
            _template = new WallModel();
        }

        /// <summary>
        /// Each setter mutates the template and returns this, so one factory can produce several
        /// walls with progressively changed settings.
        /// </summary>
        public WallFactory WithStyle(string styleName)
        {
            _template.Style.StyleName = styleName;
            return this;
        }

        public WallFactory WithHeight(double height, double baseElev = 0.0)
        {
            _template.Params.WallHeight = height;
            _template.Params.BaseHeight = baseElev;
            return this;
        }

        public WallFactory WithJustification(double offset)
        {
            _template.Params.JustificationOffset = offset;
            return this;
        }

        public WallFactory WithFlipNormal(bool flip)
        {
            _template.Params.FlipNormal = flip;
            return this;
        }

        public WallFactory WithLevel(string levelName)
        {
            _template.Params.LevelName = levelName;
            return this;
        }

        /// <summary>Associa i dati di parete a un'entità già presente nel disegno.</summary>
        public ObjectId Register(ObjectId existingId, Transaction tr)
        {
            // Field values are copied into a fresh model, so the saved model shares no Style or
            // Params instance with the template.
            var model = new WallModel
            {
                Style = { StyleName = _template.Style.StyleName },
                Params =
                {
                    WallHeight = _template.Params.WallHeight,
                    BaseHeight = _template.Params.BaseHeight,
                    JustificationOffset = _template.Params.JustificationOffset,
                    LevelName = _template.Params.LevelName,
                    FlipNormal = _template.Params.FlipNormal
                }
            };

            // The type is looked up under the "EvroTec.WallStyle" classification by style name; a
            // null id leaves the model's BimType unchanged.
            ObjectId typeId = BimTypeRegistry.FindByClassification(tr, _db, "EvroTec.WallStyle", _template.Style.StyleName);
            if (!typeId.IsNull)
                model.BimType.TypeId = typeId;

            // The model is saved before dirty marking, so a failure in marking still leaves the
            // wall data stored.
            WallRepository.Save(tr, existingId, model);

            try
            {
                // The entity is opened only to read its layer, which MarkDirty needs together with
                // the handle string.
                var ent = tr.GetObject(existingId, OpenMode.ForRead) as Entity;
                if (ent != null)
                    BimDirtyTracker.MarkDirty(_db, ent.Layer, existingId.Handle.ToString(), BimDirtyTracker.DirtyFlags.Missing3D);
            }
            catch
            {
                // La marcatura per la rigenerazione 3D non deve bloccare la registrazione
            }

            return existingId;
        }

        /// <summary>Aggiunge la curva allo spazio corrente e la registra come parete.</summary>
        public ObjectId Create(Curve curve, Transaction tr)
        {
            // The current space is opened for write because the new curve is appended to it, so
            // the transaction must allow writing to that record.
            var space = (BlockTableRecord)tr.GetObject(_db.CurrentSpaceId, OpenMode.ForWrite);
            ObjectId id = space.AppendEntity(curve);
            // AutoCAD requires the new object to be added to the transaction right after
            // AppendEntity so it is committed or rolled back with the transaction; the curve must
            // not already belong to a database.
            tr.AddNewlyCreatedDBObject(curve, true);

            var model = new WallModel
            {
                Style = { StyleName = _template.Style.StyleName },
                Params =
                {
                    WallHeight = _template.Params.WallHeight,
                    BaseHeight = _template.Params.BaseHeight,
                    JustificationOffset = _template.Params.JustificationOffset,
                    LevelName = _template.Params.LevelName,
                    FlipNormal = _template.Params.FlipNormal
                }
            };

            ObjectId typeId = BimTypeRegistry.FindByClassification(tr, _db, "EvroTec.WallStyle", _template.Style.StyleName);
            if (!typeId.IsNull)
                model.BimType.TypeId = typeId;

            WallRepository.Save(tr, id, model);

            try
            {
                // The curve object is already in hand, so its layer is read directly without
                // reopening the entity.
                BimDirtyTracker.MarkDirty(_db, curve.Layer, id.Handle.ToString(), BimDirtyTracker.DirtyFlags.Missing3D);
            }
            catch
            {
                // La marcatura per la rigenerazione 3D non deve bloccare la creazione
            }

            // Returns the id of the newly appended entity, not a reference to the curve.
            return id;
        }
    }
}
