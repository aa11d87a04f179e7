using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using EvroTec.Core.BIM.Commands;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.Styles;
namespace MelteRex.Core.BIM.Export
{
    /// <summary>
    /// Estrae geometria pulita dal Solid3d, dalla Line sorgente e dalle aperture associate.
    /// </summary>
    public static class IfcWallExporter
    {
        /// <summary>
        /// Not referenced in the code shown; the opening depth below adds a literal 0.04 to the
        /// wall thickness instead.
        /// </summary>
        private const double OPENING_DEPTH_MARGIN=0.02;
        /// <summary>
        /// Full depth of the filling polygon across the wall, in drawing units before scaling: 0.06
        /// gives a 0.03 half-depth each side of the wall axis.
        /// </summary>
        private const double FRAME_DEPTH=0.06;

        /// <summary>
        /// Fattore di scala applicato alle coordinate AutoCAD per l'export IFC.
        /// Default 1000.0.
        /// </summary>
        public static double UnitScale { get; set; } = 1000.0;

        public sealed class OpeningData
        {
            /// <summary>4 corner XY in world coords, scalati con UnitScale.</summary>
            public List<(double x, double y)> Polygon{get;init;}
            /// <summary>Z minimum dell'opening, scalata.</summary>
            public double BaseZ{get;init;}
            /// <summary>Altezza dell'opening, scalata.</summary>
            public double Height{get;init;}
            /// <summary>Larghezza dell'opening, scalata.</summary>
            public double Width{get;init;}
            /// <summary>Nome/tag del foro (es. "Window Opening", "Door Opening").</summary>
            public string Name{get;init;}
            /// <summary>Classificazione: finestra o porta.</summary>
            public FillingKind Kind{get;init;}
            /// <summary>
            /// Poligono FILLING (XY) — piano centrale del foro, per
            /// IfcRelFillsElement.
            /// </summary>
            public List<(double x, double y)> FillingPolygon{get;init;}
        }

        /// <summary>
        /// Classe di filling IFC associato all'opening:
        /// finestre vs porte.
        /// </summary>
        public enum FillingKind{Window,Door}

        public sealed class WallExportData
        {
            /// <summary>Outline XY chiuso e orientato CCW, scalato con UnitScale.</summary>
            public List<(double x,double y)> Polygon{get;init;}
            /// <summary>Z di appoggio della parete, scalata.</summary>
            public double BaseZ{get;init;}
            /// <summary>Altezza parete, scalata.</summary>
            public double Height{get;init;}
            /// <summary>Aperture associate (window/door) – possono essere vuote.</summary>
            public List<OpeningData> Openings{get;init;}
        }

        /// <summary>
        /// Shoelace sum over the closed ring, wrapping the last point back to the first; a negative
        /// signed area means clockwise. Degenerate or collinear rings give zero and count as
        /// counter-clockwise.
        /// </summary>
        static bool IsClockwise(List<(double x,double y)> pts)
        {
            double area=0;
            int n=pts.Count;
            for(int i=0;i<n;i++)
            {
                var (x0,y0)=pts[i];
                var (x1,y1)=pts[(i+1)%n];
                area+=(x0*y1-x1*y0);
            }
            return area<0;
        }

