// Stand-in for the GMap.NET map control (not served; a map renderer that fetches tiles, so it is
// not rebuilt): the members AwardControl.LocatorAwardControl uses. GMapControl keeps its
// position, zoom, settings, overlays, markers and polygons as the code sets them and paints only
// a blank surface. Written from its callers only.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GMap.NET.MapProviders;

namespace GMap.NET
{
    public struct PointLatLng
    {
        public PointLatLng(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; }

        public double Lng { get; }
    }

    public enum AccessMode
    {
        ServerAndCache
    }

    public enum MouseWheelZoomType
    {
        MousePositionAndCenter
    }

    /// <summary>The map engine's process-wide settings.</summary>
    public class GMaps
    {
        public static GMaps Instance { get; } = new GMaps();

        public AccessMode Mode { get; set; }
    }
}

namespace GMap.NET.MapProviders
{
    /// <summary>A source of map tiles; the stand-in fetches none.</summary>
    public abstract class GMapProvider
    {
    }

    public class BingMapProvider : GMapProvider
    {
        public static BingMapProvider Instance { get; } = new BingMapProvider();
    }
}

namespace GMap.NET.WindowsForms
{
    public enum HelperLineOptions
    {
        DontShow
    }

    public enum ScaleModes
    {
        Integer
    }

    public enum MarkerTooltipMode
    {
        Always
    }

    public class GMapControl : UserControl
    {
        public float Bearing { get; set; }
        public bool CanDragMap { get; set; }
        public Color EmptyTileColor { get; set; }
        public bool ForceDoubleBuffer { get; set; }
        public bool GrayScaleMode { get; set; }
        public HelperLineOptions HelperLineOption { get; set; }
        public int LevelsKeepInMemmory { get; set; }
        public GMapProvider MapProvider { get; set; }
        public bool MarkersEnabled { get; set; }
        public int MaxZoom { get; set; }
        public int MinZoom { get; set; }
        public bool MouseWheelZoomEnabled { get; set; }
        public MouseWheelZoomType MouseWheelZoomType { get; set; }
        public bool NegativeMode { get; set; }
        public List<GMapOverlay> Overlays { get; } = new List<GMapOverlay>();
        public bool PolygonsEnabled { get; set; }
        public PointLatLng Position { get; set; }
        public int RetryLoadTile { get; set; }
        public bool RoutesEnabled { get; set; }
        public ScaleModes ScaleMode { get; set; }
        public Color SelectedAreaFillColor { get; set; }
        public bool ShowTileGridLines { get; set; }
        public double Zoom { get; set; }
    }

    public class GMapOverlay
    {
        public GMapOverlay(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public List<GMapMarker> Markers { get; } = new List<GMapMarker>();

        public List<GMapPolygon> Polygons { get; } = new List<GMapPolygon>();
    }

    public class GMapMarker
    {
        public GMapMarker(PointLatLng position)
        {
            Position = position;
        }

        public PointLatLng Position { get; set; }
        public string ToolTipText { get; set; }
        public MarkerTooltipMode ToolTipMode { get; set; }
        public bool IsVisible { get; set; } = true;
    }

    public class GMapPolygon
    {
        public GMapPolygon(List<PointLatLng> points, string name)
        {
            Points = points;
            Name = name;
        }

        public List<PointLatLng> Points { get; }
        public string Name { get; }
        public Brush Fill { get; set; }
        public Pen Stroke { get; set; }
    }
}

namespace GMap.NET.WindowsForms.Markers
{
    public enum GMarkerGoogleType
    {
        green,
        orange_dot
    }

    public class GMarkerGoogle : GMapMarker
    {
        public GMarkerGoogle(PointLatLng position, GMarkerGoogleType type) : base(position)
        {
            Type = type;
        }

        public GMarkerGoogleType Type { get; }
    }
}

namespace GMap.NET.WindowsForms.ToolTips
{
    // Some award controls import this namespace without using a type of it; this class gives the
    // namespace a member so those imports compile.
    public class GMapToolTip
    {
    }
}
