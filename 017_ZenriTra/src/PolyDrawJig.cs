/*
 * Lets the user pick polyline vertices interactively. DoIt calls Editor.Drag with this jig
 * repeatedly, and each accepted point is appended to Coordinates and becomes the start of the next
 * rubber-band segment. Sampler picks the prompt from the count of points so far and stores the
 * cursor position in _point, which DoIt and WorldDraw then read. WorldDraw draws the picked
 * vertices plus the cursor as a polyline and labels the cursor with the current segment's slope as
 * a percentage.
 */
using System;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace ZenriTra
{
    public class PolyDrawJig : DrawJig
    {
        private Point3d _pointStart;
        private Point3d _point;

        public Point3dCollection Coordinates { get { return _points; } }
        private Point3dCollection _points = new Point3dCollection();
        public PolyDrawJig()
        {
        }

        /// <summary>
        /// Returns false only when the user cancels. Error, Enter and the End keyword all end the
        /// loop with true, leaving the points picked so far in Coordinates.
        /// </summary>
        public bool DoIt()
        {
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            PromptResult dres = null;
            do
            {
                // Each drag step is wrapped in its own undo mark pair on the ActiveX document.
                Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
                dres = ed.Drag(this);
                Program.AnpDocument.ActiveAcadDocument.EndUndoMark();

                // A point was entered.  Store it and update the jig
                // so the next time through the previous segment is
                // drawn.

                if (dres.Status == PromptStatus.OK)
                {
                    _points.Add(_point);
                    // _pointStart follows the last stored vertex, and WorldDraw measures the slope
                    // from it.
                    _pointStart = _point;

                }
                // The input was cancelled.  Stop the jig and abort
                // the command.

                else if (dres.Status == PromptStatus.Cancel)
                {
                    return (false);
                }
                else if(dres.Status == PromptStatus.Error )             
                {
                    return (true);
                }
                                      
                
            } while (dres.Status == PromptStatus.OK);



            return true;



        }
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions jigOpts = new JigPromptPointOptions();
            // Accept3dCoordinates lets the user type a Z value as well.
            jigOpts.UserInputControls = (UserInputControls.Accept3dCoordinates | UserInputControls.NoNegativeResponseAccepted);

            if (_points.Count == 0)
            {
                jigOpts.UserInputControls |= UserInputControls.NullResponseAccepted;
                jigOpts.Message = "\nStart point: ";
                jigOpts.UseBasePoint = false;
            }
            else if (_points.Count == 1)
            {
                // With one vertex, Enter is not enabled, so a second vertex must be picked before
                // End or Enter ends input.
                jigOpts.BasePoint = _points[_points.Count - 1];
                jigOpts.UseBasePoint = true;
                jigOpts.Message = "\nSpecify vertex: ";
            }
            else if (_points.Count > 1)
            {
                jigOpts.UserInputControls |= UserInputControls.NullResponseAccepted;
                jigOpts.BasePoint = _points[_points.Count - 1];
                jigOpts.UseBasePoint = true;

                jigOpts.SetMessageAndKeywords("\nSpecify vertex or [End]: ", "End");

            }
            else return SamplerStatus.Cancel;

            PromptPointResult dres = prompts.AcquirePoint(jigOpts);

            // The End keyword is passed back to Drag as a keyword reply.
            if(dres.Status == PromptStatus.Keyword && dres.StringResult == "End")
                return SamplerStatus.OK;

            // Check if the dragged point is same as the last one, return "no change" if so.
            if(_point == dres.Value) return SamplerStatus.NoChange;
 
            // Only an OK status updates _point. Anything else is passed to Drag as Cancel.
            if (dres.Status == PromptStatus.OK)
            {
                _point = dres.Value;
                return SamplerStatus.OK;

                
            }

            return SamplerStatus.Cancel;
            
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (_points.Count == 0) return true;

            // The copy keeps the temporary cursor point out of _points.
            Point3dCollection apts = new Point3dCollection();
            
            foreach (Point3d apt in _points)
            {
                apts.Add(apt);
            }

            apts.Add(_point);

            // Example: a start of (0,0) and a cursor at (10,1) give (0−1)/(0−10) = 0.1.
            double dX0 = _pointStart.X,
                    dX1 = _point.X,
                    dY0 = _pointStart.Y,
                    dY1 = _point.Y,
                    dCurrentSlope = (dY0 - dY1) / (dX0 - dX1);

            // 0.1 becomes 10, rounded to two decimals, and is shown as "10 %".
            dCurrentSlope = Math.Round(dCurrentSlope * 100.0, 2);

            IntPtr plColor = new IntPtr(-1);
            //Draw the rubber band
            draw.Geometry.Polyline(apts, Vector3d.ZAxis, plColor);

            TextStyle tPoint = new TextStyle();
            FontDescriptor ft = new FontDescriptor("", true, false, 0, 0);
            tPoint.Font = ft;
            // The label text is 2 drawing units high.
            tPoint.TextSize = 2;

            // The label is drawn at the cursor: the resource text, then the slope and " %".
            draw.Geometry.Text(_point, Vector3d.ZAxis, Vector3d.XAxis, Properties.AnpCustomResource.msgPendenza + ": " + dCurrentSlope.ToString() + " %", true, tPoint);
            
            return true;
        }

    }
}
