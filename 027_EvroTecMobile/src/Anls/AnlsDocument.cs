/*
 * Decodes an .anls JSON archive into an AnlsDocument that holds a version string, a root
 * AnlsProject tree and a list of tolerated anomalies. Load reads the file bytes and hands them to
 * Parse. Parse strips a UTF-8 BOM, parses with a depth limit, checks the root, the Version major
 * and the Project object, and turns each hard failure into AnlsFormatException. The nested Reader
 * then walks the Project element recursively: it dispatches each Entities item by its EntityName
 * and reads shared fields and attachments through ReadCommon. One warnings list is created in
 * Parse, filled by the Reader and exposed unchanged as Warnings.
 */
using System.Text.Json;

namespace EvroTec.Mobile.Anls;

/// <summary>
/// Decoder dell'`.anls` per ispezione.
/// </summary>
public sealed class AnlsDocument
{
    /// <summary>Versione del formato: major supportata dal decoder.</summary>
    public const int SupportedMajorVersion = 2;

    /// <summary>Profondità massima accettata in lettura. Oltre questa profondità il
    /// decoder rifiuta il file come non fidato invece di rischiare uno stack overflow
    /// su JSON ostili.</summary>
    public const int MaxJsonDepth = 256;

    /// <summary>
    /// Private, so instances come only from Parse, which passes in the same warnings list the
    /// Reader has already filled.
    /// </summary>
    private AnlsDocument(string? version, AnlsProject project, IReadOnlyList<string> warnings)
    {
        Version = version;
        Project = project;
        Warnings = warnings;
    }

    /// <summary>Versione dichiarata dal wire format; `null` se il campo manca.</summary>
    public string? Version { get; }

    /// <summary>Progetto radice dell'archivio.</summary>
    public AnlsProject Project { get; }

    /// <summary>Anomalie tollerate in lettura (campi assenti o di tipo inatteso):
    /// l'archivio si carica ugualmente, i dati recuperabili sono estratti.</summary>
    public IReadOnlyList<string> Warnings { get; }

    /// <summary>Decodifica un file .anls.</summary>
    /// <exception cref="IOException">Se il file non è leggibile.</exception>
    /// <exception cref="AnlsFormatException">Se il contenuto non è un ANLS valido.</exception>
    public static AnlsDocument Load(string path)
    {
        // The whole file is read into memory; IO errors from File.ReadAllBytes propagate as they
        // are, and format errors come from Parse.
        return Parse(File.ReadAllBytes(path));
    }

