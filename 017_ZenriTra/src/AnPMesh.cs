/*
 * Groups AutoCAD 3D faces into mesh objects, one per distinct colour name, each with a material
 * name and a diffuse "Kd" colour line. Faces come from 3DFACE entities on a layer, from exploded
 * polyface meshes or from exploded block references, and every path ends in ProcessFaceCollection.
 * DoCreateColorName decides the grouping key: by-layer faces take the layer name, others their
 * concatenated RGB values. The five methods that read the drawing catch exceptions, store the
 * message in the shared static LastError and return Status.Error.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

using static ZenriTra.AnpCommon;

using Autodesk.AutoCAD.ApplicationServices;

using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
 
    /// <summary>
    /// Colour paired with the name used as the grouping key; ColorIndex stays 256, AutoCAD's
    /// by-layer index, unless a caller sets it.
    /// </summary>
    public class AnpColor
    {
        public System.Drawing.Color Color;
        public string Name;
        public int ColorIndex = 256;
    };

    public class AnpMeshObj : IDisposable
    {
        /// <summary>
        /// Static and shared by all calls; holds the message of the most recent caught exception
        /// and is not cleared when a later call succeeds.
        /// </summary>
        public static string LastError;
        public string MaterialName { get; private set; }
        public List<Face> Triangles { get { return m_cFaces; } }

        /// <summary>
        /// Faces of a single colour group; SetRange and ResetFace replace this list instead of
        /// clearing it, so a list read earlier through Triangles keeps its contents.
        /// </summary>
        private List<Face> m_cFaces; // face collection

        public AnpColor MeshColor;
        public AnpLayer Layer;
        public string KdColor;

        public AnpMeshObj()
        {
            m_cFaces = new List<Face>();
        }

        /// <summary>
        /// Explodes one polyface mesh, keeps the Face pieces, groups them by colour and then stamps
        /// the mesh's own colour and index on each group's MeshColor. A wrong entity type or an
        /// empty explode returns Error with cOutList untouched.
        /// </summary>
        public static AnpCommon.Status ProcessPolyFaceMesh(AnpLayer cLayer, ObjectId cId, bool bUseGeoref, ref List<AnpMeshObj> cOutList)
        {
            try
            {
                List<Face> cFaces = new List<Face>();
                AnpPromptMng.GetEntityById(cId, out DBObject cObj);

                if (cObj is not PolyFaceMesh)
                    return AnpCommon.Status.Error;

                PolyFaceMesh? _polyFaceMesh = cObj as PolyFaceMesh;
                if (_polyFaceMesh == null)
                    return AnpCommon.Status.Error;

                DBObjectCollection cObjCollection = new DBObjectCollection();
                _polyFaceMesh.Explode(cObjCollection);
                if (cObjCollection == null || cObjCollection.Count == 0)
                    return AnpCommon.Status.Error;

                foreach (DBObject _cObj in cObjCollection)
                {
                    Face? _faceMesh = _cObj as Face;
                    if (_faceMesh != null)
                        cFaces.Add(_faceMesh);
                }

                // Groups go to a temporary list first so the colour overwrite below reaches only
                // this mesh's groups, not entries cOutList already held.
                List<AnpMeshObj> cAnpMeshObjList = new List<AnpMeshObj>();
                AnpCommon.Status cSt = AnpMeshObj.ProcessFaceCollection(cLayer, cFaces, ref cAnpMeshObjList);

                foreach (AnpMeshObj cAnpMeshObj in cAnpMeshObjList)
                {
                    // MeshColor is the same AnpColor passed to SetColor, so MaterialName and
                    // KdColor still reflect the face colour used for grouping.
                    cAnpMeshObj.MeshColor.Color = _polyFaceMesh.Color.ColorValue;
                    cAnpMeshObj.MeshColor.ColorIndex = _polyFaceMesh.ColorIndex;
                    cOutList.Add(cAnpMeshObj);
                }
                cAnpMeshObjList.Clear();

                return cSt;
            }
            catch (Exception ex)
            {
                AnpMeshObj.LastError = ex.Message;
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Same flow for a block reference, but group colours are left as derived from the faces.
        /// Only Face pieces produced by one explode are kept; nested blocks or meshes among the
        /// pieces are dropped.
        /// </summary>
        public static AnpCommon.Status ProcessBlockMesh(AnpLayer cLayer, ObjectId cId, bool bUseGeoref, ref List<AnpMeshObj> cOutList)
        {
            try
            {
                List<Face> cFaces = new List<Face>();
                AnpPromptMng.GetEntityById(cId, out DBObject cObj);
                if (cObj is not BlockReference)
                    return AnpCommon.Status.Error;

                BlockReference? _blockReference = cObj as BlockReference;
                if (_blockReference == null)
                    return AnpCommon.Status.Error;

                DBObjectCollection cObjCollection = new DBObjectCollection();
                _blockReference.Explode(cObjCollection);
                if (cObjCollection == null || cObjCollection.Count == 0)
                    return AnpCommon.Status.Error;

                foreach (DBObject _cObj in cObjCollection)
                {
                    Face? _faceMesh = _cObj as Face;
                    if (_faceMesh != null)
                        cFaces.Add(_faceMesh);
                }

                return AnpMeshObj.ProcessFaceCollection(cLayer, cFaces, ref cOutList);

            }
            catch (Exception ex)
            {
                AnpMeshObj.LastError = ex.Message;
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Makes two passes. The first collects distinct colour names in first-seen order, keeping
        /// the first AnpColor for each. The second builds one mesh per name by re-deriving every
        /// face's name. Example: names "25500", "Walls", "25500" give two meshes, with 2 and 1
        /// faces. An empty face list adds nothing and still returns Ok.
        /// </summary>
        public static AnpCommon.Status ProcessFaceCollection(AnpLayer cLayer, List<Face> cAllFaces, ref List<AnpMeshObj> cOutList)
        {
            List<AnpColor> cColors = new List<AnpColor>();
            foreach (Face cFace in cAllFaces)
            {
                AnpMeshObj.DoCreateColorName(cLayer, cFace, out AnpColor cOutColor);
                if (!cColors.Exists(x => x.Name == cOutColor.Name))
                {
                    cColors.Add(cOutColor);
                }
            }

            foreach (AnpColor cColor in cColors)
            {
                AnpMeshObj m_cMeshObj = new AnpMeshObj();
                m_cMeshObj.SetColor(cColor);
                m_cMeshObj.Layer = cLayer;

                foreach (Face cFace in cAllFaces)
                {
                    AnpMeshObj.DoCreateColorName(cLayer, cFace, out AnpColor cOutColor);

                    if (cOutColor.Name == cColor.Name)
                    {
                        m_cMeshObj.AddFace(cFace);
                    }
                }
                if (m_cMeshObj.HasFaces())
                {
                    cOutList.Add(m_cMeshObj);
                }
            }

            return AnpCommon.Status.Ok;
        }

        /// <summary>
        /// Collects 3DFACE entities on the layer; ids that do not resolve to a Face are skipped.
        /// </summary>
        public static AnpCommon.Status ProcessFace(AnpLayer cLayer, bool bUseGeoref, ref List<AnpMeshObj> cOutList)
        {
            try
            {
                AnpLayerMng.GetEntIdArrayFromLayer(cLayer.Name, "3DFACE", out ObjectId[] cAllIds);

                List<Face> cFaces = new List<Face>();
                foreach (ObjectId cId in cAllIds)
                {
                    AnpPromptMng.GetEntityById(cId, out DBObject cObj);
                    Face? _faceMesh = cObj as Face;
                    if (_faceMesh == null)
                        continue;

                    cFaces.Add(_faceMesh);
                }

                AnpMeshObj.ProcessFaceCollection(cLayer, cFaces, ref cOutList);

                return AnpCommon.Status.Ok;
            }
            catch (Exception ex)
            {
                AnpMeshObj.LastError = ex.Message;
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Scales a 0–255 channel to 0–1, e.g. 255 gives 1 and 51 gives 0.2.
        /// </summary>
        private double NC(byte r)
        {
            return 1.0 / 255.0 * r;
        }

        private void SetColor(AnpColor cColor)
        {
            this.MaterialName = cColor.Name;
            // Produces a diffuse colour line for a material, e.g. pure red gives "Kd 1 0 0". The
            // number format is culture-invariant.
            this.KdColor = String.Format(CultureInfo.InvariantCulture, "Kd {0} {1} {2}", NC(cColor.Color.R), NC(cColor.Color.G), NC(cColor.Color.B));
            this.MeshColor = cColor;
        }

        /// <summary>
        /// By-layer faces are named after the layer and take the RGB value of the layer's colour
        /// index. Other faces get their red, green and blue values joined with no separator, e.g.
        /// 255, 0, 0 gives "25500".
        /// </summary>
        private static void DoCreateColorName(AnpLayer cLayer, Face cFace, out AnpColor cOutColor)
        {
            cOutColor = new AnpColor();
            if (cFace.Color.IsByLayer)
            {
                cOutColor.Name = String.Format("{0}", cLayer.Name);
                // Builds a colour from the index so that ColorValue yields its RGB value.
                Autodesk.AutoCAD.Colors.Color cSmbL = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByColor, cLayer.ColorIndex);
                cOutColor.Color = cSmbL.ColorValue;
            }
            else
            {
                cOutColor.Name = String.Format("{0}{1}{2}", cFace.Color.Red, cFace.Color.Green, cFace.Color.Blue);
                cOutColor.Color = cFace.Color.ColorValue;
            }
        }

        private bool HasFaces()
        {
            if (m_cFaces.Count() > 0)
                return true;
            else
                return false;
        }

        private void AddFace(Face cFace)
        {
            m_cFaces.Add(cFace);
        }

        public void ResetFace()
        {
            m_cFaces = new List<Face>();
        }

        /// <summary>
        /// Explodes every block reference or insert on the layer. Per-block statuses are ignored,
        /// so a block that fails or holds no faces does not stop the rest.
        /// </summary>
        internal static AnpCommon.Status ProcessBlockFace(AnpLayer cLayer, bool bUseGeoref, ref List<AnpMeshObj> cMeshList)
        {
            try
            {
                AnpLayerMng.GetEntitiesArrayFromLayer(cLayer.Name, "BLOCKREFERENCE,INSERT", out List<DBObject> cAllDbObjects);

                foreach (DBObject cDbObject in cAllDbObjects)
                {
                    ProcessBlockMesh(cLayer, cDbObject.ObjectId, bUseGeoref, ref cMeshList);
                }

                return AnpCommon.Status.Ok;
            }
            catch (Exception ex)
            {
                AnpMeshObj.LastError = ex.Message;
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Passes every entity id on the layer to ProcessPolyFaceMesh, whose Error result for
        /// non-polyface entities is ignored, so those entities are simply skipped.
        /// </summary>
        internal static AnpCommon.Status ProcessPolyFace(AnpLayer cLayer, bool bUseGeoref, ref List<AnpMeshObj> cMeshList)
        {
            try
            {
                AnpLayerMng.GetEntIdArrayFromLayer(cLayer.Name, "", out ObjectId[] cAllIds);

                List<Face> cFaces = new List<Face>();
                foreach (ObjectId cId in cAllIds)
                {
                    AnpMeshObj.ProcessPolyFaceMesh(cLayer, cId, bUseGeoref, ref cMeshList);
                }

                return AnpCommon.Status.Ok;
            }
            catch (Exception ex)
            {
                AnpMeshObj.LastError = ex.Message;
                return AnpCommon.Status.Error;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Adopts the caller's list itself, so later changes the caller makes to it show up in
        /// Triangles.
        /// </summary>
        internal void SetRange(List<Face> cFacesNew)
        {
            this.m_cFaces = cFacesNew;
        }

        private enum eColor
        {
            byEntity,
            byLayer,
        }
    }

}
