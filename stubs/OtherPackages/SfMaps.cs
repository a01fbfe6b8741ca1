// Stand-in for Syncfusion's SfMaps (Syncfusion.SfMaps.XForms): a map view that keeps its layers, bounds and markers (tiles are the renderer's part).
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfMaps.XForms
{
    public enum MapMarkerIcon { LocationPin }

    public class SfMaps : View
    {
        public ObservableCollection<ImageryLayer> Layers { get; } = new ObservableCollection<ImageryLayer>();
    }

    public class ImageryLayer
    {
        public LatLngBounds LatLngBounds { get; set; }
        public ObservableCollection<MapMarker> Markers { get; } = new ObservableCollection<MapMarker>();
        public MapMarkerSetting MarkerSettings { get; set; }

        /// <summary>
        /// Nothing in this stub raises the event, unlike SfMaps, which raises it for each tile it
        /// needs so that a handler can set that tile's Uri.
        /// </summary>
        public event EventHandler<TileUriArgs> RequestTileUri;
    }

    public class TileUriArgs : EventArgs
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int ZoomLevel { get; set; }
        public string Uri { get; set; }
    }

    public class Position
    {
        public Position(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class LatLngBounds
    {
        public Position Northeast { get; set; }
        public Position Southwest { get; set; }
    }

    public class MapMarker
    {
        public string Label { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
    }

    public class MapMarkerSetting
    {
        public MapMarkerIcon MarkerIcon { get; set; }
        public double IconSize { get; set; }
        public Color IconColor { get; set; }
    }
}