    /// <summary>
    /// Decodifica il JSON a partire dai byte UTF-8 (tollera un BOM iniziale).
    /// </summary>
    /// <exception cref="AnlsFormatException">Se il contenuto non è un ANLS valido.</exception>
    public static AnlsDocument Parse(ReadOnlyMemory<byte> utf8Json)
    {
        ReadOnlySpan<byte> span = utf8Json.Span;
        // A leading EF BB BF sequence is the UTF-8 byte order mark; the memory is sliced past it
        // so the parser sees the JSON's first byte first.
        if (span.Length >= 3 && span[0] == 0xEF && span[1] == 0xBB && span[2] == 0xBF)
            utf8Json = utf8Json[3..];

        JsonDocument parsed;
        try
        {
            // MaxDepth makes the parser throw a JsonException on deeper nesting; the catch below
            // turns that, like any syntax error, into AnlsFormatException.
            parsed = JsonDocument.Parse(utf8Json, new JsonDocumentOptions { MaxDepth = MaxJsonDepth });
        }
        catch (JsonException e)
        {
            throw new AnlsFormatException("JSON ANLS non valido: " + e.Message, e);
        }

        // The JsonDocument is disposed when Parse returns, so any JsonElement kept after this
        // block must be cloned, as the raw-entity branch in ReadEntities does.
        using (parsed)
        {
            JsonElement root = parsed.RootElement;
            if (root.ValueKind != JsonValueKind.Object)
                throw new AnlsFormatException("La radice dell'ANLS non è un oggetto JSON.");

            List<string> warnings = new();
            string? version = null;
            // A missing Version is only a warning, but a present one must have major 2. For "2.1"
            // the text before the first dot is "2" and passes; "3.0" gives 3 and throws, and "v2"
            // is not an integer and also throws.
            if (root.TryGetProperty("Version", out _))
            {
                version = AnlsJson.GetString(root, "Version");
                string majorText = version.Split('.')[0];
                if (!int.TryParse(majorText, System.Globalization.NumberStyles.Integer,
                        System.Globalization.CultureInfo.InvariantCulture, out int major)
                    || major != SupportedMajorVersion)
                    throw new AnlsFormatException(
                        $"Versione ANLS non supportata: '{version}' (supportata: major {SupportedMajorVersion}).");
            }
            else
            {
                warnings.Add("Campo 'Version' assente: tollerato, versione non verificata.");
            }

            // Unlike Version, a missing or non-object Project is fatal, because there is no root
            // to build.
            if (!root.TryGetProperty("Project", out JsonElement projectElement)
                || projectElement.ValueKind != JsonValueKind.Object)
                throw new AnlsFormatException("Campo 'Project' assente o non è un oggetto.");

            // The Reader appends to this same list instance, so warnings raised while reading the
            // tree appear in the returned document.
            Reader reader = new(warnings);
            AnlsProject project = reader.ReadProject(projectElement);
            return new AnlsDocument(version, project, warnings);
        }
    }

    /// <summary>Decodifica ricorsiva di progetti, livelli, punti, polilinee e allegati;
    /// le
    /// anomalie di forma sono scartate ma segnalate, non invalidano l'archivio.</summary>
    private sealed class Reader
    {
        /// <summary>
        /// Shared with Parse: each shape anomaly met while walking the tree is appended here
        /// instead of being thrown.
        /// </summary>
        private readonly List<string> _warnings;

        public Reader(List<string> warnings)
        {
            _warnings = warnings;
        }

        /// <summary>
        /// Used both for the root and for nested "project" entities. ReadCommon runs before
        /// ReadEntities so that the project Name is set when child warnings quote it; Extra gathers
        /// the properties not listed in AnlsProject.Keys.
        /// </summary>
        public AnlsProject ReadProject(JsonElement e)
        {
            AnlsProject project = new();
            project.ProjectTypeValue = AnlsJson.GetInt32(e, "ProjectType");
            ReadCommon(e, project);
            project.Extra = AnlsJson.CollectExtra(e, AnlsProject.Keys);
            ReadEntities(e, project);
            return project;
        }

        private void ReadEntities(JsonElement owner, AnlsContainer target)
        {
            // An absent Entities property is normal and stays silent; only one that is present but
            // malformed is reported.
            if (!owner.TryGetProperty("Entities", out JsonElement entities))
                return;

            if (entities.ValueKind != JsonValueKind.Array)
            {
                _warnings.Add("'Entities' di '" + target.Name + "' non è un array: ignorato.");
                return;
            }

            foreach (JsonElement item in entities.EnumerateArray())
            {
                if (item.ValueKind != JsonValueKind.Object)
                {
                    _warnings.Add("Elemento non oggetto in 'Entities' di '" + target.Name + "': ignorato.");
                    continue;
                }

                // The dispatch key is read here and read again by ReadCommon inside each reader;
                // any name other than the four handled ones falls to the default branch.
                string name = AnlsJson.GetString(item, "EntityName");
                switch (name)
                {
                    case "project":
                        // A nested project gets its own subtree through recursion, so tree depth
                        // is bounded by the JSON nesting that MaxJsonDepth already limits.
                        target.Add(ReadProject(item));
                        break;
                    case "layer":
                        target.Add(ReadLayer(item));
                        break;
                    case "point":
                        target.Add(ReadPoint(item));
                        break;
                    case "polyline":
                        target.Add(ReadPolyline(item));
                        break;
                    default:
                        // Entità non decodificate: conservate come JSON grezzo.
                        target.Add(new AnlsRawEntity { EntityName = name, Raw = item.Clone() });
                        break;
                }
            }
        }

