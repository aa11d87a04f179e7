/*
 * Builds an IFC4 model as STEP physical-file text in memory and writes it to disk in one pass.
 * Initialize must run first. It writes the shared world origin, geometric context, millimetre and
 * radian units, project, site and building, and stores their entity numbers in fields the other
 * methods reference. Storeys are then created per layer name. Elements, openings and fillings are
 * appended after that, each drawing fresh numbers from one counter and recording its storey
 * membership in a dictionary. FinalizeAndSave turns those memberships into containment
 * relationships, then writes the header, the buffered DATA lines and the trailer to the file path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace MelteRex.Core.BIM.Export
{
    /// <summary>
    /// Scrittore IFC STEP ISO 10303-21 (formato .ifc).
    /// Scrive file IFC4 in formato testo STEP con estensione .ifc.
    /// Non richiede dipendenze esterne.
    /// </summary>
    public class IfcStep21Writer : IDisposable
    {
        /// <summary>
        /// Output path; only WriteFile and the FilePath property read it, so it can change at any
        /// point until FinalizeAndSave runs.
        /// </summary>
        private string _fileName;
        private int _projectId;
        private int _siteId;
        private int _buildingId;
        private int _geometricContextId;
        private int _worldCoordId;
        private int _trueId;
        private int _falseId;
        /// <summary>
        /// STEP instance counter. Starting at 1 means every issued id is positive, which lets -1
        /// serve as the "nothing written" result of WriteClosedPolyline and WriteFacetedBrep, and
        /// as the empty marker of the owner-history cache.
        /// </summary>
        private int _nextId = 1;

        /// <summary>
        /// Holds every DATA-section line until WriteFile runs; 1048576 is only the initial
        /// character capacity, and the builder grows past it.
        /// </summary>
        private readonly StringBuilder _data = new StringBuilder(1048576);
        /// <summary>
        /// One storey per distinct layer name; a repeated name returns the first storey whatever
        /// elevation is passed.
        /// </summary>
        private readonly Dictionary<string, int> _storeyById = new Dictionary<string, int>(); // sourceLayer → entityId
        /// <summary>
        /// Only storeys created by GetOrCreateStorey have a list here, so an element registered to
        /// any other number is written but never contained in a storey.
        /// </summary>
        private readonly Dictionary<int, List<int>> _elementsByStorey = new Dictionary<int, List<int>>(); // storeyId → list of element entityIds
        // Cache int(localPlacement) per element: serve ai opening per esprimere le coordinate relative al padre.
        private readonly Dictionary<int, int> _elementPlacements = new Dictionary<int, int>();

        /// <summary>
        /// Only stores the path; nothing is built until Initialize and nothing reaches disk until
        /// FinalizeAndSave.
        /// </summary>
        public IfcStep21Writer(string fileName)
        {
            _fileName = fileName;
        }

        public void SetFilePath(string filePath)
        {
            _fileName = filePath;
        }

        public string FilePath => _fileName;

        /// <summary>
        /// Must be called once before any other building method. Until then the world origin,
        /// context and building ids are 0, and lines referring to them would point at #0, which the
        /// counter never issues. On a fresh writer the two constant ids take #1 and #2 without any
        /// line being written for them.
        /// </summary>
        public void Initialize(string projectName)
        {
            // Costanti STEP
            _trueId = NewId();
            _falseId = NewId();

            // Coordinate assolute di default
            _worldCoordId = WriteCartesianPoint(0, 0, 0);

            // Direzioni assolute
            int zDirId = WriteDirection(0, 0, 1);
            // World Z and X directions, used by the context's coordinate system; placements
            // written by WritePlacementWorld and WritePlacementAt instead leave their axes as $.
            int xDirId = WriteDirection(1, 0, 0);
            // This 2D origin point is written but not stored, so it only takes up an entity number.
            WriteCartesianPoint(0, 0);
            int wcsId = NewId();
            W($"#{wcsId}=IFCAXIS2PLACEMENT3D(#{_worldCoordId},#{zDirId},#{xDirId});");

            // Contesto geometrico
            _geometricContextId = NewId();
            // Model context with 3 dimensions and precision 1.0E-5, built on the world placement
            // above; every shape representation refers to it through _geometricContextId.
            W($"#{_geometricContextId}=IFCGEOMETRICREPRESENTATIONCONTEXT($,'Model',3,1.0E-5,#{wcsId},$);");

            // Unità di misura
            int unitAssId = NewId();
            int lenUnitId = NewId();
            int angUnitId = NewId();
            // Lengths are millimetres, so all coordinates, heights and widths passed to this
            // writer are taken as millimetres; GetOrCreateStorey is the only method that converts,
            // and it converts from metres.
            W($"#{lenUnitId}=IFCSIUNIT(*,.LENGTHUNIT.,.MILLI.,.METRE.);");
            // Plane angles are radians, matching the angleRad argument of AddElementRevolved.
            W($"#{angUnitId}=IFCSIUNIT(*,.PLANEANGLEUNIT.,$,.RADIAN.);");
            W($"#{unitAssId}=IFCUNITASSIGNMENT((#{lenUnitId},#{angUnitId}));");

            // Progetto
            _projectId = NewId();
            // OwnerHistoryId runs while this string is being built. On the first call its
            // organisation, application, person and history lines are therefore appended before
            // the project line, even though they get higher numbers than _projectId. STEP allows
            // an instance to be referenced from a line that appears before its own.
            W($"#{_projectId}=IFCPROJECT('{NewGuid()}',#{OwnerHistoryId()}," +
              $"'{EscapeString(projectName)}',$,$,$,$,(#{_geometricContextId}),#{unitAssId});");

            // Posizioni gerarchiche: Site → Building
            int sitePlacement = WritePlacementWorld();
            // Site and building each get their own absolute placement at the world origin; neither
            // placement is made relative to its parent.
            _siteId = NewId();
            W($"#{_siteId}=IFCSITE('{NewGuid()}',#{OwnerHistoryId()},'Sito',$,$,#{sitePlacement},$,$,.ELEMENT.,$,$,$,$,$);");
            int buildingPlacement = WritePlacementWorld();
            _buildingId = NewId();
            W($"#{_buildingId}=IFCBUILDING('{NewGuid()}',#{OwnerHistoryId()},'Edificio',$,$,#{buildingPlacement},$,$,.ELEMENT.,$,$,$);");

            // Aggregazioni gerarchiche
            WriteRelAggregates(_projectId, new[] { _siteId });
            // Two separate aggregation relationships link project to site and site to building;
            // GetOrCreateStorey later adds one more per storey under the building.
            WriteRelAggregates(_siteId,    new[] { _buildingId });
        }

        /// <summary>
        /// Crea (o riusa) un IFCBUILDINGSTOREY per il layer dato.
        /// </summary>
        public int GetOrCreateStorey(string sourceLayer, double elevationMeters)
        {
            // The lookup key is the layer name exactly as given; a null name throws here because
            // Dictionary rejects null keys.
            if (_storeyById.TryGetValue(sourceLayer, out int existing))
                return existing;

            // Posizione storey: in mm, vertical offset = elevazione in mm
            double elevMm = elevationMeters * 1000.0;
            // Elevation is converted from metres to millimetres to match the length unit. For
            // example, 3.2 m becomes 3200, written both as the placement's Z and as the Elevation
            // attribute "3200.".
            int storeyPlacement = WritePlacementAt(0, 0, elevMm);
            int storeyId = NewId();
            W($"#{storeyId}=IFCBUILDINGSTOREY('{NewGuid()}',#{OwnerHistoryId()}," +
              $"'{EscapeString(sourceLayer)}',$,$,#{storeyPlacement},$,$,.ELEMENT.,{Fmt(elevMm)});");

            // Creating the storey's empty element list here is what lets elements join it later
            // and lets FinalizeAndSave write its containment.
            _storeyById[sourceLayer] = storeyId;
            _elementsByStorey[storeyId] = new List<int>();

            WriteRelAggregates(_buildingId, new[] { storeyId });

            return storeyId;
        }

        /// <summary>
        /// Aggiunge un elemento BIM generico (maglia mesh).
        /// </summary>
        public void AddElement(
            string suffix,
            string name,
            int storeyId,
            List<(
                List<(double x, double y, double z)> outer,
                List<List<(double x, double y, double z)>> inner
            )> faces)
        {
            // Faces with fewer than three outer points are dropped inside WriteFacetedBrep, so the
            // solid may have fewer faces than the list passed in.
            int brepId = WriteFacetedBrep(faces);
            int shapeRepId = NewId();
            W($"#{shapeRepId}=IFCSHAPEREPRESENTATION(#{_geometricContextId},'Body','Brep',(#{brepId}));");
            int productDefShapeId = NewId();
            W($"#{productDefShapeId}=IFCPRODUCTDEFINITIONSHAPE($,$,(#{shapeRepId}));");

            // Unlike the extruded and revolved overloads, this placement is not cached in
            // _elementPlacements, so an opening hosted by a mesh element falls back to a world
            // placement.
            int placementId = WritePlacementWorld();
            int elemId = WriteIfcElement(suffix, name, placementId, productDefShapeId);

            // A storey number this writer does not know is ignored silently: the element line is
            // still written but belongs to no storey.
            if (_elementsByStorey.TryGetValue(storeyId, out var list))
                list.Add(elemId);
        }

        /// <summary>
        /// Asse di estrusione per IfcExtrudedAreaSolid.
        /// </summary>
        public enum ExtrusionAxis
        {
            /// <summary>Default: estrude lungo Z (altezza).</summary>
            Z,
            /// <summary>Estrude lungo X.</summary>
            X,
            /// <summary>Estrude lungo Y.</summary>
            Y
        }

        /// <summary>
        /// Aggiunge un elemento BIM con profilo 2D estruso.
        /// <para><paramref name="axis"/> = direzione di estrusione (default <see cref="ExtrusionAxis.Z"/>).</para>
        /// </summary>
        public int AddElement(
            string suffix,
            string name,
            int storeyId,
            List<(double x, double y)> profile2d,
            double baseZ,
            double height,
            List<List<(double x, double y)>> innerProfiles = null,
            ExtrusionAxis axis = ExtrusionAxis.Z)
        {
            // The element's own placement below is the world origin, so the profile coordinates
            // and baseZ given here are effectively absolute millimetres.
            int solidId = WriteExtrudedAreaSolid(profile2d, baseZ, height, innerProfiles, axis);
            int shapeRepId = NewId();
            W($"#{shapeRepId}=IFCSHAPEREPRESENTATION(#{_geometricContextId},'Body','SweptSolid',(#{solidId}));");
            int productDefShapeId = NewId();
            W($"#{productDefShapeId}=IFCPRODUCTDEFINITIONSHAPE($,$,(#{shapeRepId}));");

            int placementId = WritePlacementWorld();
            int elemId = WriteIfcElement(suffix, name, placementId, productDefShapeId);
            // Cached so AddOpening can place an opening relative to this element.
            _elementPlacements[elemId] = placementId;

            if (_elementsByStorey.TryGetValue(storeyId, out var list))
                list.Add(elemId);

            return elemId;
        }

        /// <summary>Riempimento dell'apertura: nessuno, finestra o porta/portafinestra.</summary>
        public enum OpeningFilling { None, Window, Door }

        /// <summary>
        /// Aggiunge un'apertura (IFCOPENINGELEMENT + IFCRELVOIDSELEMENT) e, se riempita, un
        /// elemento finestra/porta (IFCWINDOW/IFCDOOR + IFCRELFILLSELEMENT).
        /// La geometria è un estruso verticale del <paramref name="profile2d"/> da <paramref name="baseZ"/>
        /// per <paramref name="height"/> (altezza apertura = altezza elemento riempitivo). <paramref name="overallWidth"/>
        /// è la luce complessiva (attr. OverallWidth); <paramref name="storeyId"/> serve a registrare il
        /// riempitivo nella lista di contenimento del piano.
        /// </summary>
        public void AddOpening(int hostElemId, string name,
                               List<(double x, double y)> profile2d, double baseZ, double height,
                               OpeningFilling filling = OpeningFilling.None,
                               double overallWidth = 0.0, int storeyId = -1,
                               List<(double x, double y)> fillingProfile2d = null)
        {
            // Solido 3D dell'apertura (estruso verticale del profilo).
            int solidId     = WriteExtrudedAreaSolid(profile2d, baseZ, height, null);
            // The opening gets its own shape representation in the shared context; its solid is
            // always extruded along Z, with no inner profiles.
            int shapeRepId  = NewId();
            W($"#{shapeRepId}=IFCSHAPEREPRESENTATION(#{_geometricContextId},'Body','SweptSolid',(#{solidId}));");
            int pdsId = NewId();
            W($"#{pdsId}=IFCPRODUCTDEFINITIONSHAPE($,$,(#{shapeRepId}));");

            int hostPlacementId;
            // When the host has a cached placement, the opening's placement is chained to it with
            // a zero offset. Host placements sit at the world origin, so the opening's profile
            // coordinates land at the same world position on either branch.
            if (_elementPlacements.TryGetValue(hostElemId, out int cachedPlacement))
            {
                int relPlacId = NewId();
                W($"#{relPlacId}=IFCAXIS2PLACEMENT3D(#{_worldCoordId},$,$);");
                hostPlacementId = NewId();
                W($"#{hostPlacementId}=IFCLOCALPLACEMENT(#{cachedPlacement},#{relPlacId});");
            }
            else
            {
                // Hosts without a cached placement, such as mesh elements or an id this writer did
                // not cache, get a fresh absolute world placement.
                hostPlacementId = WritePlacementWorld();
            }

            // Apertura + collegamento all'elemento ospite.
            int openingId = NewId();
            // hostPlacementId becomes the opening's placement, and the filling below is placed
            // relative to it.
            W($"#{openingId}=IFCOPENINGELEMENT('{NewGuid()}',#{OwnerHistoryId()}," +
              $"'{EscapeString(name)}',$,$,#{hostPlacementId},#{pdsId},$,.OPENING.);");
            // The voids relationship links the opening to hostElemId; the host number is written
            // as given.
            int voidsId = NewId();
            W($"#{voidsId}=IFCRELVOIDSELEMENT('{NewGuid()}',#{OwnerHistoryId()}," +
              $"$,$,#{hostElemId},#{openingId});");

            // Counted once per call, filled or not; DoorCount and WindowCount grow only for filled
            // openings.
            OpeningCount++;

            // Riempimento: elemento finestra/porta ospitato nell'apertura.
            if (filling != OpeningFilling.None)
            {
                // A zero-offset placement relative to the opening, so the filling sits exactly
                // where the opening does.
                int localPlacementId = NewId();
                W($"#{localPlacementId}=IFCAXIS2PLACEMENT3D(#{_worldCoordId},$,$);");
                int fillPlacementId = NewId();
                W($"#{fillPlacementId}=IFCLOCALPLACEMENT(#{hostPlacementId},#{localPlacementId});");

                // The filling's overall height equals the opening height; with the default
                // overallWidth of 0, the width is written as "0.".
                string h  = Fmt(height);
                string w  = Fmt(overallWidth);
                // The filling line has $ as its representation, so it carries a placement and
                // overall sizes but no geometry of its own.
                int fillId = NewId();

                // Door gets predefined type .DOOR. with single-swing-left operation; any other
                // non-None filling becomes a window with a single panel.
                if (filling == OpeningFilling.Door)
                    W($"#{fillId}=IFCDOOR('{NewGuid()}',#{OwnerHistoryId()}," +
                      $"'{EscapeString(name)}',$,$,#{fillPlacementId},$,$,{h},{w},.DOOR.,.SINGLE_SWING_LEFT.,$);");
                else
                    W($"#{fillId}=IFCWINDOW('{NewGuid()}',#{OwnerHistoryId()}," +
                      $"'{EscapeString(name)}',$,$,#{fillPlacementId},$,$,{h},{w},.WINDOW.,.SINGLE_PANEL.,$);");

                // The fills relationship ties the door or window to the opening, completing the
                // chain host, opening, filling.
                int fillsId = NewId();
                W($"#{fillsId}=IFCRELFILLSELEMENT('{NewGuid()}',#{OwnerHistoryId()}," +
                  $"$,$,#{openingId},#{fillId});");

                // Only fillings are registered in the storey. The opening itself never enters a
                // containment list; it reaches the model through the voids relationship.
                if (storeyId >= 0 && _elementsByStorey.TryGetValue(storeyId, out var list))
                    list.Add(fillId);
                if (filling == OpeningFilling.Door) DoorCount++; else WindowCount++;
            }
        }

        /// <summary>
        /// Counters for reporting; they only increase, and this class never resets them.
        /// </summary>
        public int DoorCount { get; private set; }
        public int WindowCount { get; private set; }
        public int OpeningCount { get; private set; }

        /// <summary>
        /// Must run after all elements are added; anything added afterwards stays in memory unless
        /// this method runs again. Each call appends new containment lines to _data, so a second
        /// call writes those relationships a second time.
        /// </summary>
        public void FinalizeAndSave()
        {
            // IFCRELCONTAINEDINSPATIALSTRUCTURE per ogni storey (elementi contenuti)
            foreach (var kv in _elementsByStorey)
            {
                int storeyId = kv.Key;
                List<int> elemIds = kv.Value;
                // A storey with no registered elements gets no containment relationship but keeps
                // its aggregation under the building.
                if (elemIds.Count == 0) continue;
                int relId = NewId();
                // All elements of one storey go into a single relationship; for example, ids 40,
                // 57 and 63 become (#40,#57,#63).
                string elemList = string.Join(",", elemIds.ConvertAll(id => $"#{id}"));
                W($"#{relId}=IFCRELCONTAINEDINSPATIALSTRUCTURE('{NewGuid()}',#{OwnerHistoryId()}," +
                  $"$,$,({elemList}),#{storeyId});");
            }

            // The file is written last so that the relationship lines just appended are included.
            WriteFile();
        }

        // ─── Scrittura profili ─────────────────────────────────────────────

        /// <summary>
        /// Scrive una poly-linea chiusa come IfcPolyline di punti 2D.
        /// STEP vuole: P1 P2 P3 P1 (primo = ultimo).
        /// </summary>
        private int WriteClosedPolyline(List<(double x, double y)> polygon)
        {
            // Copia modificabile del poligono.
            var pts = new List<(double x, double y)>(polygon);

            // Rimuove la chiusura implicita se già presente (primo == ultimo).
            while (pts.Count > 1 && Math.Abs(pts[0].x - pts[pts.Count - 1].x) < 1e-9 && Math.Abs(pts[0].y - pts[pts.Count - 1].y) < 1e-9)
                pts.RemoveAt(pts.Count - 1);

            // Deduplica punti consecutivi.
            for (int i = pts.Count - 1; i > 0; i--)
                if (Math.Abs(pts[i].x - pts[i - 1].x) < 1e-9 && Math.Abs(pts[i].y - pts[i - 1].y) < 1e-9)
                    pts.RemoveAt(i);

            // Trace: [(0,0),(1000,0),(1000,0),(1000,500),(0,0)] loses its trailing (0,0) in the
            // first loop and the repeated (1000,0) in the second. Three points remain, which
            // passes this check. With two points or fewer, the method returns -1 without writing
            // anything. Comparisons use an absolute tolerance of 1e-9 on each coordinate.
            if (pts.Count < 3) return -1; // profilo degenere.

            // One extra slot for the repeated first point that closes the polyline.
            var ids = new List<int>(pts.Count + 1);
            foreach (var (x, y) in pts)
            {
                int ptId = NewId();
                W($"#{ptId}=IFCCARTESIANPOINT(({Fmt(x)},{Fmt(y)}));");
                ids.Add(ptId);
            }

            // Chiusura: P1 P2 P3 P1
            var (x2, y2) = pts[0];
            // The closing point is a new point entity with the first point's coordinates, not a
            // second reference to its id. A triangle therefore produces four point lines and one
            // polyline.
            int ptId2 = NewId();
            W($"#{ptId2}=IFCCARTESIANPOINT(({Fmt(x2)},{Fmt(y2)}));");
            ids.Add(ptId2);

            int lineId = NewId();
            W($"#{lineId}=IFCPOLYLINE(({string.Join(",", ids.ConvertAll(id => $"#{id}"))}));");
            return lineId;
        }

        /// <summary>
        /// Scrive un IfcExtrudedAreaSolid: profilo 2D estruso lungo <paramref name="axis"/> da baseline <paramref name="baseZ"/> per altezza <paramref name="height"/>.
        ///
        /// <para>Opzionale: se il profilo ha buchi (<paramref name="innerProfiles"/>) viene esportato
        /// come <c>IfcArbitraryProfileDefWithVoids</c>.</para>
        /// </summary>
        private int WriteExtrudedAreaSolid(
            List<(double x, double y)> profile2d,
            double baseZ, double height,
            List<List<(double x, double y)>> innerProfiles = null,
            ExtrusionAxis axis = ExtrusionAxis.Z)
        {
            // Nothing has been written when the outer profile is degenerate, so the exception
            // leaves _data unchanged.
            int outerPolyId = WriteClosedPolyline(profile2d);
            if (outerPolyId < 0) throw new InvalidOperationException("Profilo 2D degenere (<3 punti).");

            // ─── Profilo STEP: OUTER ONLY o OUTER + INNER ────────────────
            var innerIds = new List<int>();
            if (innerProfiles != null)
                foreach (var ip in innerProfiles)
                {
                    int ipId = WriteClosedPolyline(ip);
                    // A degenerate hole is skipped without an error; a valid id is always positive
                    // because the counter starts at 1.
                    if (ipId > 0) innerIds.Add(ipId);
                }

            int profileDefId = NewId();
            // With at least one usable hole the profile gets voids; if every hole was dropped, it
            // falls back to a plain closed profile.
            if (innerIds.Count > 0)
            {
                string innerList = string.Join(",", innerIds.ConvertAll(id => $"#{id}"));
                W($"#{profileDefId}=IFCARBITRARYPROFILEDEFWITHVOIDS(.AREA.,$,#{outerPolyId},({innerList}));");
            }
            else
            {
                W($"#{profileDefId}=IFCARBITRARYCLOSEDPROFILEDEF(.AREA.,$,#{outerPolyId});");
            }

            // Placement 3D: origine del solido spostata di baseZ, orientata secondo l'asse di estrusione.
            int solidPlacementId = NewId();
            int axisSolidPlacementId;

            // The extrusion direction written below is always local +Z. The chosen axis comes from
            // rotating the local frame, and baseZ is the offset along that axis. For example, a
            // profile point (2,3) with baseZ 10 starts at world (2,3,10) for Z, (10,2,3) for X and
            // (3,10,2) for Y.
            switch (axis)
            {
                // Local Z is world X and the reference direction is world Y, so the profile's x
                // runs along world Y and its y along world Z.
                case ExtrusionAxis.X:
                    W($"#{solidPlacementId}=IFCCARTESIANPOINT(({Fmt(baseZ)},{Fmt(0)},{Fmt(0)}));");
                    int axisXId = NewId();
                    W($"#{axisXId}=IFCDIRECTION(({Fmt( 1)},{Fmt(0)},{Fmt(0)}));");
                    int refXId  = NewId();
                    W($"#{refXId}=IFCDIRECTION(({Fmt(0)},{Fmt( 1)},{Fmt(0)}));");
                    int axisPlaceXId = NewId();
                    W($"#{axisPlaceXId}=IFCAXIS2PLACEMENT3D(#{solidPlacementId},#{axisXId},#{refXId});");
                    axisSolidPlacementId = axisPlaceXId;
                    break;

                // Local Z is world Y and the reference direction is world Z, so the profile's x
                // runs along world Z and its y along world X.
                case ExtrusionAxis.Y:
                    W($"#{solidPlacementId}=IFCCARTESIANPOINT(({Fmt(0)},{Fmt(baseZ)},{Fmt(0)}));");
                    int axisYId = NewId();
                    W($"#{axisYId}=IFCDIRECTION(({Fmt(0)},{Fmt( 1)},{Fmt(0)}));");
                    int refYId  = NewId();
                    W($"#{refYId}=IFCDIRECTION(({Fmt(0)},{Fmt(0)},{Fmt( 1)}));");
                    int axisPlaceYId = NewId();
                    W($"#{axisPlaceYId}=IFCAXIS2PLACEMENT3D(#{solidPlacementId},#{axisYId},#{refYId});");
                    axisSolidPlacementId = axisPlaceYId;
                    break;

                // Any value other than X or Y, including casts of undefined enum numbers, takes
                // this branch with the default axes.
                default: // Z
                    W($"#{solidPlacementId}=IFCCARTESIANPOINT(({Fmt(0)},{Fmt(0)},{Fmt(baseZ)}));");
                    int stdPlaceId = NewId();
                    W($"#{stdPlaceId}=IFCAXIS2PLACEMENT3D(#{solidPlacementId},$,$);");
                    axisSolidPlacementId = stdPlaceId;
                    break;
            }

            // A new direction line is written for each solid rather than shared between solids.
            int dirZId = NewId();
            W($"#{dirZId}=IFCDIRECTION(({Fmt(0)},{Fmt(0)},{Fmt(1)}));");

            // Height is the extrusion depth in millimetres and is written as given.
            int solidId = NewId();
            W($"#{solidId}=IFCEXTRUDEDAREASOLID(#{profileDefId},#{axisSolidPlacementId},#{dirZId},{Fmt(height)});");
            return solidId;
        }

        // ─── Scrittura elemento ────────────────────────────────────────────

        /// <summary>
        /// Aggiunge un elemento di rivoluzione <c>IfcRevolvedAreaSolid</c>: il profilo piano
        /// ruota attorno a un asse definito nello spazio del profilo.
        /// </summary>
        /// <param name="profileLocal">profilo piano (coordinate locali)</param>
        /// <param name="origin">origine mondo del placement assi locali</param>
        /// <param name="localZ">asse Z del placement locale</param>
        /// <param name="localX">asse X del placement locale</param>
        /// <param name="axisPointLocal">punto dell'asse di rivoluzione, in coordinate profilo (2D locale)</param>
        /// <param name="axisDirLocal">direzione dell'asse di rivoluzione</param>
        /// <param name="angleRad">angolo di rivoluzione in radianti</param>
        public int AddElementRevolved(string suffix, string name, int storeyId,
                                      List<(double x, double y)> profileLocal,
                                      (double x, double y, double z) origin,
                                      (double x, double y, double z) localZ,
                                      (double x, double y, double z) localX,
                                      (double x, double y)             axisPointLocal,
                                      (double x, double y, double z)   axisDirLocal,
                                      double angleRad)
        {
            // Profilo nel piano locale.
            int polyId = WriteClosedPolyline(profileLocal);
            // As with extrusions, a degenerate profile throws before any line is written.
            if (polyId < 0) throw new InvalidOperationException("Profilo rivoluzione degenere.");

            int profileDefId = NewId();
            W($"#{profileDefId}=IFCARBITRARYCLOSEDPROFILEDEF(.AREA.,$,#{polyId});");

            // Placement del profilo nel mondo (origin + assi Z locale / X locale).
            int posId = NewId();
            // origin, localZ and localX are written as given, without normalising, so the caller
            // supplies the frame in which the profile lies.
            W($"#{posId}=IFCCARTESIANPOINT(({Fmt(origin.x)},{Fmt(origin.y)},{Fmt(origin.z)}));");
            int zAxisId = NewId();
            W($"#{zAxisId}=IFCDIRECTION(({Fmt(localZ.x)},{Fmt(localZ.y)},{Fmt(localZ.z)}));");
            int xAxisId = NewId();
            W($"#{xAxisId}=IFCDIRECTION(({Fmt(localX.x)},{Fmt(localX.y)},{Fmt(localX.z)}));");
            int placementId = NewId();
            W($"#{placementId}=IFCAXIS2PLACEMENT3D(#{posId},#{zAxisId},#{xAxisId});");

            // Asse di rivoluzione (punto + direzione nel sistema profilo).
            int axisPointId = NewId();
            // The axis point lies in the profile plane, so its third coordinate is fixed at 0,
            // while the direction keeps all three given components.
            W($"#{axisPointId}=IFCCARTESIANPOINT(({Fmt(axisPointLocal.x)},{Fmt(axisPointLocal.y)},{Fmt(0)}));");
            int axisDirId = NewId();
            W($"#{axisDirId}=IFCDIRECTION(({Fmt(axisDirLocal.x)},{Fmt(axisDirLocal.y)},{Fmt(axisDirLocal.z)}));");
            int axisId = NewId();
            W($"#{axisId}=IFCAXIS1PLACEMENT(#{axisPointId},#{axisDirId});");

            // angleRad is written in radians, the plane-angle unit set in Initialize; for example,
            // Math.PI gives a half turn.
            int solidId = NewId();
            W($"#{solidId}=IFCREVOLVEDAREASOLID(#{profileDefId},#{placementId},#{axisId},{Fmt(angleRad)});");

            int shapeRepId = NewId();
            W($"#{shapeRepId}=IFCSHAPEREPRESENTATION(#{_geometricContextId},'Body','SweptSolid',(#{solidId}));");
            int productDefShapeId = NewId();
            W($"#{productDefShapeId}=IFCPRODUCTDEFINITIONSHAPE($,$,(#{shapeRepId}));");

            // The element itself sits at the world origin; all of its positioning comes from the
            // solid's own placement above.
            int elemPlacementId = WritePlacementWorld();
            int elemId = WriteIfcElement(suffix, name, elemPlacementId, productDefShapeId);
            // Cached like extruded elements, so revolved elements can also host openings.
            _elementPlacements[elemId] = elemPlacementId;

            if (_elementsByStorey.TryGetValue(storeyId, out var list))
                list.Add(elemId);

            return elemId;
        }

        /// <summary>
        /// Builds one closed shell from faces, each with one outer bound and optional inner bounds.
        /// Returns -1 when every face was dropped, and in that case writes no shell or brep.
        /// </summary>
        private int WriteFacetedBrep(
            List<(
                List<(double x, double y, double z)> outer,
                List<List<(double x, double y, double z)>> inner
            )> faces)
        {
            var faceIds = new List<int>(faces.Count);
            foreach (var (outer, inner) in faces)
            {
                // An outer loop with fewer than three points drops the whole face, including its
                // holes.
                if (outer.Count < 3) continue;

                // Outer loop
                int outerLoopId = WritePolyLoop(outer);
                int outerFaceBoundId = NewId();
                // Outer bounds are written with orientation .T. and holes with .F.; the point
                // order of each loop is kept as given.
                W($"#{outerFaceBoundId}=IFCFACEOUTERBOUND(#{outerLoopId},.T.);");

                var bounds = new List<int> { outerFaceBoundId };

                // Inner loops
                foreach (var innerPts in inner)
                {
                    if (innerPts.Count < 3) continue;
                    int innerLoopId = WritePolyLoop(innerPts);
                    int innerFaceBoundId = NewId();
                    W($"#{innerFaceBoundId}=IFCFACEBOUND(#{innerLoopId},.F.);");
                    bounds.Add(innerFaceBoundId);
                }

                int advFaceId = NewId();
                W($"#{advFaceId}=IFCFACE(({string.Join(",", bounds.ConvertAll(id => $"#{id}"))}));");
                faceIds.Add(advFaceId);
            }

            if (faceIds.Count == 0) return -1;

            // All surviving faces go into one closed shell, which a single faceted brep then
            // wraps.
            int closedShellId = NewId();
            W($"#{closedShellId}=IFCCLOSEDSHELL(({string.Join(",", faceIds.ConvertAll(id => $"#{id}"))}));");

            int brepId = NewId();
            W($"#{brepId}=IFCFACETEDBREP(#{closedShellId});");
            return brepId;
        }

        /// <summary>
        /// Writes each point as a new entity, with no deduplication and without repeating the first
        /// point at the end, unlike WriteClosedPolyline.
        /// </summary>
        private int WritePolyLoop(List<(double x, double y, double z)> pts)
        {
            var ptIds = pts.ConvertAll(p => WriteCartesianPoint(p.x, p.y, p.z));
            int loopId = NewId();
            W($"#{loopId}=IFCPOLYLOOP(({string.Join(",", ptIds.ConvertAll(id => $"#{id}"))}));");
            return loopId;
        }

        private int WriteCartesianPoint(double x, double y, double z)
        {
            int id = NewId();
            W($"#{id}=IFCCARTESIANPOINT(({Fmt(x)},{Fmt(y)},{Fmt(z)}));");
            return id;
        }

        private int WriteCartesianPoint(double x, double y)
        {
            int id = NewId();
            W($"#{id}=IFCCARTESIANPOINT(({Fmt(x)},{Fmt(y)}));");
            return id;
        }

        private int WriteDirection(double x, double y, double z)
        {
            int id = NewId();
            W($"#{id}=IFCDIRECTION(({Fmt(x)},{Fmt(y)},{Fmt(z)}));");
            return id;
        }

        /// <summary>
        /// Absolute placement at the shared world origin with default axes; each call writes two
        /// new lines rather than reusing an earlier placement.
        /// </summary>
        private int WritePlacementWorld()
        {
            int placementId = NewId();
            W($"#{placementId}=IFCAXIS2PLACEMENT3D(#{_worldCoordId},$,$);");
            int localPlacementId = NewId();
            W($"#{localPlacementId}=IFCLOCALPLACEMENT($,#{placementId});");
            return localPlacementId;
        }

        /// <summary>
        /// Same as WritePlacementWorld but with its own origin point; GetOrCreateStorey uses it for
        /// storey elevations.
        /// </summary>
        private int WritePlacementAt(double x, double y, double z)
        {
            int posId = WriteCartesianPoint(x, y, z);
            int placementId = NewId();
            W($"#{placementId}=IFCAXIS2PLACEMENT3D(#{posId},$,$);");
            int localPlacementId = NewId();
            W($"#{localPlacementId}=IFCLOCALPLACEMENT($,#{placementId});");
            return localPlacementId;
        }

        /// <summary>
        /// Writes one aggregation relationship, with a fresh GUID, between the given parent and its
        /// children.
        /// </summary>
        private void WriteRelAggregates(int relatingId, int[] relatedIds)
        {
            int relId = NewId();
            string refs = string.Join(",", Array.ConvertAll(relatedIds, i => $"#{i}"));
            W($"#{relId}=IFCRELAGGREGATES('{NewGuid()}',#{OwnerHistoryId()},$,$,#{relatingId},({refs}));");
        }

        /// <summary>
        /// Chooses the IFC entity from the suffix and writes one element line that references the
        /// given placement and shape; the GUID, owner history and name are filled in the same way
        /// on every branch.
        /// </summary>
        private int WriteIfcElement(string suffix, string name, int placementId, int repId)
        {
            int elemId = NewId();
            string gid = NewGuid();
            string td = $"#{OwnerHistoryId()}";
            string n = $"'{EscapeString(name)}'";
            string pl = $"#{placementId}";
            string rep = $"#{repId}";

            // Mappatura suffisso → entity IFC:
            //
            //   — _W3D:                  IFCWALL(.SOLIDWALL.)
            //   — _P3D, _PI3D, _COL3D:   IFCCOLUMN(.COLUMN.)
            //   — _S3D, _SL3D, _VLT3D:   IFCSLAB(.FLOOR.)
            //   — _C3D:                  IFCCOVERING(.CEILING.)
            //   — _R3D, _VR3D:           IFCROOF(.FLAT_ROOF.)
            //   — altri:                 IFCBUILDINGELEMENTPROXY(.ELEMENT.)
            string elementEntity;
            // Matching is exact and case-sensitive, so "_w3d", for example, falls through to the
            // proxy branch.
            switch (suffix)
            {
                case "_W3D":                   // Muri
                    elementEntity = $"#{elemId}=IFCWALL('{gid}'," + $"{td}," + n + ",$,$," + pl + "," + rep + ",$,.SOLIDWALL.);";
                    break;
                case "_P3D": case "_PI3D": case "_COL3D":
                                                // Pilastri, colonne → IfcColumn
                    elementEntity = $"#{elemId}=IFCCOLUMN('{gid}'," + $"{td}," + n + ",$,$," + pl + "," + rep + ",$,.COLUMN.);";
                    break;
                case "_S3D": case "_SL3D": case "_VLT3D":
                                                // Solai, platee → IfcSlab
                    elementEntity = $"#{elemId}=IFCSLAB('{gid}'," + $"{td}," + n + ",$,$," + pl + "," + rep + ",$,.FLOOR.);";
                    break;
                case "_C3D":                   // Controsoffitti → IfcCovering
                    elementEntity = $"#{elemId}=IFCCOVERING('{gid}'," + $"{td}," + n + ",$,$," + pl + "," + rep + ",$,.CEILING.);";
                    break;
                case "_R3D": case "_VR3D":     // Copertura → IfcRoof
                    elementEntity = $"#{elemId}=IFCROOF('{gid}'," + $"{td}," + n + ",$,$," + pl + "," + rep + ",$,.FLAT_ROOF.);";
                    break;

                default:
                    // Suffisso non riconosciuto: proxy generico che conserva la geometria nel file IFC.
                    elementEntity = $"#{elemId}=IFCBUILDINGELEMENTPROXY('{gid}'," + $"{td}," + n + ",$,$," + pl + "," + rep + ",$,.ELEMENT.);";
                    break;
            }
            W(elementEntity);
            return elemId;
        }

        /// <summary>
        /// Created lazily on first use and then shared by every rooted entity; after the first call
        /// it writes nothing and returns the cached id.
        /// </summary>
        private int OwnerHistoryId()
        {
            // Owner history minimo richiesto da IFC
            if (_ownerHistoryId > 0) return _ownerHistoryId;
            int orgId = NewId();
            W($"#{orgId}=IFCORGANIZATION($,'MelteRex',$,$,$);");
            int appId = NewId();
            W($"#{appId}=IFCAPPLICATION(#{orgId},'1.0','MelteRex BIM','MelteRex');");
            int personId = NewId();
            W($"#{personId}=IFCPERSON($,'MelteRex',$,$,$,$,$,$);");
            int personOrgId = NewId();
            W($"#{personOrgId}=IFCPERSONANDORGANIZATION(#{personId},#{orgId},$);");
            _ownerHistoryId = NewId();
            // The creation time is the current Unix time in seconds. The same person-organisation
            // and application are written both as owning and as last-modifying user and
            // application.
            W($"#{_ownerHistoryId}=IFCOWNERHISTORY(#{personOrgId},#{appId},$,.ADDED.,$,#{personOrgId},#{appId},{UnixNow()});");
            return _ownerHistoryId;
        }

        /// <summary>
        /// -1 means the owner history has not been written yet; any issued id is positive.
        /// </summary>
        private int _ownerHistoryId = -1;

        /// <summary>
        /// Overwrites any existing file at _fileName, using UTF-8 without a byte-order mark; the
        /// using declaration closes the stream when the method returns, including on an exception.
        /// </summary>
        private void WriteFile()
        {
            using var sw = new StreamWriter(_fileName, false, new UTF8Encoding(false));

            sw.WriteLine("ISO-10303-21;");
            sw.WriteLine("HEADER;");
            // The header records the IFC4 schema; FILE_NAME holds only the file-name part of the
            // path and the current UTC time.
            sw.WriteLine($"FILE_DESCRIPTION(('ViewDefinition [CoordinationView]'),'2;1');");
            sw.WriteLine($"FILE_NAME('{EscapeString(System.IO.Path.GetFileName(_fileName))}'," +
                         $"'{DateTime.UtcNow:yyyy-MM-ddTHH:mm:ss}',(''),(''),'MelteRex','','');");
            sw.WriteLine("FILE_SCHEMA(('IFC4'));");
            sw.WriteLine("ENDSEC;");
            sw.WriteLine("DATA;");
            // Buffered lines are written between DATA; and ENDSEC; in the order they were
            // appended.
            sw.Write(_data.ToString());
            sw.WriteLine("ENDSEC;");
            sw.WriteLine("END-ISO-10303-21;");
        }

        // ─── Helper ───────────────────────────────────────────────────────
        private int NewId() => _nextId++;

        /// <summary>
        /// Each call appends one complete entity line followed by a newline.
        /// </summary>
        private void W(string line) => _data.AppendLine(line);

        /// <summary>
        /// Upper-case, hyphenated GUID text, used as is for each GlobalId.
        /// </summary>
        private static string NewGuid() => Guid.NewGuid().ToString("D").ToUpperInvariant();

        /// <summary>
        /// G10 with the invariant culture always uses '.' as the decimal separator, which STEP
        /// requires. It keeps up to 10 significant digits, e.g. 1234.56789012 becomes 1234.56789.
        /// Whole numbers get a point added, e.g. 3200., and exponents become e.g. 1.E+20.
        /// </summary>
        private static string Fmt(double v)
        {
            string s = v.ToString("G10", CultureInfo.InvariantCulture);
            // A value that already has a decimal point, such as -2.5, is returned unchanged.
            if (s.IndexOf('.') >= 0) return s;
            int e = s.IndexOf('E');
            // G10 output 1E-05 becomes 1.E-05, and 0 becomes "0.".
            return e >= 0 ? s.Insert(e, ".") : s + ".";
        }

        /// <summary>
        /// Doubles each single quote, as STEP strings require; for example, l'asse becomes l''asse,
        /// and null becomes an empty string.
        /// </summary>
        private static string EscapeString(string s) => s?.Replace("'", "''") ?? "";

        /// <summary>
        /// Whole seconds since the Unix epoch; the cast truncates toward zero.
        /// </summary>
        private static long UnixNow() => (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;

        /// <summary>
        /// Nothing to release, because the only stream is opened and closed inside WriteFile.
        /// </summary>
        public void Dispose() { }
    }
}