        /// <summary>
        /// Returns null on any failure instead of throwing: no Solid3d, no source Line, no
        /// repository row, zero height or thickness, a zero-length line, or any exception raised
        /// inside.
        /// </summary>
        public static WallExportData TryExtract(
            Autodesk.AutoCAD.DatabaseServices.Transaction tr,
            Autodesk.AutoCAD.DatabaseServices.Database     db,
            Autodesk.AutoCAD.DatabaseServices.ObjectId     solidId)
        {
            try
            {
                var solid=tr.GetObject(solidId,Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)
                    as Autodesk.AutoCAD.DatabaseServices.Solid3d;
                if(solid==null)return null;

                // Risale dal Solid3d alla Line sorgente.
                Autodesk.AutoCAD.DatabaseServices.ObjectId wallId=
                    EvroTec.Core.BIM.Commands.Wall3DCommand.ResolveWallSourceFromSolid(tr,db,solid);
                if(wallId.IsNull)return null;
                var line=tr.GetObject(wallId,Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)
                    as Autodesk.AutoCAD.DatabaseServices.Line;
                if(line==null)return null;

                // Parametri business: altezza, stile (thickness), offset di giustapposizione.
                var row=EvroTec.Core.BIM.Data.WallRepository.Load(tr,wallId);
                if(row==null)return null;

                double wallHeight=row.Params.WallHeight;
                // A height under 1e-6 is treated as no wall, before the solid's own height can
                // replace it.
                if(wallHeight<1e-6)return null;

                var style=EvroTec.Core.Styles.StyleManager.Get(row.Style.StyleName);
                if(style==null||style.Thickness<1e-6)return null;

                // BaseZ dal Solid (min Z).
                var solidExtents=solid.GeometricExtents;
                // Base elevation comes from the solid's bounding box, not from the Line, so a wall
                // extruded from a raised base keeps its real Z.
                double baseZ=solidExtents.MinPoint.Z;
                // Se disponibile, preferiamo l'altezza reale del Solid.
                double solidHeight=solidExtents.MaxPoint.Z-solidExtents.MinPoint.Z;
                // The solid's measured height wins over the stored parameter, so the export
                // matches what is drawn; the stored value is only used when the solid is flat.
                if(solidHeight>1e-6)wallHeight=solidHeight;

                // Offset laterali dei due lati della parete rispetto alla linea.
                BimGeomUtils.ComputeOffsets(style.Thickness,row.Params.JustificationOffset,
                    out double distL,out double distR);
                // Flipping swaps the two side offsets, which mirrors the outline across the line.
                if(row.Params.FlipNormal)BimGeomUtils.FlipOffsets(ref distL,ref distR);

                var startPt=line.StartPoint;
                var endPt=line.EndPoint;
                var dir=(endPt-startPt);
                if(dir.Length<1e-9)return null;
                dir=dir.GetNormal();
                // Left-hand perpendicular in XY; any Z in the line direction is ignored, so
                // outlines are always planar.
                var normal=new Vector3d(-dir.Y,dir.X,0);

                // Vertici dell'outline lungo la linea, tra i parametri visivi di inizio e fine,
                // spostati lateralmente di distL e distR.
                double lineLen=startPt.DistanceTo(endPt);
                // Without trim parameters the outline runs the full line, from 0 to its length.
                double visualStart=row.Topology.VisualStartParam??0.0;
                double visualEnd=row.Topology.VisualEndParam??lineLen;
                var innerStart=startPt+dir*visualStart+normal*distL;
                var innerEnd=startPt+dir*visualEnd  +normal*distL;
                var outerEnd=startPt+dir*visualEnd  +normal*distR;
                var outerStart=startPt+dir*visualStart+normal*distR;

                // Aperture (finestre + porte) associate a questa parete, prelevate
                // dalle cache di registro. Per ogni apertura, calcoliamo il
                // rettangolo XY proiettato sul piano della parete (centro
                // sull'asse medio della parete) e la quota di base.
                var openings=CollectOpenings(wallId.Handle.ToString(),line,dir,normal,style.Thickness,distL,distR,baseZ);

                // Outline XY scalato, orientato in senso antiorario.
                var polygon=new List<(double,double)>{
                    ((innerStart.X)*UnitScale,(innerStart.Y)*UnitScale),
                    ((innerEnd.X)*UnitScale,(innerEnd.Y)*UnitScale),
                    ((outerEnd.X)*UnitScale,(outerEnd.Y)*UnitScale),
                    ((outerStart.X)*UnitScale,(outerStart.Y)*UnitScale)
                };
                // Outline must be counter-clockwise; which side distL falls on decides the
                // winding, so the vertex order is checked instead of assumed.
                if(IsClockwise(polygon))polygon.Reverse();

                // Every length is multiplied by UnitScale here; with the default 1000, a 2.7 high
                // wall is exported as 2700.
                return new WallExportData{
                    Polygon=polygon,
                    BaseZ=baseZ*UnitScale,
                    Height=wallHeight*UnitScale,
                    Openings=openings
                };
            }
            catch{return null;}
        }