        /// <summary>
        /// Layer fields come first, then the shared fields, Extra and child entities; a layer can
        /// contain further entities, including other layers.
        /// </summary>
        private AnlsLayer ReadLayer(JsonElement e)
        {
            AnlsLayer layer = new();
            layer.IsActive = AnlsJson.GetBool(e, "IsActive");
            layer.Opacity = AnlsJson.GetDouble(e, "Opacity");
            layer.LayerType = AnlsJson.GetInt32(e, "LayerType");
            ReadCommon(e, layer);
            layer.Extra = AnlsJson.CollectExtra(e, AnlsLayer.Keys);
            ReadEntities(e, layer);
            return layer;
        }

        /// <summary>
        /// Also used for polyline vertices, so a vertex carries the same common fields and
        /// attachments as a standalone point; points read no Entities.
        /// </summary>
        private AnlsPoint ReadPoint(JsonElement e)
        {
            AnlsPoint point = new();
            point.X = AnlsJson.GetDouble(e, "X");
            point.Y = AnlsJson.GetDouble(e, "Y");
            point.Z = AnlsJson.GetDouble(e, "Z");
            point.CS = AnlsJson.GetInt32(e, "CS");
            point.PointType = AnlsJson.GetInt32(e, "PointType");
            ReadCommon(e, point);
            point.Extra = AnlsJson.CollectExtra(e, AnlsPoint.Keys);
            return point;
        }

        private AnlsPolyline ReadPolyline(JsonElement e)
        {
            AnlsPolyline polyline = new();
            polyline.Closed = AnlsJson.GetBool(e, "Closed");
            polyline.IsArea = AnlsJson.GetBool(e, "IsArea");
            polyline.PolylineType = AnlsJson.GetInt32(e, "PolylineType");
            polyline.PolygonType = AnlsJson.GetInt32(e, "PolygonType");
            polyline.CS = AnlsJson.GetInt32(e, "CS");
            ReadCommon(e, polyline);
            polyline.Extra = AnlsJson.CollectExtra(e, AnlsPolyline.Keys);
            // Points is handled like Entities: if it is absent nothing is reported, a non-array is
            // warned about and skipped, and non-object vertices are dropped one by one while the
            // rest are kept. For example, [ {..}, 5, {..} ] yields two vertices and one warning.
            if (e.TryGetProperty("Points", out JsonElement points))
            {
                if (points.ValueKind != JsonValueKind.Array)
                {
                    _warnings.Add("'Points' della polilinea '" + polyline.Name + "' non è un array: ignorato.");
                }
                else
                {
                    foreach (JsonElement vertex in points.EnumerateArray())
                    {
                        if (vertex.ValueKind != JsonValueKind.Object)
                        {
                            _warnings.Add("Vertice non oggetto nella polilinea '" + polyline.Name + "': ignorato.");
                            continue;
                        }

                        polyline.AddVertex(ReadPoint(vertex));
                    }
                }
            }

            return polyline;
        }

