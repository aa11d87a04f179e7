// Stand-in for the DevExpress map layers, data providers and colorizers.
using System;
using System.Collections.ObjectModel;

namespace DevExpress.XtraMap
{
    public abstract class LayerBase
    {
        public string Name { get; set; } = "";
    }

    public class LayerCollection : Collection<LayerBase>
    {
        /// <summary>The layer of that name, or null.</summary>
        public LayerBase this[string name]
        {
            get
            {
                foreach (var l in this) if (l.Name == name) return l;
                return null;
            }
        }
    }

    public abstract class MapDataProviderBase
    {
    }

    public class MapWebRequestEventArgs : EventArgs
    {
        public MapWebRequestEventArgs(Uri uri) { Uri = uri; }

        public Uri Uri { get; }
        public string UserAgent { get; set; }
        public string Referer { get; set; }
    }

    public delegate void MapWebRequestEventHandler(object sender, MapWebRequestEventArgs e);

    /// <summary>Tile source of the OpenStreetMap layout. This stand-in downloads nothing: it builds
    /// the tile address and lets WebRequest set the request headers.</summary>
    public class OpenStreetMapDataProvider : MapDataProviderBase
    {
        public event MapWebRequestEventHandler WebRequest;

        public string TileUriTemplate { get; set; } = "https://tile.openstreetmap.org/{2}/{0}/{1}.png";

        /// <summary>The request that would fetch tile (x, y) at <paramref name="zoom"/>, after WebRequest.</summary>
        public MapWebRequestEventArgs PrepareTileRequest(int x, int y, int zoom)
        {
            var e = new MapWebRequestEventArgs(new Uri(string.Format(TileUriTemplate, x, y, zoom)));
            WebRequest?.Invoke(this, e);
            return e;
        }
    }

    public class ImageLayer : LayerBase
    {
        public MapDataProviderBase DataProvider { get; set; }
    }

    public abstract class MapColorizer
    {
    }

    public class ArgumentItemKeyProvider
    {
    }

    public enum PredefinedColorSchema { None, Palette, Grayscale, Criteria }

    public class KeyColorColorizer : MapColorizer
    {
        public ArgumentItemKeyProvider ItemKeyProvider { get; set; }
        public PredefinedColorSchema PredefinedColorSchema { get; set; }
    }

    public class VectorItemsLayer : LayerBase
    {
        public MapColorizer Colorizer { get; set; }
        public MapDataAdapterBase Data { get; set; }
    }
}
