// Stand-in for DevExpress.XtraMap.MapControl: keeps centre and zoom, draws the vector layers'
// items in Web Mercator over a plain background (no tiles: nothing is downloaded).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Map;

namespace DevExpress.XtraMap
{
    public class CoordinatesStyle
    {
        public Font Font { get; set; }
    }

    public class NavigationPanelOptions
    {
        public CoordinatesStyle CoordinatesStyle { get; } = new CoordinatesStyle();
        public int Height { get; set; } = 60;
        public bool ShowMilesScale { get; set; } = true;
        public bool ShowScrollButtons { get; set; } = true;
        public bool ShowZoomTrackbar { get; set; } = true;
        public string XCoordinatePattern { get; set; } = "";
        public string YCoordinatePattern { get; set; } = "";
    }

    public class MapControl : Control, ISupportInitialize
    {
        double _zoom = 1;
        CoordPoint _center = new GeoPoint(0, 0);

        public MapControl()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.FromArgb(230, 234, 238);
        }

        public LayerCollection Layers { get; } = new LayerCollection();
        public NavigationPanelOptions NavigationPanelOptions { get; } = new NavigationPanelOptions();
        public MapCoordinateSystem CoordinateSystem { get; set; } = new GeoMapCoordinateSystem();
        public double MinZoomLevel { get; set; } = 1;
        public double MaxZoomLevel { get; set; } = 20;

        public CoordPoint CenterPoint { get => _center; set { _center = value ?? new GeoPoint(0, 0); Invalidate(); } }

        public double ZoomLevel
        {
            get => _zoom;
            set { _zoom = Math.Max(MinZoomLevel, Math.Min(MaxZoomLevel, value)); Invalidate(); }
        }

        public void BeginInit() { }

        public void EndInit()
        {
            foreach (var s in Storages()) { s.Items.Changed -= ItemsChanged; s.Items.Changed += ItemsChanged; }
        }

        void ItemsChanged(object sender, EventArgs e) => Invalidate();

        IEnumerable<MapItemStorage> Storages()
        {
            foreach (var l in Layers)
                if (l is VectorItemsLayer v && v.Data is MapItemStorage s) yield return s;
        }

        // Web Mercator, in pixels of a world 256·2^zoom wide.
        static PointF World(double lat, double lon, double zoom)
        {
            double size = 256 * Math.Pow(2, zoom);
            double s = Math.Sin(Math.Max(-85.05112878, Math.Min(85.05112878, lat)) * Math.PI / 180);
            double x = (lon + 180) / 360 * size;
            double y = (0.5 - Math.Log((1 + s) / (1 - s)) / (4 * Math.PI)) * size;
            return new PointF((float)x, (float)y);
        }

        /// <summary>Screen position of a geographic point at the current centre and zoom.</summary>
        public PointF ToScreen(GeoPoint p)
        {
            var c = World(_center.GetY(), _center.GetX(), _zoom);
            var w = World(p.Latitude, p.Longitude, _zoom);
            return new PointF(w.X - c.X + Width / 2f, w.Y - c.Y + Height / 2f);
        }

        /// <summary>Centres on the items of the vector layers and takes the largest zoom that shows them all.</summary>
        public void ZoomToFitLayerItems()
        {
            double minLat = double.MaxValue, maxLat = double.MinValue, minLon = double.MaxValue, maxLon = double.MinValue;
            foreach (var s in Storages())
                foreach (var item in s.Items)
                    foreach (var g in item.Extent())
                    {
                        minLat = Math.Min(minLat, g.Latitude); maxLat = Math.Max(maxLat, g.Latitude);
                        minLon = Math.Min(minLon, g.Longitude); maxLon = Math.Max(maxLon, g.Longitude);
                    }
            if (minLat > maxLat) return;
            _center = new GeoPoint((minLat + maxLat) / 2, (minLon + maxLon) / 2);
            double zoom = MaxZoomLevel;
            int w = Math.Max(50, Width - 20), h = Math.Max(50, Height - 20);
            while (zoom > MinZoomLevel)
            {
                var a = World(maxLat, minLon, zoom);
                var b = World(minLat, maxLon, zoom);
                if (b.X - a.X <= w && b.Y - a.Y <= h) break;
                zoom -= 0.25;
            }
            ZoomLevel = zoom;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (var s in Storages())
                foreach (var item in s.Items)
                    Draw(g, item);
        }

        void Draw(Graphics g, MapItem item)
        {
            switch (item)
            {
                case MapDot d when d.Location is GeoPoint gp:
                {
                    var p = ToScreen(gp);
                    float r = (float)d.Size / 2;
                    if (d.Fill != Color.Empty) using (var b = new SolidBrush(d.Fill)) g.FillEllipse(b, p.X - r, p.Y - r, 2 * r, 2 * r);
                    using (var pen = new Pen(d.Stroke, d.StrokeWidth)) g.DrawEllipse(pen, p.X - r, p.Y - r, 2 * r, 2 * r);
                    break;
                }
                case MapEllipse el:
                {
                    var ext = el.Extent();
                    var a = ToScreen(new GeoPoint(ext[1].Latitude, ext[0].Longitude));
                    var b = ToScreen(new GeoPoint(ext[0].Latitude, ext[1].Longitude));
                    var rect = RectangleF.FromLTRB(a.X, a.Y, b.X, b.Y);
                    if (el.Fill != Color.Empty) using (var br = new SolidBrush(el.Fill)) g.FillEllipse(br, rect);
                    using (var pen = new Pen(el.Stroke, el.StrokeWidth)) g.DrawEllipse(pen, rect);
                    break;
                }
                case MapPolyline pl:
                {
                    var pts = new List<PointF>();
                    foreach (var c in pl.Points) if (c is GeoPoint gp) pts.Add(ToScreen(gp));
                    if (pts.Count > 1) using (var pen = new Pen(pl.Stroke, pl.StrokeWidth)) g.DrawLines(pen, pts.ToArray());
                    break;
                }
            }
        }
    }
}
