/*
 * Wraps an AutoCAD database object identified by ObjectId. The constructor reads the object's
 * layer name and DXF class name, and the Is* properties classify the object by that name.
 * GetSubEntity uses the classification to build the matching specialised wrapper from the same
 * ObjectId, so the object is looked up again through that wrapper's base constructor.
 * GetKmlEquivString is virtual so subclasses can emit KML. The base version accepts only block
 * references and converts their position to WGS coordinates.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System;

namespace ReMap
{
    public class SgCadObject : IKMLEntEquiv
                             
    {
        /// <summary>
        /// Used by subclasses when an entity's own color is ByLayer: it resolves the layer named in
        /// LayerName and returns that layer's color index.
        /// </summary>
        protected int GetColorFromLayer()
        {
            SgLayerMng cLayerMng = new SgLayerMng();
            AnLayer cLayer;
            cLayerMng.GetLayerByName(LayerName, out cLayer);
            return cLayer.ColorIndex;                         
        }

        private ObjectId m_cObjectId;
        public ObjectId ObjectId
        {
            get { return m_cObjectId; }
            set { m_cObjectId = value; }
        }

        public DBObject DBObject
        {
            get { return m_cDBObject; }
            set { m_cDBObject = value; }
        }

        public string CsEntityType
        {
            get { return m_csEntityType; }
        }

        private string m_csLayerName;
        public string LayerName
        {
            get { return m_csLayerName; }
        }

        #region casting

        // line
        private SgLine GetAsSgLine()
        {
            return new SgLine(m_cObjectId);
        }

        public bool IsLine
        {
            get
            {
                if (m_csEntityType == "LINE")
                    return true;
                return false;
            }
        }

        // polyline
        private SgPolyLine GetAsSgPolyLine()
        {
            return new SgPolyLine(m_cObjectId);
        }
    
        public bool IsPolyLine
        {
            get
            {
                // 3DFACE and HATCH are grouped with polylines, so GetSubEntity wraps them as
                // SgPolyLine.
                if (m_csEntityType == "LWPOLYLINE"  ||
                    m_csEntityType == "POLYLINE"    ||
                    m_csEntityType == "3DFACE"      ||
                    m_csEntityType == "HATCH")
                    return true;
                return false;
            }
        }

        public bool IsSolid
        {
            get
            {
                // The SURFACE substring test matches any DXF name that contains it. GetSubEntity
                // does not consult IsSolid, so these objects fall through to the base object
                // itself.
                if (m_csEntityType == "INSERT" ||
                    m_csEntityType == "POLYFACEMESH" ||
                     m_csEntityType == "MESH" ||
                    m_csEntityType == "3DSOLID"
                    || m_csEntityType.Contains("SURFACE"))
                {
                    return true;
                }
                return false;
            }
        }

        // Text
        private SgText GetAsSgText()
        {
            return new SgText(m_cObjectId);
        }

        public bool IsText
        {
            get
            {
                if (m_csEntityType == "MTEXT" || m_csEntityType == "TEXT")
                    return true;
                return false;
            }
        }

        // Image
        private SgImage GetAsSgImage()
        {
            return new SgImage(m_cObjectId);
        }

        public bool IsImage
        {
            get
            {
                if (m_csEntityType == "IMAGE")
                    return true;
                return false;
            }
        }

        // Circle
        private SgCircle GetAsSgCircle()
        {
            return new SgCircle(m_cObjectId);
        }

        public bool IsCircle
        {
            get
            {
                if (m_csEntityType == "CIRCLE")
                    return true;
                return false;
            }
        }

        // Point
        private SgPoint GetAsSgPoint()
        {
            return new SgPoint(m_cObjectId);
        }

        public bool IsPoint
        {
            get
            {
                if (m_csEntityType == "POINT")
                    return true;
                return false;
            }
        }

        // Pdf
        private SgPdf GetAsSgPdf()
        {
            return new SgPdf(m_cObjectId);
        }

        public bool IsPdf
        {
            get
            {
                if (m_csEntityType == "PDFUNDERLAY")
                    return true;
                return false;
            }
        }

        public IKMLEntEquiv GetSubEntity()
        {
            object entity = null;
            // The type tests are mutually exclusive, so only one branch can apply. When none
            // applies, the object returns itself.
            if (IsLine)
                entity = GetAsSgLine();
            else if (IsPolyLine)
                entity = GetAsSgPolyLine();
            else if (IsText)
                entity = GetAsSgText();
            else if (IsImage)
                entity = GetAsSgImage();
            else if (IsCircle)
                entity = GetAsSgCircle();
            else if (IsPoint)
                entity = GetAsSgPoint();
            else if (IsPdf)
                entity = GetAsSgPdf();
            else
                entity = this;

            return (IKMLEntEquiv)entity;
        }

        #endregion casting

        DBObject m_cDBObject = null;
        string m_csEntityType = null;
        public SgCadObject(ObjectId cObjId)
        {
            // Construction fails with an exception when the ObjectId cannot be resolved to an
            // object.
            if (!SgPromptMng.GetEntityById(cObjId, out m_cDBObject))
                throw new Exception("m_cDBObject is null");

            m_cObjectId = cObjId;
            SgLayerMng cLayerMng = new SgLayerMng();
            Entity oEntity = m_cDBObject as Entity;
            m_csLayerName = oEntity.Layer;
            // DxfName is the DXF class name, such as "LWPOLYLINE" or "MTEXT", and it drives every
            // Is* property.
            m_csEntityType = cObjId.ObjectClass.DxfName;

            // A polyface mesh has the DXF class name POLYLINE, so without this override it would
            // be classed by IsPolyLine instead of IsSolid.
            if (oEntity is PolyFaceMesh)
                m_csEntityType = "POLYFACEMESH";
        }

        public virtual string GetKmlEquivString()
        {
            // Any object that is not a block reference throws here, so subclasses for other entity
            // types must override this method.
            BlockReference oBlock = m_cDBObject as BlockReference;
            if (oBlock == null)
                throw new Exception("Cast Error");

            Autodesk.AutoCAD.Geometry.Point3d cPoint = oBlock.Position;
            double dLati = 0;
            double dLong = 0;
            double dh1 = 0;

            // The position is converted from local to WGS coordinates, with latitude, longitude
            // and height returned through the ref arguments.
            Program.GetTrasformer.Loc2Wgs(cPoint.X, cPoint.Y, cPoint.Z, ref dLati, ref dLong, ref dh1);
            return string.Empty;
        }
    }


}
