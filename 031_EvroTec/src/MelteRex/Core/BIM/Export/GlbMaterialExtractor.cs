/*
 * Converts an AutoCAD entity into a GlbMaterialData for GLB export by trying, in order, the
 * entity's own true color or ACI index, a named material from the drawing's ACAD_MATERIAL
 * dictionary, and then the layer's color, with GlbMaterialData.Default as the final fallback.
 * Material and layer lookups share one static case-insensitive dictionary, keyed with "mat:" or
 * "layer:" prefixes, which keeps entries across calls until ClearCache replaces it. ACI indices
 * become RGB through a fixed table for the basic and gray entries and an HSV approximation for
 * 10–249. Every lookup goes through the caller's Transaction on the given Database.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;

namespace MelteRex.Core.BIM.Export
{
    /// <summary>
    /// Estrae informazioni di materiale da entità AutoCAD per export GLB.
    /// Risolve: colore diretto, colore layer, materiale Rhino→AutoCAD.
    /// </summary>
    public static class GlbMaterialExtractor
    {
        // cache per evitare ricerche ripetute
        private static Dictionary<string, GlbMaterialData> _cache
            = new Dictionary<string, GlbMaterialData>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Optional sink for per-entity diagnostic lines; with ?.Invoke the interpolated message is
        /// not even built while this is null.
        /// </summary>
        public static Action<string>? DiagLog { get; set; }

        /// <summary>
        /// Replaces the dictionary rather than clearing it, keeping the OrdinalIgnoreCase comparer
        /// so "mat:Steel" and "mat:STEEL" still share one entry.
        /// </summary>
        public static void ClearCache() => _cache = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Risolve il colore/materiale di un'entità AutoCAD per il GLB.
        /// </summary>
        public static GlbMaterialData Resolve(Transaction tr, Entity entity, Database db)
        {
            // An exception in steps 1–3 is logged and falls through to the gray default rather
            // than propagating to the caller.
            try
            {
                var col     = entity.Color;        // colore effettivo (risolto da AutoCAD)
                // A null material becomes "", which step 2 skips; a null layer is treated as layer
                // "0".
                var matName = entity.Material ?? "";
                var layer   = entity.Layer ?? "0";

                DiagLog?.Invoke($"  GLB Color [{entity.Handle}] method={col.ColorMethod} " +
                                $"aci={col.ColorIndex} mat='{matName}' layer='{layer}'");

                // ---- 1. Colore diretto sull'entità (True Color o ACI != ByLayer) ----
                if (col.ColorMethod == ColorMethod.ByColor)
                {
                    DiagLog?.Invoke($"    → TrueColor RGB=({col.Red},{col.Green},{col.Blue})");
                    // A direct true color wins over any named material, but the material name is
                    // still carried into MaterialName.
                    return FromRgb(col.Red, col.Green, col.Blue, matName);
                }
                // ACI 256 and 0 mean inherit, so they fall through to steps 2 and 3; ByBlock
                // therefore resolves against the entity's own layer.
                if (col.ColorMethod == ColorMethod.ByAci
                    && col.ColorIndex != 256   // 256 = ByLayer
                    && col.ColorIndex != 0)    // 0 = ByBlock
                {
                    // For example ACI 1 gives (255,0,0); indices 10–249 go through the HSV
                    // approximation.
                    var (ar, ag, ab) = AciToRgb(col.ColorIndex);
                    DiagLog?.Invoke($"    → ACI {col.ColorIndex} → RGB=({ar},{ag},{ab})");
                    return FromRgb(ar, ag, ab, matName);
                }

                // ---- 2. Materiale nominato (da Rhino→AnPoint) ----
                if (!string.IsNullOrEmpty(matName) && matName != "Global"
                    && matName != "ByLayer" && matName != "ByBlock")
                {
                    // A null result (no dictionary, no entry, or an error) lets the layer color
                    // decide instead.
                    var m = ResolveMaterialByName(tr, db, matName);
                    if (m != null)
                    {
                        DiagLog?.Invoke($"    → Material '{matName}'");
                        return m;
                    }
                }

                // ---- 3. Colore del layer ----
                var layerRgb = ResolveLayerColor(tr, db, layer);
                if (layerRgb.HasValue)
                {
                    DiagLog?.Invoke($"    → Layer '{layer}' RGB=({layerRgb.Value.r},{layerRgb.Value.g},{layerRgb.Value.b})");
                    return FromRgb(layerRgb.Value.r, layerRgb.Value.g, layerRgb.Value.b, matName);
                }
            }
            catch (Exception ex)
            {
                DiagLog?.Invoke($"    → ECCEZIONE: {ex.Message}");
            }

            // ---- 4. Fallback: grigio neutro ----
            DiagLog?.Invoke($"    → Fallback grigio");
            return GlbMaterialData.Default;
        }

        // ────────────────────────────────────────────────────────────
        // RISOLUZIONE PER NOME MATERIALE
        // ────────────────────────────────────────────────────────────

        private static GlbMaterialData? ResolveMaterialByName(Transaction tr, Database db, string matName)
        {
            // Cache lookup prima di aprire qualsiasi oggetto
            var ck = $"mat:{matName}";
            // Only successful resolutions are stored, so a missing material is looked up again on
            // every call.
            if (_cache.TryGetValue(ck, out var cached)) return cached;

            try
            {
                // Cerca il materiale in ACAD_MATERIAL dictionary
                var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
                if (!nod.Contains("ACAD_MATERIAL")) return null;

                var matDict = (DBDictionary)tr.GetObject(nod.GetAt("ACAD_MATERIAL"), OpenMode.ForRead);
                if (!matDict.Contains(matName)) return null;

                // Read through dynamic, so each property is bound by name at run time; a missing
                // member throws, and the inner try blocks keep the defaults below.
                var mat = (dynamic)tr.GetObject(matDict.GetAt(matName), OpenMode.ForRead);

                // Diffuso RGB dal materiale AutoCAD
                byte r = 128, g = 128, b = 128;
                // Defaults used for any value that can't be read: mid gray, roughness 0.8, not
                // metallic.
                float roughness = 0.8f ;
                float metallic  = 0f;
                try
                {
                    dynamic diff = mat.Diffuse.Color.Color;
                    r = diff.Red;
                    g = diff.Green;
                    b = diff.Blue;
                }
                catch { }

                // Glossiness is a percentage: glossiness 70 gives 1 − 0.7 = 0.3 roughness, and the
                // clamp below turns 100 into 0.05 instead of 0.
                try
                {
                    // Glossiness speculare in percentuale: 100 = lucido
                    roughness = 1f - (float)(double)mat.Specular.Glossiness * 0.01f;
                }
                catch { }

                try
                {
                    // Fattore speculare alto = metallico
                    dynamic spec = mat.Specular.Color;
                    double specVal = (double)spec.Factor;
                    // Metallic is all or nothing here: a specular factor of 0.6 yields 0.3, a
                    // factor of 0.5 yields 0.
                    metallic = specVal > 0.5 ? 0.3f : 0f;
                }
                catch { }

                // The name comes only from the diffuse RGB, e.g. (255,128,0) gives "MAT_FF8000",
                // so two materials with the same diffuse color share Name while MaterialName tells
                // them apart.
                var name = $"{r:X2}{g:X2}{b:X2}";
                var result = new GlbMaterialData
                {
                    R = r / 255f, G = g / 255f, B = b / 255f, Alpha = 1f,
                    Name = $"MAT_{name}", MaterialName = matName,
                    Roughness = Math.Clamp(roughness, 0.05f, 1f),
                    Metallic  = Math.Clamp(metallic, 0f, 1f)
                };
                _cache[ck] = result;
                return result;
            }
            catch { return null; }
        }

        // ────────────────────────────────────────────────────────────
        // RISOLUZIONE COLORE LAYER
        // ────────────────────────────────────────────────────────────

        private static (byte r, byte g, byte b)? ResolveLayerColor(
            Transaction tr, Database db, string layerName)
        {
            // Layer colors are cached as GlbMaterialData; on a hit the 0–1 floats are scaled back
            // to bytes.
            var ck = $"layer:{layerName}";
            if (_cache.TryGetValue(ck, out var cached))
                return ((byte)(cached.R * 255), (byte)(cached.G * 255), (byte)(cached.B * 255));

            try
            {
                var lt  = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                // An unknown layer returns null, so Resolve ends at the gray default.
                if (!lt.Has(layerName)) return null;

                var ltr = (LayerTableRecord)tr.GetObject(lt[layerName], OpenMode.ForRead);
                var col = ltr.Color;

                byte r, g, b;
                // Any other color method on the layer (ByLayer, ByBlock and so on) returns null
                // and nothing is cached.
                if (col.ColorMethod == ColorMethod.ByColor)
                {
                    r = col.Red; g = col.Green; b = col.Blue;
                }
                else if (col.ColorMethod == ColorMethod.ByAci)
                {
                    (r, g, b) = AciToRgb(col.ColorIndex);
                }
                else return null;

                var name = $"{r:X2}{g:X2}{b:X2}";
                // Only the RGB fields of this entry are read back, so roughness and metallic are
                // left unset.
                _cache[ck] = new GlbMaterialData
                {
                    R = r / 255f, G = g / 255f, B = b / 255f, Alpha = 1f,
                    Name = $"MAT_{name}", MaterialName = ""
                };
                return (r, g, b);
            }
            catch { return null; }
        }

        // ────────────────────────────────────────────────────────────
        // UTILITÀ
        // ────────────────────────────────────────────────────────────

        private static GlbMaterialData FromRgb(byte r, byte g, byte b, string matName)
        {
            var name = $"{r:X2}{g:X2}{b:X2}";
            // Every color-derived material (steps 1 and 3) gets the same fixed roughness 0.7 and
            // metallic 0.
            return new GlbMaterialData
            {
                R = r / 255f, G = g / 255f, B = b / 255f, Alpha = 1f,
                Name = $"MAT_{name}", MaterialName = matName ?? "",
                // Parametri Gltf per tipo materiale
                Roughness = 0.7f, Metallic = 0f
            };
        }

        /// <summary>Converte indice colore AutoCAD (ACI 1–255) in RGB.</summary>
        private static (byte r, byte g, byte b) AciToRgb(short aci)
        {
            // Standard ACI: 1-9 basic, 10-249 palette, 250-255 grayscales
            switch (aci)
            {
                // Index 0 is excluded on the entity path, but a layer color in ByAci mode can
                // still reach it.
                case 0:   return (0, 0, 0);
                case 1:   return (255, 0, 0);
                case 2:   return (255, 255, 0);
                case 3:   return (0, 255, 0);
                case 4:   return (0, 255, 255);
                case 5:   return (0, 0, 255);
                case 6:   return (255, 0, 255);
                case 7:   return (255, 255, 255);
                case 8:   return (65, 65, 65);
                case 9:   return (128, 128, 128);
                case 250: return (51, 51, 51);
                case 251: return (80, 80, 80);
                case 252: return (105, 105, 105);
                case 253: return (130, 130, 130);
                case 254: return (190, 190, 190);
                case 255: return (255, 255, 255);
                // Any index not listed above, including out-of-range ones, goes to the palette
                // approximation.
                default:  return AciPalette(aci);
            }
        }

        /// <summary>
        /// Approssimazione della palette ACI 10–249.
        /// La palette è organizzata in 24 hue × 10 lightness.
        /// </summary>
        private static (byte r, byte g, byte b) AciPalette(short aci)
        {
            // Indices outside 10–249, such as 256 or negatives, get mid gray.
            if (aci < 10 || aci > 249) return (128, 128, 128);

            // Each block of ten indices is one hue; for example ACI 23 gives idx 13, hue 1 (15°),
            // light 3.
            int idx   = aci - 10;
            int hue   = idx / 10;       // 0–23 → 15° steps
            int light = idx % 10;       // 0–9  → 10 luminosità

            float h   = hue * 15f;      // gradi
            // Light 0–4 raises saturation from 0 to 1 at full value (light 0 is white); light 5–9
            // keeps saturation 1 and lowers value from 1.0 to 0.2.
            float s   = light < 5 ? light * 0.25f : 1f;
            float v   = light < 5 ? 1f : 1f - (light - 5) * 0.2f;

            return HsvToRgb(h, s, v);
        }

        /// <summary>
        /// Standard HSV to RGB, with h in degrees and s and v in 0–1.
        /// </summary>
        private static (byte r, byte g, byte b) HsvToRgb(float h, float s, float v)
        {
            // Wraps the hue into [0,360); palette hues only reach 23 × 15 = 345.
            h = h % 360f;
            float c = v * s;
            // x is the middle component; at h = 15, |0.25 − 1| = 0.75, so x = 0.25c.
            float x = c * (1f - MathF.Abs((h / 60f) % 2f - 1f));
            float m = v - c;

            float r1, g1, b1;
            if      (h < 60f)  { r1 = c; g1 = x; b1 = 0; }
            else if (h < 120f) { r1 = x; g1 = c; b1 = 0; }
            else if (h < 180f) { r1 = 0; g1 = c; b1 = x; }
            else if (h < 240f) { r1 = 0; g1 = x; b1 = c; }
            else if (h < 300f) { r1 = x; g1 = 0; b1 = c; }
            else               { r1 = c; g1 = 0; b1 = x; }

            // Casts truncate: for ACI 23, c = 0.75, x = 0.1875 and m = 0.25, giving (255, 0.4375 ×
            // 255 → 111, 0.25 × 255 → 63).
            return (
                (byte)((r1 + m) * 255),
                (byte)((g1 + m) * 255),
                (byte)((b1 + m) * 255)
            );
        }
    }
}
