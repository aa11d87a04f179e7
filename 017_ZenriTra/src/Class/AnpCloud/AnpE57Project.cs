using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZenriTra.Class.AnpCloud
{
    /// <summary>
    /// Rappresenta un singolo E57 impilato nella sweep.
    /// </summary>
    public class AnpE57Part
    {
        /// <summary>
        /// The JSON names are fixed by these attributes, so renaming a property does not change the
        /// file format.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Vettore di traslazione in METRI rispetto al'origin del layout di ricoh 360.
        /// </summary>
        [JsonProperty("sweep")]
        public AnpE57Point3d Sweep { get; set; }

        /// <summary>
        /// Nome del file .anpe57 (senza path) nella stessa cartella del .json.
        /// </summary>
        [JsonProperty("cloud")]
        public string CloudFile { get; set; }

        /// <summary>
        /// Nome del file .las (senza path) nella stessa cartella del .json.
        /// Può essere null se la conversione LAS non è disponibile.
        /// </summary>
        [JsonProperty("las")]
        public string LasFile { get; set; }

        /// <summary>
        /// This is false when the key is missing from the JSON.
        /// </summary>
        [JsonProperty("cloudVisible")]
        public bool CloudVisible { get; set; }
    }

    /// <summary>
    /// Coordinate 3D semplici serializzabili in JSON.
    /// </summary>
    public class AnpE57Point3d
    {
        /// <summary>
        /// Newtonsoft.Json uses the parameterless constructor when present, then sets X, Y and Z.
        /// </summary>
        public AnpE57Point3d() { }

        public AnpE57Point3d(double dX, double dY, double dZ)
        {
            X = dX;
            Y = dY;
            Z = dZ;
        }

        [JsonProperty("X")]
        public double X { get; set; }

        [JsonProperty("Y")]
        public double Y { get; set; }

        [JsonProperty("Z")]
        public double Z { get; set; }
    }

    /// <summary>
    /// Radice del file .json compagno di un progetto E57.
    /// </summary>
    public class AnpE57Project
    {
        [JsonProperty("parts")]
        public List<AnpE57Part> Parts { get; set; }

        /// <summary>
        /// Parts starts empty, so a new project serialises parts as an empty array rather than
        /// null.
        /// </summary>
        public AnpE57Project()
        {
            Parts = new List<AnpE57Part>();
        }
    }
}