        /// <summary>
        /// Raccoglie tutte le aperture (finestre + porte) che ospitano la parete
        /// `wallHandle`. Per ogni apertura calcola un poligono XY CCW e una
        /// quota di base per l'IfcOpeningElement da emettere.
        /// </summary>
        static List<OpeningData> CollectOpenings(
            string wallHandle,
            Line line,
            Autodesk.AutoCAD.Geometry.Vector3d dir,
            Autodesk.AutoCAD.Geometry.Vector3d normal,
            double thickness,
            double distL,
            double distR,
            double wallBaseZ)
        {
            var result=new List<OpeningData>();
            // Scale read once so all openings of this wall share the same factor.
            double s=UnitScale;

            // Asse medio della parete (offset tra distL e distR): è il piano XY
            // su cui proiettiamo le aperture.
            double midOffset=(distL+distR)/2.0;

            // Profondita' dell'opening per il Boolean: piu' larga della wall → garantita cut-through.
            double depth=thickness+0.04;

            // Openings with zero width or height are dropped silently. The centre is placed on the
            // wall's mid axis, not on the drawn line, so justified walls stay centred.
            void Append(double centerParam,double width,double height,double sill,
                        string name,FillingKind kind)
            {
                if(width<1e-6||height<1e-6)return;
                var basePt=line.StartPoint+dir*centerParam;
                double cxw=basePt.X+normal.X*midOffset;
                double cyw=basePt.Y+normal.Y*midOffset;

                // Rectangle spans width along the wall and 2*halfDepth across it, scaled and
                // turned counter-clockwise.
                List<(double x,double y)> BuildPolygon(double halfDepth)
                {
                    double halfW=width/2.0;
                    var pg=new List<(double,double)>{
                        (( cxw-dir.X*halfW-normal.X*halfDepth)*s,(cyw-dir.Y*halfW-normal.Y*halfDepth)*s),
                        (( cxw+dir.X*halfW-normal.X*halfDepth)*s,(cyw+dir.Y*halfW-normal.Y*halfDepth)*s),
                        (( cxw+dir.X*halfW+normal.X*halfDepth)*s,(cyw+dir.Y*halfW+normal.Y*halfDepth)*s),
                        (( cxw-dir.X*halfW+normal.X*halfDepth)*s,(cyw-dir.Y*halfW+normal.Y*halfDepth)*s)
                    };
                    if(IsClockwise(pg))pg.Reverse();
                    return pg;
                }

                // Poligono OPENING: profondita' completa per attraversare la parete.
                var openingPg=BuildPolygon(depth/2.0);
                // Poligono FILLING: profondita' sottile per il serramento.
                var fillingPg=BuildPolygon(FRAME_DEPTH/2.0);

                // Sill is relative to the wall base, so BaseZ is the wall base plus sill, scaled.
                result.Add(new OpeningData{
                    Polygon=openingPg,
                    FillingPolygon=fillingPg,
                    BaseZ=(wallBaseZ+sill)*s,
                    Height=height*s,
                    Width=width*s,
                    Name=name,
                    Kind=kind
                });
            }

            // Finestre: usano il registry per centerParam e dimensioni.
            try
            {
                // Each repository is wrapped separately, so a failure in windows still lets doors
                // be collected, and a failure midway keeps the openings added so far.
                var winEntries=EvroTec.Core.BIM.Data.WindowRepository.GetWindowsForWall(wallHandle);
                foreach(var entry in winEntries)
                {
                    var model=entry.Model;
                    // Usa lo stile effettivo della finestra.
                    var eff=EvroTec.Core.BIM.Data.WindowEffectiveStyleResolver.GetEffective(model);
                    if(eff==null)continue;
                    Append(model.CenterParam,eff.Width,eff.Height,eff.SillHeight,"Window Opening",FillingKind.Window);
                }
            }catch{}

            // Porte: stesso pattern.
            try
            {
                var doorEntries=EvroTec.Core.BIM.Data.OpeningBlockRepository.GetOpeningsForWall(wallHandle);
                foreach(var entry in doorEntries)
                {
                    var model=entry.Model;
                    // A sill up to 0.01 counts as a floor-level door; anything higher is a
                    // window-type filling named "Opening".
                    var kind=model.SillHeight<=0.01?FillingKind.Door:FillingKind.Window;
                    Append(model.CenterParam,model.Width,model.Height,model.SillHeight,
                           kind==FillingKind.Door?"Door Opening":"Opening",kind);
                }
            }catch{}

            return result;
        }
    }
}
