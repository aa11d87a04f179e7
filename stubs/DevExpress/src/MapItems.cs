// Stand-in for the DevExpress map coordinates and vector items (GeoPoint, MapDot, MapEllipse,
// MapPolyline, MapItemStorage): items kept in memory and drawn by the MapControl stand-in.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using DevExpress.Map;

namespace DevExpress.Map
{
    public abstract class CoordPoint
    {
        public abstract double GetX();
        public abstract double GetY();
    }
}

namespace DevExpress.XtraMap
{
    /// <summary>Geographic point, degrees.</summary>
    public class GeoPoint : CoordPoint
    {
        public GeoPoint() { }
        public GeoPoint(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }

        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public override double GetX() => Longitude;
        public override double GetY() => Latitude;
        public override string ToString() => $"{Latitude:F8}, {Longitude:F8}";
    }

    public class CoordPointCollection : Collection<CoordPoint>
    {
    }

    public abstract class MapCoordinateSystem
    {
    }

    public class GeoMapCoordinateSystem : MapCoordinateSystem
    {
    }

    public abstract class MapItem
    {
        public Color Stroke { get; set; } = Color.Black;
        public Color Fill { get; set; } = Color.Empty;
        public int StrokeWidth { get; set; } = 1;

        /// <summary>The geographic points that bound the item (for zoom to fit).</summary>
        internal abstract GeoPoint[] Extent();
    }

    /// <summary>A dot of Size pixels at Location.</summary>
    public class MapDot : MapItem
    {
        public CoordPoint Location { get; set; }
        public double Size { get; set; } = 5;

        internal override GeoPoint[] Extent() => Location is GeoPoint g ? new[] { g } : new GeoPoint[0];
    }

    /// <summary>An ellipse on the ground: centre and radii in kilometres.</summary>
    public class MapEllipse : MapItem
    {
        public GeoPoint Center { get; private set; }
        public double RadiusXKm { get; private set; }
        public double RadiusYKm { get; private set; }

        /// <summary>Ellipse centred on <paramref name="center"/>, reaching <paramref name="width"/> km east-west and
        /// <paramref name="height"/> km north-south from the centre.</summary>
        public static MapEllipse CreateByCenter(MapCoordinateSystem coordinateSystem, CoordPoint center, double width, double height)
        {
            var c = center as GeoPoint ?? new GeoPoint(center.GetY(), center.GetX());
            return new MapEllipse { Center = c, RadiusXKm = width, RadiusYKm = height };
        }

        internal override GeoPoint[] Extent()
        {
            double dLat = RadiusYKm / 111.32, dLon = RadiusXKm / (111.32 * Math.Max(1e-6, Math.Cos(Center.Latitude * Math.PI / 180)));
            return new[] { new GeoPoint(Center.Latitude - dLat, Center.Longitude - dLon), new GeoPoint(Center.Latitude + dLat, Center.Longitude + dLon) };
        }
    }

    public class MapPolyline : MapItem
    {
        public CoordPointCollection Points { get; set; } = new CoordPointCollection();

        internal override GeoPoint[] Extent()
        {
            var list = new System.Collections.Generic.List<GeoPoint>();
            foreach (var p in Points) if (p is GeoPoint g) list.Add(g);
            return list.ToArray();
        }
    }

    public class MapItemCollection : Collection<MapItem>
    {
        internal event EventHandler Changed;

        protected override void InsertItem(int index, MapItem item) { base.InsertItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void SetItem(int index, MapItem item) { base.SetItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public abstract class MapDataAdapterBase
    {
    }

    /// <summary>In-memory store of the vector items of a layer.</summary>
    public class MapItemStorage : MapDataAdapterBase
    {
        public MapItemCollection Items { get; } = new MapItemCollection();
    }
}
