/*
 * Reads panel frames drawn as polylines tagged with extended data and turns them into labels,
 * regions, connector blocks, a text report and an XML file. AbacFrameMng.Add wraps each polyline
 * in an AbacFrame and at once calls Process, which parses the tagged address into a frame type and
 * coordinates and measures the polyline's bounding box. Order, Render and Report each first call
 * ProcessGuid on the type "1" frames. ProcessGuid merges into each one the type "2" and "3" frames
 * that share its GUID and vertical axis, and works out where its width is cut. Order then labels
 * frames by X and places blocks at the polyline vertices, and Report writes the summary files.
 */
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace ZenriTra.Class
{
    /// <summary>
    /// Holds one tagged panel polyline, the values parsed from its extended data and the geometry
    /// taken from its extents; the point lists and Nodes are filled by AbacFrameMng.
    /// </summary>
    public class AbacFrame
    {
        public string Address;
        public string Guid;
        public double X;
        public double Y;
        private double dW;
        private double dH;
        public string Frame;
        public Autodesk.AutoCAD.DatabaseServices.Polyline PolyItem { get; set; }
        public Autodesk.AutoCAD.DatabaseServices.Extents3d Extent { get; set; }
        public Point3d Position;
        /// <summary>
        /// Cut points on the bottom and top edges, added in matching pairs by ProcessGuid, so index
        /// i in both lists marks the same vertical cut.
        /// </summary>
        public List<Point3d> MidLow = new List<Point3d>();
        public List<Point3d> MidHig = new List<Point3d>();        
        /// <summary>
        /// The four corners of the merged extent, counter-clockwise from the lower-left; IsInternal
        /// compares node heights against them.
        /// </summary>
        public List<Point3d> Externals = new List<Point3d>();
        /// <summary>
        /// One entry of the form "type|height" per merged type "2" or "3" frame, for example
        /// "2|0.45".
        /// </summary>
        public List<string>Nodes = new List<string>();

        /// <summary>
        /// The stored width keeps full precision, but reads are rounded to two decimals, so 1.236
        /// reads as 1.24; Report groups frames on this rounded value.
        /// </summary>
        public double Width
        {
            get
            {
                double fD = Math.Round(dW * 100)/100;
                return fD;
            }
            set
            {
                dW = value;
            }
        }
        /// <summary>
        /// Height is truncated rather than rounded, both when stored and when read, so 0.459
        /// becomes 0.45; this differs from Width, which rounds.
        /// </summary>
        public double Height
        {
            get
            {
                double fD = Math.Truncate(dH * 100) / 100;
                return fD;
            }
            set
            {
                dH = value;
                dH = Math.Truncate(dH * 100) / 100;
            }
        }

        /// <summary>
        /// Needs PolyItem to be set. If either extended-data entry is missing, it returns before
        /// anything else is assigned, which leaves Frame null and Position at the origin, so the
        /// manager's frame-type filters exclude the frame. The address is split on '.' and must
        /// have at least five parts: the type, then X and Y each as whole and fractional digits, so
        /// "1.12.5.3.75" gives Frame "1", X 12.5 and Y 3.75.
        /// </summary>
        public void Process()
        {
            if(!Program.AnpDocument.Database.GetXData(PolyItem.ObjectId,AnpCommon.AppXDataName,"ANP_ABAC_FRAME", out Address))
            {
                return;
            }
            if (!Program.AnpDocument.Database.GetXData(PolyItem.ObjectId, AnpCommon.AppXDataName, "ANP_ABAC_FRAME_GUID", out Guid))
            {
                return;
            }

            String[] vAddresses = Address.Split('.');
            Frame = vAddresses[0];
            // The number is rebuilt with a '.' separator and parsed with the invariant culture, so
            // the result does not depend on the locale's decimal separator.
            X =Convert.ToDouble(vAddresses[1] + "." + vAddresses[2], System.Globalization.CultureInfo.InvariantCulture);
            Y= Convert.ToDouble(vAddresses[3] + "." + vAddresses[4], System.Globalization.CultureInfo.InvariantCulture);

            Extent = PolyItem.GeometricExtents;
            // Position is the centre of the bounding box; ProcessGuid matches stacked frames by
            // this X within 0.01.
            double dX = (((Extent.MaxPoint.X - Extent.MinPoint.X) / 2) + Extent.MinPoint.X);
            double dY = (((Extent.MaxPoint.Y - Extent.MinPoint.Y) / 2) + Extent.MinPoint.Y);
            Position=new Point3d(dX,dY,0);

            Width = (Extent.MaxPoint.X - Extent.MinPoint.X);
            Height = (Extent.MaxPoint.Y - Extent.MinPoint.Y);            
        }

        /// <summary>
        /// Returns the polyline's vertices; Order pools these from every frame to find connection
        /// points.
        /// </summary>
        public List<Point3d> GetNodes()
        {
            return AnpPolylineMng.GetPoints3DFromPolyline(PolyItem);
        }

        public void PushNode(string y)
        {
            this.Nodes.Add(y);
        }

        /// <summary>
        /// Only a pair is reordered, so that the entry whose type starts with '2' comes first.
        /// Report depends on this order, because a type "3" height is added on top of the base set
        /// by the type "2" entry. Lists of any other length are left as they are.
        /// </summary>
        internal void SortNodes()
        {
            if (Nodes.Count!=2)
            {
                return;
            }

            string sF1 = Nodes[0];
            string sF2 = Nodes[1];
            Nodes.Clear();
            if(sF1[0]=='2')
            {
                Nodes.Add(sF1);
                Nodes.Add(sF2);
                return;
            }

            Nodes.Add(sF2);
            Nodes.Add(sF1);
        }
    }

    public class AbacFrameMng
    {
        public List<AbacFrame>Items = new List<AbacFrame>();

        /// <summary>
        /// The frame is added to Items before Process runs, so a polyline without the expected
        /// extended data still ends up in the list.
        /// </summary>
        public void Add(Autodesk.AutoCAD.DatabaseServices.Polyline cPolyItem)
        {
            AbacFrame vFrame = new AbacFrame();
            Items.Add(vFrame);
            vFrame.PolyItem =cPolyItem;
            vFrame.Process();
        }

        /// <summary>
        /// Merges into a type "1" frame every type "2" or "3" frame that has the same GUID and
        /// whose centre X lies within 0.01 of its own. Each merge grows the extent, width and
        /// height and records a node. The node stores the merged frame's own height, not the
        /// combined one.
        /// </summary>
        private void ProcessGuid(AbacFrame cF1,string csGuid)
        {
            cF1.Externals.Clear();
            foreach (AbacFrame vF2 in Items)
            {
                if(vF2.Frame=="2" || vF2.Frame=="3")
                {
                    if (vF2.Guid == csGuid)
                    {
                        if (Math.Abs(vF2.Position.X - cF1.Position.X) < 0.01)
                        {
                            Autodesk.AutoCAD.DatabaseServices.Extents3d cExt = cF1.Extent;
                            cExt.AddExtents(vF2.Extent);
                            cF1.Extent = cExt;
                            cF1.Width = (cExt.MaxPoint.X - cExt.MinPoint.X);
                            cF1.Height = (cExt.MaxPoint.Y - cExt.MinPoint.Y);
                            cF1.PushNode(vF2.Frame+"|"+ vF2.Height);

                        }
                    }
                }
            }
            // Externals are rebuilt from the merged extent, so the corners include any stacked
            // frames.
            cF1.Externals.Add(cF1.Extent.MinPoint);
            cF1.Externals.Add(new Point3d(cF1.Extent.MaxPoint.X, cF1.Extent.MinPoint.Y,0));
            cF1.Externals.Add(cF1.Extent.MaxPoint);
            cF1.Externals.Add(new Point3d(cF1.Extent.MinPoint.X, cF1.Extent.MaxPoint.Y, 0));
            // Cuts the merged width from the left edge in steps no longer than the sub-panel width
            // setting, and cuts again only while the rest is at least the sub-panel width plus the
            // minimum width. With width 3.0, sub-panel 1.2 and minimum 0.4 the cuts fall at 1.2
            // and 2.4, leaving 0.6. Because the do-while always runs once, a width below the
            // sub-panel width gives one point on the right edge.
            double dW = cF1.Extent.MaxPoint.X - cF1.Extent.MinPoint.X;
            double dWTmp = 0;
            double dW1 = (double)Settings.Default.g_dFramerSubPanelWidth;
            double dW2 = (double)Settings.Default.g_dFramerMinPanelWidth;
            do
            {
                double dCurrW = dW;
                if(dCurrW>dW1)
                {
                    dCurrW = dW1;
                }
                dWTmp += dCurrW;
                cF1.MidLow.Add(new Point3d(dWTmp + cF1.Extent.MinPoint.X, cF1.Extent.MinPoint.Y,0));
                cF1.MidHig.Add(new Point3d(dWTmp + cF1.Extent.MinPoint.X, cF1.Extent.MaxPoint.Y,0));
                dW -= dCurrW;
            } 
            while (dW>= dW1+dW2);
        }

        /// <summary>
        /// A point counts as internal when its Y matches, within 0.001, none of the corner heights
        /// of any type "1" frame. Only Y is compared, so a point level with any frame's top or
        /// bottom edge anywhere in the drawing counts as external.
        /// </summary>
        private bool IsInternal(Point3d cP3)
        {
            foreach (AbacFrame vF2 in Items)
            {
                if(vF2.Frame!="1")
                {
                    continue;
                }

                foreach (Point3d vP3 in vF2.Externals)
                {
                    if(Math.Abs(vP3.Y- cP3.Y) < 0.001)
                    {
                        return false;
                    }
                }                    
            }
            return true;
        }



        /// <summary>
        /// Labels are csPrefix plus a counter of at least two digits, given in ascending order of
        /// the X parsed from the address, so prefix "P" gives "P01", "P02" and so on, and the
        /// hundredth label gets "P100".
        /// </summary>
        public void Order(string csPrefix, string csLayerLbl)
        {
            List<Point3d> vAllNodes = new List<Point3d>();            
            List<AbacFrame>vL = new List<AbacFrame>();

            //raccolgo tutti i nodi
            foreach (AbacFrame vF1 in Items)
            {
                // Vertices are gathered from every frame whatever its type, while only type "1"
                // frames are merged, labelled and cut.
                if(vF1.Frame=="1")
                {
                    vL.Add(vF1);
                }
                List<Point3d>vNodes = vF1.GetNodes();
                vAllNodes.AddRange(vNodes);
            }
            foreach (AbacFrame vF1 in vL)
            {
                if(vF1.Frame!="1")
                {
                    continue;
                }

                string csGuid;
                if(!Program.AnpDocument.Database.GetXData(vF1.PolyItem.ObjectId, AnpCommon.AppXDataName, "ANP_ABAC_FRAME_GUID", out csGuid))
                {
                    continue;
                }

                ProcessGuid(vF1, csGuid);
            }

            //ordino per X
            List<AbacFrame> vR = vL.OrderBy(o => o.X).ToList();

            int iI = 1;
            foreach (AbacFrame vF1 in vR)
            {
                string csFrameName;
                // The address and GUID are copied onto the new text so that the label carries the
                // same tags as its frame, and the label text is written back to the polyline,
                // where Report reads it.
                Program.AnpDocument.Database.GetXData(vF1.PolyItem.ObjectId, AnpCommon.AppXDataName, "ANP_ABAC_FRAME", out csFrameName);

                string csFrameGuid;
                Program.AnpDocument.Database.GetXData(vF1.PolyItem.ObjectId, AnpCommon.AppXDataName, "ANP_ABAC_FRAME_GUID", out csFrameGuid);

                string csNewLbl = string.Format("{0:D2}", iI);
                Autodesk.AutoCAD.DatabaseServices.DBText vC = AnpPromptMng.DrawDbText(csPrefix + csNewLbl, vF1.Position, 0.05, 0, Autodesk.AutoCAD.DatabaseServices.TextHorizontalMode.TextCenter, csLayerLbl);

                Program.AnpDocument.Database.SetXData(vC.ObjectId, AnpCommon.AppXDataName, "ANP_ABAC_FRAME",csFrameName);
                Program.AnpDocument.Database.SetXData(vC.ObjectId, AnpCommon.AppXDataName, "ANP_ABAC_FRAME_GUID", csFrameGuid);
                Program.AnpDocument.Database.SetXData(vF1.PolyItem.ObjectId, AnpCommon.AppXDataName, "ANP_ABAC_FRAME_LBL", csPrefix + csNewLbl);


                iI++;
            }
            // Merges vertices shared by adjacent frames: a vertex is kept only if no kept vertex
            // lies within 0.001 of it, so the first one found is kept.
            List<Point3d> vNodesX = new List<Point3d>();

            //Calcolo i nodi
            foreach(Point3d vP3 in vAllNodes)
            {
                bool bFound = false;
                foreach(Point3d vP2 in vNodesX)
                {
                    if(vP2.DistanceTo(vP3)<0.001)
                    {
                        bFound = true;
                        break;
                    }
                }
                if(!bFound)
                {
                    vNodesX.Add(vP3);
                }
            }

            // Pairs the head vertex with the first later one at the same height (within 0.001) and
            // less than this distance away in X. A pair becomes one doubler point at its midpoint,
            // so X 4.000 and 4.004 give 4.002, and a vertex with no match becomes a single. Each
            // pass removes the head, so the loop ends when the list is empty.
            double dTollerance = 0.006;

            List<Point3d> vDoublerList = new List<Point3d>();
            List<Point3d> vSingleList = new List<Point3d>();

            while (true)
            {
                if(vNodesX.Count()==0)
                {
                    break;
                }
                Point3d vP = vNodesX[0];

                if (vNodesX.Count() == 1)
                {
                    vSingleList.Add(vP);
                    vNodesX.Remove(vP);
                    break;
                }

                bool bPair = false;
                
                for(int i=1;i<vNodesX.Count();i++)
                {
                    Point3d vP2 = vNodesX[i];
                    if(Math.Abs(vP2.Y-vP.Y)<0.001)
                    {
                        if (Math.Abs(vP2.X - vP.X) < dTollerance)
                        {
                            Point3d vP3 = new Point3d(((vP2.X - vP.X) / 2) + vP.X, vP.Y, 0);
                            vDoublerList.Add(vP3);
                            vNodesX.Remove(vP);
                            vNodesX.Remove(vP2);
                            bPair = true;
                            break;
                        }
                    }
                }
                if(!bPair)
                {
                    vSingleList.Add(vP);
                    vNodesX.Remove(vP);
                }
            }

            //Blocchi
            short iColorDefaultBlk = (short)(111);
            string csLayerDfltBlk = "ABAC_BLK";
            // Both layers are set up before the blocks and lines that use them are inserted.
            AnpLayerMng.CreateEmpty(csLayerDfltBlk, iColorDefaultBlk, false);


            //Riempitivi
            short iColorCR =  (short)(121);
            string csLayerCRBlk = "ABAC_BLK_CR";
            AnpLayerMng.CreateEmpty(csLayerCRBlk, iColorCR, false);

            foreach (AbacFrame vF1 in vR)
            {
                if (vF1.Frame != "1")
                {
                    continue;
                }

                // Frames whose rounded width is 1.1 or less get no cut blocks or lines. Wider ones
                // get a block at each end of every cut and a line joining them, which works
                // because MidLow and MidHig are filled in pairs.
                if (vF1.Width <= 1.1)
                {
                    continue;
                }

                for (int i = 0; i < vF1.MidLow.Count() ; i++)
                {
                    Autodesk.AutoCAD.DatabaseServices.ObjectId o1;


                    AnpBlockMng.InsertBlk(vF1.MidLow[i], "FR-SNG", @"c:\melbelix group\framer\bs.dwg",csLayerDfltBlk, 0, 1, false, out o1, out List<Autodesk.AutoCAD.DatabaseServices.ObjectId> l);
                    AnpBlockMng.InsertBlk(vF1.MidHig[i], "FR-SNG", @"c:\melbelix group\framer\bs.dwg", csLayerDfltBlk, 0, 1, false, out o1, out List<Autodesk.AutoCAD.DatabaseServices.ObjectId> l2);
                    AnpPromptMng.DrawLine(vF1.MidLow[i], vF1.MidHig[i], csLayerCRBlk);
                }
            }

            // Rotations are in radians.
            double dHR90Deg = (Math.PI/2);
            double dHR0Deg = 0;

            //Blocchi singoli
            foreach (Point3d cP3 in vSingleList)
            {
                double dHorizTwist=dHR0Deg;

                // Single vertices: internal ones get the FR-SNG-2 block turned 90 degrees, and the
                // rest get FR-SNG with no rotation.
                if(IsInternal(cP3))
                {
                    dHorizTwist = dHR90Deg;
                    Autodesk.AutoCAD.DatabaseServices.ObjectId o1;
                    AnpBlockMng.InsertBlk(cP3, "FR-SNG-2", @"c:\melbelix group\framer\bs-2.dwg", csLayerDfltBlk, dHorizTwist, 1, false, out o1, out List<Autodesk.AutoCAD.DatabaseServices.ObjectId> l);
                }
                else
                {
                    Autodesk.AutoCAD.DatabaseServices.ObjectId o1;
                    AnpBlockMng.InsertBlk(cP3, "FR-SNG", @"c:\melbelix group\framer\bs.dwg", csLayerDfltBlk, dHorizTwist, 1, false, out o1, out List<Autodesk.AutoCAD.DatabaseServices.ObjectId> l);
                }
            }
            //Blocchi doppi
            foreach (Point3d cP3 in vDoublerList)
            {
                // Doubler points: internal ones get FR-SNG-2 turned 90 degrees, and external ones
                // get FR-DBL with no rotation.
                double dHorizTwist = dHR90Deg;
                if (IsInternal(cP3))
                {
                    Autodesk.AutoCAD.DatabaseServices.ObjectId o1;
                    AnpBlockMng.InsertBlk(cP3, "FR-SNG-2", @"c:\melbelix group\framer\bs-2.dwg", csLayerDfltBlk, dHorizTwist, 1, false, out o1, out List<Autodesk.AutoCAD.DatabaseServices.ObjectId> l);

                }
                else
                {
                    Autodesk.AutoCAD.DatabaseServices.ObjectId o1;
                    AnpBlockMng.InsertBlk(cP3, "FR-DBL", @"c:\melbelix group\framer\bd.dwg", csLayerDfltBlk, 0, 1, false, out o1, out List<Autodesk.AutoCAD.DatabaseServices.ObjectId> l);
                }
            }
        }

        /// <summary>
        /// Merges stacked frames as Order does, then draws one region per merged type "1" frame
        /// extent on the given layer, in order of X.
        /// </summary>
        public void Render(string csLayerLbl)
        {
            List<AbacFrame> vL = new List<AbacFrame>();
            foreach(AbacFrame vF1 in Items)
            {
                if(vF1.Frame=="1")
                {
                    vL.Add(vF1);
                }
            }

            List<AbacFrame> vR = new List<AbacFrame>();

            // Imposto la larghezza dei pannelli
            foreach(AbacFrame vF1 in vL)
            {
                if (vF1.Frame != "1")
                {
                    continue;
                }

                string csGuid;
                if (!Program.AnpDocument.Database.GetXData(vF1.PolyItem.ObjectId, AnpCommon.AppXDataName, "ANP_ABAC_FRAME_GUID", out csGuid))
                {
                    continue;
                }

                ProcessGuid(vF1, csGuid);
            }

            System.Func<AbacFrame, Double> weightSelectorX = (AbacFrame o) => { return o.X; };
            vR = vL.OrderBy(weightSelectorX).ToList();



            foreach (AbacFrame vF1 in vR)
            {
                AnpPromptMng.DrawRegion(vF1.Extent,csLayerLbl);
            }
        }

        /// <summary>
        /// Writes a semicolon-separated text summary to csFileName and an XML file with the same
        /// name and an .xml extension, and copies the summary rows into AbacusFramer for display.
        /// Frame labels are the ones Order stored on each polyline.
        /// </summary>
        public void Report(string csFileName,Autodesk.AutoCAD.DatabaseServices.Polyline cPoly, out AbacusFramer AbacusFramer)
        {
            AbacusFramer=new AbacusFramer();
            try
            {
                List<AbacFrame> vL = new List<AbacFrame>();
                foreach (AbacFrame vF1 in Items)
                {
                    if (vF1.Frame == "1")
                    {
                        vL.Add(vF1);
                    }
                }

                // Imposto la larghezza dei pannelli
                foreach (AbacFrame vF1 in vL)
                {
                    if (vF1.Frame != "1")
                    {
                        continue;
                    }

                    string csGuid;
                    if (!Program.AnpDocument.Database.GetXData(vF1.PolyItem.ObjectId, AnpCommon.AppXDataName, "ANP_ABAC_FRAME_GUID", out csGuid))
                    {
                        continue;
                    }

                    ProcessGuid(vF1, csGuid);
                }

                double dArea= 0;
                int iCountA = 0;
                AbacusFramerCell cF;
                System.IO.StreamWriter sR = new System.IO.StreamWriter(csFileName);
                // Frames are grouped by rounded width, narrowest first, and listed by height
                // within each group; GroupBy keeps the order in which groups first appear. Each
                // group gives a header row with its count and width, for example "N=2;L = 1.20"
                // for two frames 1.20 wide, and then one row per frame.
                foreach (var item in vL.OrderBy(y => y.Width).ThenBy(y=>y.Height).GroupBy(x=>x.Width))
                {                    
                    List<AbacFrame>vN=item.ToList();
                    if(vN.Count==0)
                    {
                        continue;
                    }                                        
                    
                    cF = new AbacusFramerCell();
                    cF.Col1 = string.Format("N ={0}", vN.Count);
                    cF.Col2 = string.Format("L ={0:N2}", vN[0].Width);
                    AbacusFramer.Items.Add(cF);

                    sR.WriteLine("N={0};L = {1:N2}",vN.Count,vN[0].Width);
                    
                    foreach(AbacFrame zf in vN)
                    {
                        string csFrameName;
                        Program.AnpDocument.Database.GetXData(zf.PolyItem.ObjectId, AnpCommon.AppXDataName, "ANP_ABAC_FRAME_LBL", out csFrameName);
                        sR.WriteLine(";;{0};L = {1:N2};H = {2:N2}", csFrameName, zf.Width, zf.Height);

                        cF = new AbacusFramerCell();
                        cF.Col3 = string.Format("{0}", csFrameName);
                        cF.Col4 = string.Format("L = {0:N2}", zf.Width);
                        cF.Col5 = string.Format("A = {0:N2}", zf.Height);
                        AbacusFramer.Items.Add(cF);

                        // The area total uses each frame's rounded width and truncated height.
                        dArea+= zf.Width*zf.Height;
                        iCountA++;
                    }
                }
                sR.WriteLine("Pannelli={0}", iCountA);
                sR.WriteLine("Area={0:N2}", dArea);
                
                // Block counts are taken within cPoly; the DblST count adds up FR-DBL, FR-DBL-L
                // and FR-DBL-R.
                int iCountAll = AnpBlockMng.ListBlocks("FR-SNG", cPoly);
                int iCountAll2 = AnpBlockMng.ListBlocks("FR-SNG-2", cPoly);
                int iCountAllL = AnpBlockMng.ListBlocks("FR-DBL", cPoly);
                int iCountAllL2 = AnpBlockMng.ListBlocks("FR-DBL-2", cPoly);
                iCountAllL+= AnpBlockMng.ListBlocks("FR-DBL-L", cPoly);
                iCountAllL += AnpBlockMng.ListBlocks("FR-DBL-R", cPoly);

                sR.WriteLine("Piastre SingST={0}", iCountAll);
                sR.WriteLine("Piastre SingTP={0}", iCountAll2);
                sR.WriteLine("Piastre DblST={0}", iCountAllL);
                sR.WriteLine("Piastre DblTP={0}", iCountAllL2);

                // The last row holds the panel count and the total area.
                cF = new AbacusFramerCell();
                cF.Col4 = string.Format("P={0}", iCountA);
                cF.Col5 = string.Format("A={0:N2}", dArea);
                AbacusFramer.Items.Add(cF);

                sR.Close();


                //Project
                string csFileNameXml = System.IO.Path.GetFileNameWithoutExtension(csFileName);
                // The XML path keeps the text file's folder and base name, so out\report.txt gives
                // out\report.xml.
                csFileNameXml =System.IO.Path.Combine( System.IO.Path.GetDirectoryName(csFileName),csFileNameXml)+".xml";

                System.Xml.XmlDocument vDoc = new System.Xml.XmlDocument();
                System.Xml.XmlDeclaration vDec = vDoc.CreateXmlDeclaration("1.0", "ISO-8859-1", null);
                System.Xml.XmlElement vElm = vDoc.CreateElement("ArcDocument");
                vDoc.InsertBefore(vDec, vDoc.DocumentElement);
                vDoc.AppendChild(vElm);

                foreach (AbacFrame zf in vL)
                {
                   System.Xml.XmlElement vE2 = vDoc.CreateElement("Frame");
                    vElm.AppendChild(vE2);
                    {
                        System.Xml.XmlElement e3 = vDoc.CreateElement("Min");
                        e3.SetAttribute("X", zf.Extent.MinPoint.X.ToString());
                        e3.SetAttribute("Y", zf.Extent.MinPoint.Y.ToString());
                        vE2.AppendChild(e3);
                    }
                    {
                        System.Xml.XmlElement e3 = vDoc.CreateElement("Max");
                        e3.SetAttribute("X", zf.Extent.MaxPoint.X.ToString());
                        e3.SetAttribute("Y", zf.Extent.MaxPoint.Y.ToString());
                        vE2.AppendChild(e3);
                    }
                    // A type "2" node sets the base to the frame bottom plus its height, and a
                    // type "3" node is placed its height above that base. With bottom 10, "2|0.5"
                    // gives HY 10.5 and then "3|0.3" gives 10.8; a type "3" node with no type "2"
                    // before it is measured from 0.
                    if (zf.Nodes.Count>0)
                    {                        
                        System.Xml.XmlElement e3 = vDoc.CreateElement("FrameArcs");
                        vE2.AppendChild(e3);

                        zf.SortNodes();
                        double dCurrYBase=0;
                        foreach (string csNodeFrame in zf.Nodes)
                        {
                            string[] vRow = csNodeFrame.Split('|');
                            if (vRow[0] == "2")
                            {
                                System.Xml.XmlElement e4 = vDoc.CreateElement("Arc");
                                 dCurrYBase = zf.Extent.MinPoint.Y + Convert.ToDouble( vRow[1]);
                                e4.SetAttribute("HY", (dCurrYBase).ToString());                                
                            e3.AppendChild(e4);
                            }
                            if (vRow[0] == "3")
                            {
                                System.Xml.XmlElement e4 = vDoc.CreateElement("Arc");
                                e4.SetAttribute("HY", (dCurrYBase +Convert.ToDouble( vRow[1])).ToString());
                                e3.AppendChild(e4);
                            }
                        }
                    }
                }                
                vDoc.Save(csFileNameXml);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                // Only AutoCAD runtime exceptions are caught and shown in a message box; other
                // exceptions reach the caller.
                ShowError();
                void ShowError() => System.Windows.MessageBox.Show(ex.Message);

            }            
        }
    }

}
