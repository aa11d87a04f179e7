/*
 * Builds extruded solids for buildings from 2D polylines in the active document.
 * CreateFromPolyline samples elevations under the polyline's points from the document's surfaces
 * and rests a closed 3D polyline at the lowest valid elevation. It then extrudes that polyline by
 * the requested height and records the parameters as VIRTUAL XData on the source polyline. The
 * other public methods feed it by object id, by every polyline on a source layer, or by the
 * buildings listed in each RensavikBuildsGroup. The layer-based paths create the target layer and
 * call Clear on it before building.
 */
using System.Collections.Generic;

using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AECC.Interop.UiLand;
using System.Windows.Forms;




namespace Virtual
{
    class RensavikBuildingMng
    {
       
        /// <summary>
        /// Returns false only when the document is destroyed or the polyline is invalid or erased.
        /// Otherwise it returns true, even when no points came back and nothing was built.
        /// </summary>
        public bool CreateFromPolyline(Polyline cPolyline, string csLayerName, decimal nHeight, string csColor)
        {
            if (Program.LandDocument.DocumentDestroyed)
            {
                return false;
            }
            if (!cPolyline.ObjectId.IsValid || cPolyline.IsErased)
            {
                return false;
            }

            double dNewHeight = (double) nHeight;
            //PARTE 1 : Punti
            List<Point3d> cPointList = RensavikPromptMng.GetPoints3DFromPolyline(cPolyline);
          
            //PARTE 2 : Quote da punti per interrogazione Surface
            double []cZArray;

            RensavikPromptMng.FindElevationsFromSurfaces(Program.LandDocument.Database.TargetSurface, 
                        Program.LandDocument.Database.OtherSurfaces, cPointList, out cZArray);
        
            //PARTE 3 : filtro minima quota
            double dMinZ = 90000;
            // Only elevations above RensavikCommon.MinElevation count, and 90000 is the "none
            // found" start value. With samples 12.5 and 10.2, both above the minimum, dMinZ ends
            // at 10.2.
            foreach (double dZ in cZArray)
            {
                if (dZ <= RensavikCommon.MinElevation)
                {
                    continue;
                }
                if (dZ< dMinZ)
                {
                    dMinZ = dZ;
                }
            }

            int nSelectedFrom3DS= 0;
            // With no usable elevation, the building sits at Z 0 and the flag stored in
            // PLBUILDINGSSURF stays 0; otherwise the flag is 1.
            if (dMinZ == 90000)
            {
                dMinZ = 0;
            }else
            {
                nSelectedFrom3DS = 1;
            }
            //PARTE 4 : costruzione polilinea 3d lenta ... 
            Document acDoc = Program.LandDocument.ActiveDocument;
            // The document lock is held while the entities are created and the XData is written.
            using (DocumentLock acLckDoc = acDoc.LockDocument())
            {
                ArrayList cArrayNuovo = new ArrayList();
                foreach (Point3d cPoint in cPointList)
                {
                    cArrayNuovo.Add(new double[] { cPoint.X, cPoint.Y, dMinZ});
                }
               
                if (cArrayNuovo.Count > 0)
                {
                    // Repeats the first vertex at the end so the 3D polyline closes before
                    // extrusion.
                    double[] cPointStart = (double[])cArrayNuovo[0];
                    cArrayNuovo.Add(cPointStart);

                    Autodesk.AutoCAD.Interop.Common.Acad3DPolyline c3dPoly 
                                = RensavikPromptMng.Create3DPolyLine(cArrayNuovo, csLayerName, false);
                    RensavikPromptMng.ExtrudePolylineToSolid(c3dPoly, csLayerName, (double) nHeight);

                    // PARTE 5 - attacco XData per la cancellazione:
                   
                    ObjectId cObjectID = cPolyline.ObjectId;
                    // The XData goes on the source 2D polyline, not on the solid. It marks the
                    // polyline as a building source and stores the height, color, layer, surface
                    // flag and the 3D polyline's id as strings.
                    Program.LandDocument.Database.SetXData(cObjectID, "VIRTUAL", "PLBUILDINGS", "PLBUILDINGS");
                    Program.LandDocument.Database.SetXData(cObjectID, "VIRTUAL", "PLBUILDINGSH", dNewHeight.ToString());
                    Program.LandDocument.Database.SetXData(cObjectID, "VIRTUAL", "PLBUILDINGSC", csColor);
                    Program.LandDocument.Database.SetXData(cObjectID, "VIRTUAL", "PLBUILDINGSL", csLayerName);
                    Program.LandDocument.Database.SetXData(cObjectID, "VIRTUAL", "PLBUILDINGSSURF", nSelectedFrom3DS.ToString());
                    Program.LandDocument.Database.SetXData(cObjectID, "VIRTUAL", "PLBUILDINGSPID", c3dPoly.ObjectID.ToString());

                 
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false when the id does not resolve to a Polyline.
        /// </summary>
        public bool CreateFromObjectId(ObjectId cId, string csLayerName, decimal nHeight, string csColor)
        {
            Polyline cSurfacePolyline;
            bool bPolyline = RensavikPromptMng.GetPolylineFromId(cId, out cSurfacePolyline);
            if (!bPolyline)
            {
                return false;
            }
            return CreateFromPolyline(cSurfacePolyline, csLayerName, nHeight, csColor);
        }
        
        /// <summary>
        /// For each group, LayerRef is the source layer of polylines and LayerName is the layer
        /// that receives the solids.
        /// </summary>
        public void ReCreateBuildings(List<RensavikBuildsGroup> cBuildingsLayersList)
        {
            foreach (RensavikBuildsGroup cBuildGroup in cBuildingsLayersList)
            {
                this.CreateBuildingsLayer(cBuildGroup.LayerRef, 
                    cBuildGroup.LayerName, cBuildGroup.Height, cBuildGroup.Color); 
            }
        }

        /// <summary>
        /// Rebuilds each group's listed buildings on its LayerName. A layer that cannot be created
        /// stops the whole loop, so the remaining groups are skipped. A failed Clear only warns,
        /// and building continues.
        /// </summary>
        public void ReCreateBuildingsGroups(List<RensavikBuildsGroup> cBuildingsList)
        {
            foreach (RensavikBuildsGroup cBuildingGroup in cBuildingsList)
            {
                string csBuildLayerName = cBuildingGroup.LayerName;

                RensavikLayerMngr cRensavikLayerMngr = new RensavikLayerMngr();
                ObjectId cObjectIdLayer = ObjectId.Null;

                if (!cRensavikLayerMngr.Create(csBuildLayerName, true, null, false, out cObjectIdLayer))
                {
                    MessageBox.Show(RensavikCustomResource.msgLayerNotCreate + " " + csBuildLayerName);
                    return;
                }

                if (!cRensavikLayerMngr.Clear(csBuildLayerName))
                {
                    MessageBox.Show(RensavikCustomResource.msgLayerEntNotRemove+ " " + csBuildLayerName);
                }

                foreach (RensavikBuild cBuild in cBuildingGroup.Buildings)
                {
                    CreateBuilding(cBuild, csBuildLayerName, cBuildingGroup.Height, cBuildingGroup.Color);
                }
    
            }

        }

        /// <summary>
        /// Ids that are not polylines are skipped without notice. The solid goes to the group's
        /// target layer csBuildLayerName.
        /// </summary>
        private void CreateBuilding(RensavikBuild cBuild, string csBuildLayerName, decimal nHeight, string csColor)
        {
            DBObject cDBObject;
            RensavikPromptMng.GetEntityById(cBuild.ObjectId, out cDBObject);
            Polyline cPolylineObject = cDBObject as Polyline;
            if (cPolylineObject != null)
            {
                CreateFromPolyline(cPolylineObject, csBuildLayerName, nHeight, csColor);
            }
        }

        /// <summary>
        /// Works like the overload above but takes the height and color from the group.
        /// </summary>
        private void CreateBuilding(RensavikBuildsGroup cBuild, string csBuildLayerName, RensavikSurface cSurface)
        {
            DBObject cDBObject;
            RensavikPromptMng.GetEntityById(cBuild.ObjectId, out cDBObject);
            Polyline cPolylineObject = cDBObject as Polyline;
            if (cPolylineObject != null)
            {
                CreateFromPolyline(cPolylineObject, csBuildLayerName, cBuild.Height, cBuild.Color);
            }
        }

        /// <summary>
        /// Creates and clears the target layer, then builds a solid for each POLYLINE or LWPOLYLINE
        /// on csLayerName. If the id lookup fails it returns without a message; an empty source
        /// layer shows a message.
        /// </summary>
        private void CreateBuildingsLayer(string csLayerName, string csBuildLayerName,
            decimal nHeight, string csColor)
        {
            RensavikLayerMngr cRensavikLayerMngr = new RensavikLayerMngr();
            ObjectId cObjectIdLayer = ObjectId.Null;

            if (!cRensavikLayerMngr.Create(csBuildLayerName, true, null, false, out cObjectIdLayer))
            {
                MessageBox.Show(RensavikCustomResource.msgLayerNotCreate + " " + csBuildLayerName);
                return;
            }

            if (!cRensavikLayerMngr.Clear(csBuildLayerName))
            {
                MessageBox.Show(RensavikCustomResource.msgLayerEntNotRemove+ " " + csBuildLayerName);
            }

            ObjectId[] cIdArray;
            RensavikLayerMngr cURLayerMngr = new RensavikLayerMngr();
            bool bOk = cURLayerMngr.GetEntIdArrayFromLayer(csLayerName, "POLYLINE,LWPOLYLINE", out cIdArray);
            if (bOk)
            {
                if (cIdArray.Length == 0)
                {
                    MessageBox.Show(RensavikCustomResource.msgNoPolilyneLayer);
                    return;
                }

                for (int i = 0; i < cIdArray.Length; i++ )
                {
                    ObjectId cId = cIdArray[i];
                    
                    //PARTE 5 - rimuovo XData per la cancellazione:
                    Program.LandDocument.Database.SetXData(cId, "VIRTUAL", "PLBUILDINGS", "");
                    // CreateFromPolyline writes the PLBUILDINGS marker and the other values again.
                    CreateFromObjectId(cId, csBuildLayerName, nHeight, csColor);
                }
            }
            return;
        }
    }
}
