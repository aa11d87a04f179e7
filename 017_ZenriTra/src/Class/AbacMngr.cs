/*
 * Turns a stream of picked points, each tagged with a short code, into window rectangles and
 * contours, and draws them when a closing code arrives. Process is called once per pick.
 * PrevState, CountState and the Point properties carry partial input between calls, and the last
 * window's size is reused by one-pick windows. "R" or "P" draws everything collected, repeats the
 * windows at each point given with "M", and then clears the collected state.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenriTra.Class
{
    public class AbacMngr
    {
        public int CountState { get; set; }
        public Point3d Point1 { get; set; }
        public Point3d Point2 { get; set; }
        public Point3d Point3 { get; set; }
        private List<AbacItem> Items = new List<AbacItem>();
        private List<Point3d> AbacMatrix = new List<Point3d>();
        private string PrevState;
        /// <summary>
        /// Size of the most recent window; StateReset does not clear these, so one-pick windows
        /// keep using it after a draw.
        /// </summary>
        private double CurW=0;
        private double CurH=0;
        /// <summary>
        /// The contour being built from "C" or "A" picks; it is null between contours.
        /// </summary>
        private AbacContourItem CurContour=null;

        private void StateReset()
        {
            CountState = 0;
            PrevState = string.Empty;
            CurContour = null;
            Items.Clear();
            AbacMatrix.Clear();
        }

        /// <summary>
        /// Draws every item shifted by the given offset, or only the items whose exact runtime type
        /// is cType; derived types do not match.
        /// </summary>
        private void DrawPipeline(double dOffX,double dOffY, Type cType)
        {
            foreach(AbacItem vItem in Items)
            {
                if(cType==null)
                {
                    vItem.Draw(dOffX,dOffY);
                }
                else
                {
                    if(vItem.GetType()==cType)
                    {
                        vItem.Draw(dOffX, dOffY);
                    }
                }
            }
        }

        /// <summary>
        /// The first "M" point is the anchor, and each later one redraws all windows once, shifted
        /// along the axis with the larger spread among the matrix points and not shifted on the
        /// other. With anchor (0,0) and points (5,0.1) and (10,0.2), the X spread of 10 beats the Y
        /// spread of 0.2, giving copies at X offsets 5 and 10; equal spreads use X. Fewer than two
        /// points draw nothing.
        /// </summary>
        private void DrawMatrix()
        {
            if(AbacMatrix.Count<=1)
            {
                return;
            }

            Point3d cAnchor = AbacMatrix[0];
            double dXMax = 0;
            double dYMax = 0;
                        
            for(int i=1;i<AbacMatrix.Count;i++)
            {
                Point3d cCurr = AbacMatrix[i];
                dXMax = Math.Max(Math.Abs(cCurr.X - cAnchor.X), dXMax);
                dYMax = Math.Max(Math.Abs(cCurr.Y - cAnchor.Y), dYMax);
            }

            for (int i = 1; i < AbacMatrix.Count; i++)
            {
                Point3d cCurr = AbacMatrix[i];
                double dOffX= cCurr.X - cAnchor.X;
                double dOffY = cCurr.Y - cAnchor.Y;

                if (dXMax<dYMax)
                {
                    DrawPipeline(0,dOffY,typeof(AbacWindowItem));
                }
                else
                {
                    DrawPipeline(dOffX, 0 , typeof(AbacWindowItem));
                }
            }
        }

        /// <summary>
        /// Branches on csData; a code not listed here has no effect.
        /// </summary>
        public void Process(Point3d cP, string csData)
        {
            // Items are drawn before the matrix copies, and the reset afterwards clears items,
            // matrix points and any open contour.
            if(csData=="R" || csData=="P")
            {
                DrawPipeline(0,0,null);
                DrawMatrix();


                StateReset();
                return;
            }


            if(csData=="M")
            {
                PrevState = csData;
                Point1 = cP;
                AbacMatrix.Add(Point1);
                return;
            }

            // One-pick window with its top-left corner at the pick, using the last window size;
            // the pick is ignored until some window has been sized.
            if (csData == "1" || csData == "S")
            {
                PrevState = csData;
                if(CurW==0 && CurH == 0)
                {
                    return;
                }
                Point1 = cP;
                AbacWindowItem vItem = new AbacWindowItem();
                Point3d cP3 = new Point3d(Point1.X, Point1.Y, 0);
                vItem.UpLeft = cP3;

                cP3 = new Point3d(Point1.X+CurW, Point1.Y, 0);
                vItem.Right = cP3;

                cP3 = new Point3d(Point1.X + CurW, Point1.Y-CurH, 0);
                vItem.Bottom = cP3;

                CurW=vItem.W;
                CurH=vItem.H;
                
                Items.Add(vItem);
                CountState = 0;
                return;
            }

            // As above, but the pick is the top-right corner.
            if (csData == "1R" || csData == "V")
            {
                PrevState = csData;
                if (CurW == 0 && CurH == 0)
                {
                    return;
                }
                Point1 = cP;
                AbacWindowItem vItem = new AbacWindowItem();
                Point3d cP3 = new Point3d(Point1.X - CurW, Point1.Y, 0);
                vItem.UpLeft = cP3;

                cP3 = new Point3d(Point1.X , Point1.Y, 0);
                vItem.Right = cP3;

                cP3 = new Point3d(Point1.X, Point1.Y - CurH, 0);
                vItem.Bottom = cP3;

                CurW = vItem.W;
                CurH = vItem.H;

                Items.Add(vItem);
                CountState = 0;
                return;
            }

            // Two picks in a row with the same code give opposite corners in any order, and min
            // and max put the top edge at the higher Y. Switching between X and Y starts a new
            // pair.
            if (csData=="X" || csData=="Y")
            {
                if(PrevState==csData)
                {
                    CountState++;
                }
                else
                {
                    CountState = 0;
                }
                PrevState = csData;
                switch(CountState)
                {
                    case 0:
                        Point1 = cP;
                        break;
                    case 1:
                        Point2 = cP;
                        AbacWindowItem vItem = new AbacWindowItem();
                        Point3d cP3 = new Point3d(Math.Min(Point1.X, Point2.X), Math.Max(Point1.Y, Point2.Y), 0);
                        vItem.UpLeft = cP3;
                        
                        cP3 = new Point3d(Math.Max(Point1.X, Point2.X), Math.Max(Point1.Y, Point2.Y), 0);
                        vItem.Right = cP3;
                        
                        cP3 = new Point3d(vItem.Right.X, Math.Min(Point1.Y, Point2.Y), 0);
                        vItem.Bottom = cP3;

                        CurW = vItem.W;
                        CurH = vItem.H;

                        Items.Add(vItem);
                        CountState = 0;
                        PrevState = string.Empty;
                        break;
                }

                return;
            }

            // Three "D" picks in a row: the first two span the top edge at the higher of their Ys,
            // and the third sets only the bottom Y. The count rises only when the previous code
            // was also "D", so a sequence starts with Point1 only if CountState is already zero.
            if(csData=="D")
            {
                if (PrevState == csData)
                {
                    CountState++;
                }
                PrevState = csData;

                switch (CountState)
                {
                    case 0:
                        Point1 = cP;
                        break;
                    case 1:
                        Point2 = cP;
                        break;
                    case 2:
                        Point3 = cP;
                        AbacWindowItem vItem = new AbacWindowItem();
                        Point3d cP3 = new Point3d(Math.Min(Point1.X, Point2.X), Math.Max(Point1.Y, Point2.Y), 0);
                        vItem.UpLeft = cP3;

                        cP3 = new Point3d(Math.Max(Point1.X, Point2.X), Math.Max(Point1.Y, Point2.Y), 0);
                        vItem.Right = cP3;

                        cP3 = new Point3d(vItem.Right.X, Point3.Y, 0);
                        vItem.Bottom = cP3;

                        CurW = vItem.W;
                        CurH = vItem.H;

                        Items.Add(vItem);
                        CountState = 0;
                        PrevState = string.Empty;
                        break;
                }
            }

            // Adds a vertex to the contour, starting a new contour if none is open.
            if(csData=="C" || csData=="A")
            {
                PrevState = csData;
                Point1 = cP;
                if(CurContour==null)
                {
                    CurContour = new AbacContourItem();
                }
                CurContour.Add(Point1);
                CountState = 0;
            }

            // Adds the last vertex, puts the contour into Items and closes it, so the next "C" or
            // "A" starts a new contour.
            if(csData=="CC" || csData=="AA")
            {
                PrevState = csData;
                Point1 = cP;
                if (CurContour == null)
                {
                    CurContour = new AbacContourItem();
                }
                CurContour.Add(Point1);
                Items.Add(CurContour);

                CountState = 0;
                CurContour = null;
            }
        }

    }

    class AbacObject
    {
        public AbacObject()
        {

        }
    }
}
