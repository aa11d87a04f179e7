/*
 * Measures a selected facade outline and writes the results as measure rows of the technique. The
 * outline's bounding-box width and height fill the first rows. Every polyline in the drawing whose
 * centre lies inside the outline is then taken as an opening. PolyCount groups openings of
 * matching size, and each group becomes one deduction row. ProcessTechnique is the entry point,
 * and Technique must be set before it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Newtonsoft.Json;

namespace ZenriTra.Class
{
    public class AnAbacosTechCell
    {
        public string Descr { get; set; }
        public string Entita { get; set; }
        [JsonIgnore]
        public AnTakeOffData.TechniqueItem Technique { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        [JsonIgnore]
        public AnTakeOffData.WbsManager WbsMngr { get; set; }
        public string TechniqueTemplate { get; set; }

        void ProcessFacade(Entity PolyItem)
        {
            Extents3d polyExt = PolyItem.GeometricExtents;
            Width = polyExt.MaxPoint.X - polyExt.MinPoint.X;
            Height = polyExt.MaxPoint.Y - polyExt.MinPoint.Y;

            // The first added row carries only the description; the second holds width and height
            // with two decimals in the current culture.
            AnTakeOffData.MisItem cMis = Technique.Mov.AddMeasure();
            cMis.Descr = Descr;
            cMis = Technique.Mov.AddMeasure();
            cMis.LA = Width.ToString("N2");
            cMis.AL = Height.ToString("N2");
            
            // Calcolo presenza aperture sulla facciata
            ObjectId[] cLWIds;
            AnpPromptMng.GetEntitiesIdByType("LWPOLYLINE", "", out cLWIds);
            ObjectId[] cPLIds;
            AnpPromptMng.GetEntitiesIdByType("POLYLINE", "", out cPLIds);
            // Union merges both polyline kinds and drops any repeated id.
            ObjectId[] IdPolys = Enumerable.Union(cLWIds, cPLIds).ToArray();
            List<Entity> Holes = new List<Entity>();

            foreach (ObjectId ePolyId in IdPolys)
            {
                DBObject dbObj;
                AnpPromptMng.GetEntityById(ePolyId, out dbObj);
                // A polyline counts as an opening when its centre lies inside the facade outline;
                // the facade outline itself has its centre inside too, so it is skipped by id.
                if ((dbObj as Polyline != null || dbObj as Polyline2d != null) && dbObj.ObjectId != PolyItem.ObjectId)
                {
                    Point3d polCenter = AnpPolylineMng.GetCenterFromEnt(dbObj as Entity);
                    if (AnpPolylineMng.Contains(PolyItem, polCenter))
                    {
                        Holes.Add((dbObj as Entity));
                    }
                }
            }
            if (Holes.Count == 0)
            {
                return;
            }
            cMis = Technique.Mov.AddMeasure();
            cMis.Descr = "A detrarre";
            // Each pass takes the first remaining opening and lets PolyCount strip its size-mates
            // from Holes, so the loop ends once every opening belongs to a group.
            while (Holes.Count != 0)
            {
                Entity current = Holes[0];
                Holes.RemoveAt(0);

                double tolerance = 0.03;
                // Example: with three openings of 1.20 x 2.10 and one of 0.80 x 1.40, the first
                // pass finds two matches, so count is 3 and the row "Aperture" gets PU "-3"; the
                // second pass finds none, so count is 1 and the row "Apertura" gets no PU.
                int count = PolyCount(current, Holes, tolerance) + 1;
                cMis = Technique.Mov.AddMeasure();
                if (count == 1)
                {
                    cMis.Descr = "Apertura";
                }
                else
                {
                    cMis.Descr = "Aperture";
                }
                count = -count;

                // The row's size comes from the group's first opening; its mates may differ from
                // it by up to the 0.03 tolerance.
                polyExt = current.GeometricExtents;
                double w = polyExt.MaxPoint.X - polyExt.MinPoint.X;
                double h = polyExt.MaxPoint.Y - polyExt.MinPoint.Y;
                cMis.LA = w.ToString("N2");
                cMis.AL = h.ToString("N2");
                if (Math.Abs(count) != 1)
                {
                    cMis.PU = count.ToString("N0");
                }
            }
        }

        /// <summary>
        /// Counts and removes from cFrames each entity whose width and height both lie within dTol
        /// of cCurEnt's. Matches are compared with cCurEnt only, not with each other. The caller
        /// removes cCurEnt beforehand, so the result excludes it.
        /// </summary>
        private int PolyCount(Entity cCurEnt, List<Entity> cFrames, double dTol)
        {
            List<Entity> SimilarFrames = new List<Entity>();

            Extents3d polyExt = cCurEnt.GeometricExtents;

            foreach (var ePolyItem in cFrames)
            {
                Extents3d polyExt2 = ePolyItem.GeometricExtents;
                if (Math.Abs((polyExt.MaxPoint.X - polyExt.MinPoint.X) - (polyExt2.MaxPoint.X - polyExt2.MinPoint.X)) <= dTol)
                {
                    if (Math.Abs((polyExt.MaxPoint.Y - polyExt.MinPoint.Y) - (polyExt2.MaxPoint.Y - polyExt2.MinPoint.Y)) <= dTol)
                    {
                        SimilarFrames.Add(ePolyItem);
                    }
                }
            }
            int iRes = SimilarFrames.Count;
            // Removal waits until after the scan because changing cFrames inside its own foreach
            // would throw.
            foreach (var ePolyItem in SimilarFrames)
            {
                cFrames.Remove(ePolyItem);
            }
            SimilarFrames.Clear();
            return iRes;
        }

        public void ProcessTechnique(Entity cSelEnt)
        {
            // Any technique type other than the facade one matches no case and leaves the cell
            // unchanged.
            switch (Technique)
            {
                case AnTakeOffData.TechniqueFacadeFE t:
                    {
                        ProcessFacade(cSelEnt);
                        break;
                    }
            }
        }
    }
}