        /// <summary>
        /// Fills the fields every entity shares, then its attachments; Name is assigned before the
        /// attachment checks so the warnings below can quote it.
        /// </summary>
        private void ReadCommon(JsonElement e, AnlsEntity t)
        {
            t.EntityName = AnlsJson.GetString(e, "EntityName");
            t.Oid = AnlsJson.GetInt64(e, "Oid");
            t.Identifier = AnlsJson.GetString(e, "Identifier");
            t.Name = AnlsJson.GetString(e, "Name");
            t.Description = AnlsJson.GetString(e, "Description");
            t.Code = AnlsJson.GetString(e, "Code");
            t.Tag = AnlsJson.GetString(e, "Tag");
            t.XData = AnlsJson.GetString(e, "XData");
            t.SortOrder = AnlsJson.GetInt64(e, "SortOrder");
            t.ProjectOid = AnlsJson.GetInt64(e, "ProjectOid");
            t.LayerOid = AnlsJson.GetInt64(e, "LayerOid");
            t.LayerName = AnlsJson.GetString(e, "LayerName");
            t.StrokeColor = AnlsJson.GetString(e, "StrokeColor");
            t.FillColor = AnlsJson.GetString(e, "FillColor");
            t.StrokeWidth = AnlsJson.GetDouble(e, "StrokeWidth");
            t.GnssMode = AnlsJson.GetString(e, "GnssMode");
            if (!e.TryGetProperty("Attachments", out JsonElement attachments))
                return;

            if (attachments.ValueKind != JsonValueKind.Array)
            {
                _warnings.Add("'Attachments' di '" + t.Name + "' non è un array: ignorato.");
                return;
            }

            foreach (JsonElement item in attachments.EnumerateArray())
            {
                if (item.ValueKind != JsonValueKind.Object)
                {
                    _warnings.Add("Allegato non oggetto in '" + t.Name + "': ignorato.");
                    continue;
                }

                t.AddAttachment(ReadAttachment(item));
            }
        }

        /// <summary>
        /// Recursive: an attachment may hold child Attachments, which are read by the same rules
        /// and added through AddChild.
        /// </summary>
        private AnlsAttachment ReadAttachment(JsonElement e)
        {
            AnlsAttachment attachment = new();
            attachment.Oid = AnlsJson.GetInt64(e, "Oid");
            attachment.Identifier = AnlsJson.GetString(e, "Identifier");
            attachment.FileName = AnlsJson.GetString(e, "FileName");
            attachment.HyperLink = AnlsJson.GetString(e, "HyperLink");
            attachment.MediaType = AnlsJson.GetString(e, "MediaType");
            attachment.MimeType = AnlsJson.GetString(e, "MimeType");
            attachment.Size = AnlsJson.GetInt64(e, "Size");
            attachment.Note = AnlsJson.GetString(e, "Note");
            attachment.OrderIndex = AnlsJson.GetInt32(e, "OrderIndex");
            attachment.XData = AnlsJson.GetString(e, "XData");
            attachment.EntryDate = AnlsJson.GetString(e, "EntryDate");
            attachment.RelatedIdentifier = AnlsJson.GetString(e, "RelatedIdentifier");
            attachment.RelatedEntityName = AnlsJson.GetString(e, "RelatedEntityName");
            // FileState: si accettano sia i nomi sia i valori numerici dello stato.
            string state = AnlsJson.GetString(e, "FileState");
            attachment.FileStateRaw = state;
            // The raw text is kept in FileStateRaw, while the enum is matched after trimming and
            // invariant upper-casing. " cached " and "1" both give Cached, while "5" gives
            // Unknown.
            attachment.FileState = state.Trim().ToUpperInvariant() switch
            {
                "NONE" or "0" => AnlsFileState.None,
                "CACHED" or "1" => AnlsFileState.Cached,
                "LOCAL" or "2" => AnlsFileState.Local,
                "REMOTE" or "3" => AnlsFileState.Remote,
                _ => AnlsFileState.Unknown,
            };
            attachment.Extra = AnlsJson.CollectExtra(e, AnlsAttachment.Keys);
            if (e.TryGetProperty("Attachments", out JsonElement children))
            {
                if (children.ValueKind != JsonValueKind.Array)
                {
                    _warnings.Add("'Attachments' dell'allegato '" + attachment.FileName + "' non è un array: ignorato.");
                }
                else
                {
                    foreach (JsonElement item in children.EnumerateArray())
                    {
                        if (item.ValueKind != JsonValueKind.Object)
                        {
                            _warnings.Add("Allegato figlio non oggetto in '" + attachment.FileName + "': ignorato.");
                            continue;
                        }

                        attachment.AddChild(ReadAttachment(item));
                    }
                }
            }

            return attachment;
        }
    }
}
