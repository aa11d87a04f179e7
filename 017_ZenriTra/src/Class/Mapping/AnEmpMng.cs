/*
 * Reads a pipe-separated text file into named points and named polygons, then draws each kept
 * polygon as a polyline on one layer, with its name as a label. Parse fills two lists and two
 * header strings that Draw reads later, so Parse must run first. The first character of a record
 * sets its kind: '0' is the header, '8' is a point, and '7' is a polygon whose vertex names may
 * continue on the following lines. Polygons refer to points only by name, and Draw resolves those
 * names, not Parse.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.IO;

namespace ZenriTra.Class.Mapping
{
    public class AnEmpMng
    {
        /// <summary>
        /// Holds every point Parse reads, in file order. The list is never cleared, so a second
        /// Parse call appends to the earlier results.
        /// </summary>
        private List<AnFidPoint> Points = new List<AnFidPoint>();
        /// <summary>
        /// Holds only polygons marked with "NC" whose name has no "+".
        /// </summary>
        private List<AnEmpPolig> Poligs = new List<AnEmpPolig>();
        /// <summary>
        /// CodCom and Foglio come from fields 3 and 4 of a '0' record and are used only in Draw's
        /// layer name. Without a header record they stay null and become empty parts of that name.
        /// </summary>
        private string CodCom;
        private string Foglio;
        /// <summary>
        /// Any exception, such as a line with too few fields, writes its message and returns false.
        /// Whatever was added to the lists before the failure stays there.
        /// </summary>
        public bool Parse(string csFileName)
        {
            try
            {
                using (StreamReader sr = new StreamReader(csFileName))
                while (sr.Peek() >= 0)
                {
                    var str = sr.ReadLine();
                    if (!String.IsNullOrEmpty(str))
                    {
                        var items = str.Split('|');
                        switch (str[0])
                        {
                            case '0':
                                CodCom = items[3];
                                Foglio = items[4];
                                break;
                            case '8':
                                AnFidPoint cPoint = new AnFidPoint();
                                cPoint.Name = items[1];
                                cPoint.Est = AnpUtil.ConvertToDouble(items[2]);
                                cPoint.Nord = AnpUtil.ConvertToDouble(items[3]);
                                cPoint.Alt = 0.0;
                                // Altitude and comment are optional trailing fields. With only
                                // four fields, Alt stays 0.0 and Comm is left unset.
                                if (items.Length > 4)
                                {
                                    cPoint.Alt = AnpUtil.ConvertToDouble(items[4]);
                                }
                                if(items.Length > 5)
                                {
                                    cPoint.Comm = items[5];
                                }
                                Points.Add(cPoint);
                                break;
                            case '7':
                                bool bSurv = false;
                                // Field 1 is the vertex count. The first line holds at most ten
                                // names, starting at field 2.
                                int nItem = AnpUtil.ConvertToInt(items[1]);
                                var cPoly = new AnEmpPolig();
                                int nCountMem = 0;
                                //Prima riga
                                for (int n = 0; n < nItem; n++)
                                {
                                    string csT = items[n + 2];
                                    cPoly.Items.Add(csT);
                                    // Breaking at n == 9 skips the increment, so after a full
                                    // first line nCountMem is 9, one less than the ten names
                                    // added. The nItem - 1 limits below make up for that.
                                    if (n == 9)
                                    {
                                        break;
                                    }
                                    nCountMem++;
                                }
                                // The "NC" marker sits right after the last name on the first
                                // line, or at field 12 once the count exceeds ten.
                                int indexNC = nItem + 2;
                                if (nItem > 10)
                                {
                                    indexNC = 12;
                                }
                                if (items[indexNC] == "NC")
                                {
                                    bSurv = true;
                                    cPoly.Name = items[indexNC + 1];
                                }
                                {
                                    // With 25 names, the first line adds 10 (nCountMem 9) and
                                    // nNumRows is 24 / 10 = 2. The second line adds 10 (counter
                                    // 19), and the third stops after 5 when the counter reaches
                                    // 24, so Items ends with 25 names.
                                    int nNumRows = (nItem - 1) / 10;
                                    int n = 0;
                                    for (; n < nNumRows; n++)
                                    {
                                        // Continuation lines are consumed here, so the outer loop
                                        // never sees them. Their names also start at field 2.
                                        str = sr.ReadLine();
                                        items = str.Split('|');
                                        for (int i = 0; i < 10; i++)
                                        {
                                            string csT = items[i + 2];
                                            cPoly.Items.Add(csT);
                                            nCountMem++;
                                            if (nCountMem >= nItem - 1)
                                            {
                                                break;
                                            }
                                        }
                                        if (nCountMem >= nItem - 1)
                                        {
                                            break;
                                        }
                                    }
                                }
                                // Polygons without the marker are still read, so their
                                // continuation lines are skipped, but they are then dropped.
                                if (bSurv)
                                {
                                    if (!cPoly.Name.Contains("+"))
                                    {
                                        Poligs.Add(cPoly);
                                    }
                                }
                                break;
                        }
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Draws one polyline and one text label per kept polygon inside a single transaction. If
        /// anything throws, it writes the message and returns false.
        /// </summary>
        public bool Draw()
        {
            try
            {
                // The layer name combines the two header values read by Parse.
                var layer = $"CC_{CodCom}_0_{Foglio}_BORDER";
                ObjectId id;
                AnpLayerMng.Create(layer, out id);
                AnpPromptMng.TransacStart();
                foreach (var cPoly in Poligs)
                {
                    List<Point3d> cPts = new List<Point3d>();
                    foreach (var vtx in cPoly.Items)
                    {
                        // This is a linear search by exact name, so with duplicate names the first
                        // point read wins.
                        var cP = Points.Find(o => o.Name == vtx);
                        // Collection stops at the first unknown name, so the polyline and its
                        // label use only the vertices before it.
                        if (cP == null)
                        {
                            break;
                        }
                        Point3d cPt = new Point3d(cP.Est, cP.Nord, cP.Alt);
                        cPts.Add(cPt);
                    }
                    var cPoly2d = AnpPolylineMng.CreatePolyFromArrays(cPts, layer, true);
                    // The label is anchored at the barycentre of the collected vertices.
                    var cPineb = AnpPointsMng.GetBary(cPts);
                    AnpPromptMng.TransacAdd(AnpPromptMng.DrawDbText(cPoly.Name, cPineb, 0.3, 0.0, TextHorizontalMode.TextLeft, layer));
                    AnpPromptMng.TransacAdd(cPoly2d);
                }
                AnpPromptMng.TransacClose();
                return true;
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
                return false;
            }
        }
    }
    public class AnEmpPolig
    {
        public string Name { get; set; }
        public List<string> Items = new List<string>();
    }
    /// <summary>
    /// Parse fills only Name, Est, Nord, Alt and Comm.
    /// </summary>
    public class AnFidPoint
    {
        public string Name { get; set; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public double Est { get; set; }
        public double Nord { get; set; }
        public double EstAgg { get; set; }
        public double NordAgg { get; set; }
        public double Alt { get; set; }
        public double Err { get; set; }
        public string Comm { get; set; }
        public void CalcErr()
        {
            // This is the planar distance between the original and adjusted coordinates. For
            // example, Est 100, EstAgg 103, Nord 50 and NordAgg 54 give sqrt(9 + 16) = 5.
            Err = Math.Sqrt((Est - EstAgg) * (Est - EstAgg) + (Nord - NordAgg) * (Nord - NordAgg));
        }
    }
}
