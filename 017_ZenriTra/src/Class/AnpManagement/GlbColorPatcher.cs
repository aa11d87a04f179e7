using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Assimp;

namespace ZenriTra.Class.AnpManagement
{
    /// <summary>
    /// Scrive un GLB correttamente colorato a partire dal file di Assimp.
    ///
    /// Strategia:
    ///  1. Legge il GLB generato da Assimp (binario).
    ///  2. Estrae il chunk JSON.
    ///  3. In ogni array "baseColorFactor" nel JSON sostituisce il valore con
    ///     il colore corretto del materiale associato a quella primitiva.
    ///     Siamo fortunati che Assimp scrive i materiali nell'ordine in cui
    ///     compaiono nella scena, quindi possiamo mapparli per indice.
    ///  4. Ricostruisce il GLB con il JSON modificato e il binario invariato.
    ///
    /// Questo approccio è identico a quello che faresti con trimesh (Python)
    /// o gltf-pipeline: manipolare il JSON mantenendo intatti i dati geometrici.
    /// </summary>
    public static class GlbColorPatcher
    {
        /// <summary>
        /// Applica in-place la patch di colore su un file GLB esistente.
        /// Il file viene sovrascritto.
        /// </summary>
        public static bool Patch(string csGlbPath, Scene cScene)
        {
            // Every exception, whether from reading, parsing or writing, becomes a false return.
            try
            {
                // 1. Leggi il GLB binario
                byte[] btGlb = File.ReadAllBytes(csGlbPath);

                // GLB header: magic(4) + version(4) + length(4) = 12 bytes
                // Chunk 0 (JSON): length(4) + type(4) + data
                // Chunk 1 (BIN):  length(4) + type(4) + data

                if (btGlb.Length < 20)
                    return false;

                // The 20-byte minimum checked above covers the 12-byte header plus the JSON
                // chunk's length and type fields.
                uint uMagic = BitConverter.ToUInt32(btGlb, 0);
                if (uMagic != 0x46546C67) // "glTF"
                    return false;

                // Leggi JSON chunk
                uint uJsonLen  = BitConverter.ToUInt32(btGlb, 12);
                uint uJsonType = BitConverter.ToUInt32(btGlb, 16);
                if (uJsonType != 0x4E4F534A) // "JSON"
                    return false;

                // The declared JSON length is used as is. If it runs past the end of the file,
                // GetString throws and Patch returns false.
                string csJson = Encoding.UTF8.GetString(btGlb, 20, (int)uJsonLen);

                // 2. Raccogli i colori dalla scena assimp per ogni materiale
                //    Assimp ha un materiale default in posizione 0 (grigio chiaro)
                //    I materiali reali iniziano da index 1 o 0 dipende dall'exporter
                List<float[]> colors = new List<float[]>();

                // Scene materials are collected in scene order, so scene material i fills the
                // (i+1)-th baseColorFactor found in the JSON.
                for (int i = 0; i < cScene.MaterialCount; i++)
                {
                    var c = cScene.Materials[i].ColorDiffuse;
                    colors.Add(new float[] { c.R, c.G, c.B, c.A });
                }

                // Aggiungi il default grigio in coda
                colors.Add(new float[] { 0.6f, 0.6f, 0.6f, 1.0f });

                // 3. Patcha ogni occorrenza di "baseColorFactor" nel JSON
                string csPatchedJson = PatchMaterialColors(csJson, colors);

                // 4. Ri-scrivi il GLB
                byte[] btNewJsonBytes = Encoding.UTF8.GetBytes(csPatchedJson);

                // Il JSON deve avere lunghezza multipla di 4 (padding con spazi)
                int nPad            = (btNewJsonBytes.Length + 3) & ~3;
                // Example: 37 bytes of JSON round up to 40, and the last 3 bytes are filled with
                // spaces.
                byte[] btNewJson    = new byte[nPad];
                Array.Copy(btNewJsonBytes, btNewJson, btNewJsonBytes.Length);
                for (int i = btNewJsonBytes.Length; i < nPad; i++)
                    btNewJson[i] = 0x20; // spazio per padding JSON

                // Il resto del file (BIN chunk) inizia subito dopo il JSON chunk
                int nBinOffset = 20 + (int)uJsonLen;
                // Everything after the original JSON chunk is carried over byte for byte,
                // including the BIN chunk header. The geometry and its offsets stay unchanged.
                int nBinLen    = btGlb.Length - nBinOffset;
                byte[] btBin  = new byte[nBinLen];
                if (nBinLen > 0)
                    Array.Copy(btGlb, nBinOffset, btBin, 0, nBinLen);

                // Calcola nuova lunghezza totale
                uint uNewTotal = (uint)(12 + 8 + btNewJson.Length + nBinLen);

                // FileMode.Create truncates the same file that was read. The whole input is
                // already in memory at this point.
                using (var fs  = new FileStream(csGlbPath, FileMode.Create))
                using (var bw  = new BinaryWriter(fs))
                {
                    // Header
                    bw.Write(0x46546C67u); // magic
                    // The version is always written as 2, whatever the input header held.
                    bw.Write((uint)2);    // version
                    // The total covers the header, the JSON chunk header and the padded JSON, plus
                    // the carried-over bytes, which already include the BIN chunk header.
                    bw.Write(uNewTotal);  // length

                    // JSON chunk
                    bw.Write((uint)btNewJson.Length);
                    bw.Write(0x4E4F534Au); // "JSON"
                    bw.Write(btNewJson);

                    // BIN chunk (se presente)
                    if (nBinLen > 0)
                        bw.Write(btBin);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Cerca nel JSON tutti i "baseColorFactor" e li sostituisce con i colori
        /// corretti nell'ordine in cui appaiono e corrispondono ai materiali Assimp.
        /// </summary>
        private static string PatchMaterialColors(string json, List<float[]> colors)
        {
            // Matching is purely textual. Any occurrence of the quoted key anywhere in the JSON
            // consumes the next colour in order.
            const string EC_KEY  = "\"baseColorFactor\"";
            StringBuilder result = new StringBuilder(json.Length + 1024);

            int nColorIdx = 0;
            int cursor    = 0;

            while (cursor < json.Length)
            {
                // Cerca il prossimo "baseColorFactor"
                int nFound = json.IndexOf(EC_KEY, cursor, StringComparison.Ordinal);

                if (nFound < 0)
                {
                    // Nessun altro trovato — aggiungi il resto e chiudi
                    result.Append(json, cursor, json.Length - cursor);
                    break;
                }

                // Copia tutto fino alla chiave esclusa
                result.Append(json, cursor, nFound - cursor);

                // Copia la chiave stessa
                result.Append(EC_KEY);

                // Ora salta il ":[" e copia fino al "]"
                int nArrayStart = nFound + EC_KEY.Length;

                // Salta spazi e `:` fino all'apertura del array
                int nBracket = nArrayStart;
                // Only whitespace and the colon are skipped. A key followed by anything else falls
                // into the else branch below.
                while (nBracket < json.Length && (json[nBracket] == ' ' || json[nBracket] == ':' ||
                       json[nBracket] == '\t' || json[nBracket] == '\n' || json[nBracket] == '\r'))
                    nBracket++;

                // Copia i caratteri tra chiave e '[' (spazi, ':')
                result.Append(json, nArrayStart, nBracket - nArrayStart);

                if (nBracket < json.Length && json[nBracket] == '[')
                {
                    // Trova la chiusura del array
                    int nClose = json.IndexOf(']', nBracket);
                    // An unterminated array ends the scan, and the remainder is copied verbatim.
                    if (nClose < 0)
                    {
                        result.Append(json, nBracket, json.Length - nBracket);
                        break;
                    }

                    // Once the colours run out, further arrays are left as they are, but the index
                    // still advances.
                    if (nColorIdx < colors.Count)
                    {
                        // Sostituisci il contenuto
                        var color = colors[nColorIdx];
                        // Invariant culture keeps the decimal point a dot. F6 fixes six decimals,
                        // e.g. 0.5 becomes 0.500000.
                        result.AppendFormat(CultureInfo.InvariantCulture,
                            "[{0:F6},{1:F6},{2:F6},{3:F6}]",
                            color[0], color[1], color[2], color[3]);
                    }
                    else
                    {
                        // Fallback: copia invariato
                        result.Append(json, nBracket, nClose - nBracket + 1);
                    }

                    nColorIdx++;
                    cursor = nClose + 1;
                }
                else
                {
                    // Copia il carattere '[' e continua
                    result.Append(json, nBracket, 1);
                    // Resuming one past the examined character guarantees progress, so the loop
                    // always ends.
                    cursor = nBracket + 1;
                }
            }

            return result.ToString();
        }
    }
}
