/*
 * Converts hatches into outline records and sorts them for output into an AutoCAD drawing. It also
 * holds JSON-mapped classes for a pose with position, rotation, projection, sweep and mode.
 * Classify builds one CAnMtAec per hatch. Process then runs PurgeBiggerObject and
 * PurgeInnerObject, which set IsInner and IsRoom on the shared list, and reads those flags to
 * choose between a LayerROOM region, an extruded solid, or a region on LayerOPN or LayerINT.
 * JointWalls separately unions region entities and leaves only the given layer active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
namespace ZenriTra.Dialogs.Matterport
{
    public class MatterportPose
    {
        /// <summary>
        /// The nested objects are created up front, so JSON that omits one of these keys still
        /// leaves a non-null object with zero fields.
        /// </summary>
        public MatterportPose()
        {
            Pos = new Position();
            Rot = new Rotation();
            Proj = new Projection();
        }
        [Newtonsoft.Json.JsonProperty(PropertyName = "position")]
        public Position Pos { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "rotation")]
        public Rotation Rot { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "projection")]
        public Projection Proj { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "sweep")]
        public string Sweep { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "mode")]
        public string Mode { set; get; }
    }
    public class Position
    {
        public Position()
        {
        }
        [Newtonsoft.Json.JsonProperty(PropertyName = "x")]
        public double X { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "y")]
        public double Y { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "z")]
        public double Z { set; get; }
    }
    public class Rotation
    {
        public Rotation()
        {
            
        }
        [Newtonsoft.Json.JsonProperty(PropertyName = "x")]
        public double X { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "y")]
        public double Y { set; get; }
    }
    public class Projection
    {
        public Projection()
        {
            
        }
        /// <summary>
        /// The JSON keys "0" to "15" map one to one onto d0 to d15.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "0")]
        public double d0 { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "1")]
        public double d1 { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "2")]
        public double d2 { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "3")]
        public double d3 { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "4")]
        public double d4 { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "5")]
        public double d5 { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "6")]
        public double d6 { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "7")]
        public double d7 { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "8")]
        public double d8 { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "9")]
        public double d9 { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "10")]
        public double d10 { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "11")]
        public double d11 { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "12")]
        public double d12 { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "13")]
        public double d13 { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "14")]
        public double d14 { set; get; }
        [Newtonsoft.Json.JsonProperty(PropertyName = "15")]
        public double d15 { set; get; }
    }
        public class CAnMtAecManager
    {
        public static bool Classify(Hatch cHatch, out CAnMtAec cAecObj)
        {
            // The out value is assigned before any check, so callers always receive an object,
            // even when the method returns false.
            cAecObj = new CAnMtAec();
            if (cHatch == null )
            {
                return false;
            }
            try
            {
                int nLoops = cHatch.NumberOfLoops;
                for (int i = 0; i < nLoops; i++)
                {
                    HatchLoop hatchLoop = cHatch.GetLoopAt(i);
                    // Only polyline loops are copied; other loop types are skipped. If several
                    // loops are polylines, each one overwrites the previous, so the last one is
                    // kept.
                    if (hatchLoop.IsPolyline == true)
                    {
                        BulgeVertexCollection bulgeVertices = hatchLoop.Polyline;
                        Polyline polyline = new Polyline();
                        // The polyline is built in memory with the current database's default
                        // properties and is not added to any database here.
                        polyline.SetDatabaseDefaults();
                        int idx = 0;
                        foreach (BulgeVertex blgv in bulgeVertices)
                        {
                            // Each vertex keeps its bulge, and the start and end widths are set to
                            // zero.
                            polyline.AddVertexAt(idx++, blgv.Vertex, blgv.Bulge, 0, 0);
                        }
                        cAecObj.Polyline = polyline;
                        cAecObj.Hatch = cHatch;
                    }
                }
                return true;
            }
            catch
            {
                // Any exception raised while reading the loops makes Classify report false.
                return false;
            }
        }

        /// <summary>
        /// Returns true when another outline that is not flagged IsInner has a strictly larger area
        /// and Contains reports the test point inside it.
        /// </summary>
        static bool CheckInside(CAnMtAec cInnerObj, List<CAnMtAec> cAecObjs)
        {
            Point3d pt2Test = AnpPolylineMng.GetBaryFromPolyline(cInnerObj.Polyline);
            foreach (CAnMtAec cAecObj in cAecObjs)
            {
                if (cAecObj.IsInner == true)
                {
                    continue;
                }
                // CAnMtAec does not override Equals, so this skips only the very same instance.
                if (cAecObj.Equals(cInnerObj))
                {
                    continue;
                }
                if (AnpPolylineMng.Contains(cAecObj.Polyline, pt2Test) == true &&
                     cAecObj.Polyline.Area > cInnerObj.Polyline.Area)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Flags the single largest outline as IsInner when its area exceeds BiggerArea. For
        /// example, with areas 10, 250 and 40 and BiggerArea 200, the 250 outline is flagged. Lists
        /// with fewer than two outlines are left untouched.
        /// </summary>
        internal static void PurgeBiggerObject(CAnHatch2PolyContext cCtx, List<CAnMtAec> cAecObjs)
        {
            if (cAecObjs.Count < 2)
            {
                return;
            }
            // The -1 marker lets the first outline seed the maximum. Because the comparison is
            // strict, on a tie the earlier outline wins.
            double dMax = -1;
            CAnMtAec cMax=null;
            foreach(CAnMtAec cAecObj in cAecObjs)
            {
                if (dMax == -1)
                {
                    dMax = cAecObj.Polyline.Area;
                    cMax = cAecObj;
                }
                else
                {
                    if (cAecObj.Polyline.Area > dMax)
                    {
                        dMax = cAecObj.Polyline.Area;
                        cMax = cAecObj;
                    }
                }
            }
            if (dMax > cCtx.BiggerArea)
            {
                cMax.IsInner = true;
            }
        }

        internal static void PurgeInnerObject(List<CAnMtAec> cAecObjs, List<MText> cAecText)
        {
                foreach (CAnMtAec cAecObj in cAecObjs)
                {
                   
                    // Flags set earlier in this loop are seen by later CheckInside calls, so an
                    // outline flagged here is no longer used as a container for outlines after it
                    // in the list.
                    if (CheckInside(cAecObj, cAecObjs) == true)
                    {
                        cAecObj.IsInner = true;
                    }
                }
                foreach (CAnMtAec cAecObj in cAecObjs)
                {
                    foreach (MText cMtext in cAecText)
                    {
                        // A text with no digits that lies inside the outline marks it as a room.
                        // "Kitchen" qualifies, while "Room 2" does not.
                        if (!cMtext.Text.Any(char.IsDigit) && AnpPolylineMng.Contains(cAecObj.Polyline, cMtext.Location))
                        {
                            cAecObj.IsRoom = true;
                            // One matching text is enough, so the remaining texts are skipped.
                            break;
                        }
                    }
                }
        }
        /// <summary>
        /// Unions the current implied selection onto csLayer2D. With no selection, it falls back to
        /// all REGION entities on that layer.
        /// </summary>
        public static void JointWalls(string csLayer2D)
        {
            ObjectId[] aeId;
            AnpPromptMng.GetImpliedSelection(out aeId);
            if (aeId.Length == 0)
            {
                AnpLayerMng.GetEntIdArrayFromLayer(csLayer2D, "REGION", out aeId);
                if (aeId.Length == 0)
                {
                    // With nothing selected and no regions on the layer, the method returns
                    // without changing which layers are active.
                    return;
                }
                // On this path the union is given an empty layer name, unlike the selection path.
                AnpPromptMng.Union(aeId, "");
               }
            else
            {
                AnpPromptMng.Union(aeId, csLayer2D);
            }
            AnpLayerMng.ActivateOnly(csLayer2D);
        }
        /// <summary>
        /// Process is only meaningful after Classify has filled the list. It mutates the flags on
        /// every outline before it emits any geometry.
        /// </summary>
        internal static void Process(CAnHatch2PolyContext cCtx, List<CAnMtAec> cAecObjs, List<MText> cAecText)
        {
            // A zero extrusion length stops everything, and the flags are left unchanged.
            if (cCtx.ExtrudeLen == 0)
            {
                return;
            }
            // This must run before PurgeInnerObject, so that the largest outline is already
            // IsInner and is ignored as a container in CheckInside.
            PurgeBiggerObject(cCtx, cAecObjs);
            PurgeInnerObject(cAecObjs, cAecText);
            foreach (CAnMtAec cAecObj in cAecObjs)
            {
                // A room always becomes a LayerROOM region, whatever its IsInner flag or vertex
                // count.
                if (cAecObj.IsRoom == true)
                {
                    Region region;
                    AnpPromptMng.AddRegion(cAecObj.Polyline, cCtx.LayerROOM, out region);
                }
                else
                {
                    // Outlines that are not rooms and do not have exactly five vertices produce
                    // nothing.
                    if (cAecObj.VertexCount == 5)
                    {
                        Polyline polyline = cAecObj.Polyline;
                        double 
                            dFormFactor = AnpPolylineMng.GetFormFactor(polyline);
                        // An outline is extruded when IsWall accepts it or its form factor is
                        // below the threshold, but only if it is not inner. An inner outline that
                        // meets these tests falls through to the LayerOPN region.
                        if (AnpPolylineMng.IsWall(polyline) == true
                            || dFormFactor < cCtx.FormFactor)
                        {
                            if (cAecObj.IsInner == false)
                            {
                                AnpPromptMng.ExtrudePolylineToSolidEx(polyline,
                                    cCtx.Layer2D,
                                    cCtx.Layer3D,
                                    cCtx.ExtrudeLen);
                                continue;
                            }
                        }
                        if (cAecObj.IsInner == true)
                        {
                            Region region;
                            AnpPromptMng.AddRegion(polyline, cCtx.LayerOPN, out region);
                        }
                        else
                        {
                            Region region;
                            AnpPromptMng.AddRegion(polyline, cCtx.LayerINT, out region);
                        }
                    }
                }
            }
        }
    }
}
