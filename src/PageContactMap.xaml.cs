/*
 * Shows one contact's address on a Syncfusion map. The constructor fills the name and state
 * labels. Each time the page appears, the address is geocoded off the UI thread through the Google
 * Geocoding XML endpoint, and then a map with a single pin is built on the main thread and placed
 * in Presenter. Tiles come from Google tile URLs built per request, and a separate handler opens
 * the address as a search in the browser.
 */
using System;
using System.Xml;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CYDARA.Models;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms.PancakeView;
using Syncfusion.SfMaps.XForms;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace CYDARA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageContactMap : PageBase
    {
        /// <summary>
        /// Set once in the constructor and read by the lookup, marker and browser code.
        /// </summary>
        Contact _contact;


        public PageContactMap(Contact contact)
        {
            InitializeComponent();
            SetTitle("Straßenkarte", "");

            _contact = contact;
            lblContactName.Text = _contact.fullname;
            lblWorkflowStateName.Text = _contact.contacttypename;

            // The state name is appended after " - " only when it is not blank after trimming.
            if (_contact.workflowstatename.Trim() != "")
            {
                lblWorkflowStateName.Text += " - " + _contact.workflowstatename.Trim();
            }

            ButtonMap.BackgroundColor = (Xamarin.Forms.Application.Current as App).Data.AccentColor;

        }

        protected override async void OnAppearing()
        {
            // Task.Run keeps the blocking network read in GeoLookup off the UI thread, and the map
            // controls are then created inside InvokeOnMainThreadAsync because UI elements belong
            // to the main thread. Every appearance repeats the lookup and replaces Presenter's
            // content.
            await Task.Run(async () =>
              {

                  string address = _contact.GetAddress();

                  Location loc = GeoLookup(address);

                  await Device.InvokeOnMainThreadAsync(() =>
                  {

                      ImageryLayer layer = new ImageryLayer();
                      layer.RequestTileUri += ImageryLayer_RequestTileUri;

                      LatLngBounds box = new LatLngBounds();
                      layer.LatLngBounds = box;

                      SfMaps maps = new SfMaps();
                      maps.Layers.Add(layer);

                      double lon0 = -180;
                      double lon1 = 180;

                      double lat0 = -90;
                      double lat1 = 90;

                      MapMarker mm = new MapMarker();
                      mm.Label = _contact.fullnamewithparent;
                      mm.Latitude = loc.Latitude.ToString();
                      mm.Longitude = loc.Longitude.ToString();

                      // Starting from ±180 and ±90, these tests leave all four values equal to the
                      // marker's coordinates. For a result of 48.1, 11.5, the padding below gives
                      // Northeast (48.103, 11.5) and Southwest (48.097, 11.5).
                      if (loc.Longitude > lon0) lon0 = loc.Longitude;
                      if (loc.Latitude > lat0) lat0 = loc.Latitude;

                      if (loc.Latitude < lat1) lat1 = loc.Latitude;
                      if (loc.Longitude < lon1) lon1 = loc.Longitude;

                      layer.Markers.Add(mm);

                      lat0 -= 0.003;
                      lat1 += 0.003;

                      box.Northeast = new Position(lat1, lon1);
                      box.Southwest = new Position(lat0, lon0);

                      MapMarkerSetting mms = new MapMarkerSetting();
                      mms.MarkerIcon = MapMarkerIcon.LocationPin;
                      mms.IconSize = 20;
                      mms.IconColor = Color.Red;
                      layer.MarkerSettings = mms;

                      Presenter.Content = maps;
                  });
              });

        }

        /// <summary>
        /// Called for each tile the layer needs, putting the tile's X, Y and zoom level straight
        /// into the query string.
        /// </summary>
        private void ImageryLayer_RequestTileUri(object sender, TileUriArgs e)
        {
            e.Uri = "http://mt1.google.com/vt/lyrs=m&x=" + e.X.ToString() + "&y=" + e.Y.ToString() + "&z=" + e.ZoomLevel.ToString();
        }


        private Location GeoLookup(string address)
        {

            try
            {
                string requestUri = string.Format("https://maps.googleapis.com/maps/api/geocode/xml?address={0}&key=YOUR_GOOGLE_API_KEY", Uri.EscapeDataString(address ?? ""));

                XmlDocument xmlDoc = new XmlDocument();
                // With DTD processing prohibited, a response that contains a DTD makes Load throw
                // and ends in the catch branch.
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit };
                using (XmlReader reader = XmlReader.Create(requestUri, settings))
                {
                    xmlDoc.Load(reader);
                }

                // Only the first result's lat and lng are read, parsed with the invariant culture
                // so the decimal point is read the same way under every device culture.
                if (xmlDoc.SelectSingleNode("GeocodeResponse/result/geometry/location/lat") != null)
                {
                    double latitude = double.Parse(xmlDoc.SelectSingleNode("GeocodeResponse/result/geometry/location/lat").InnerText, System.Globalization.CultureInfo.InvariantCulture);
                    double longitude = double.Parse(xmlDoc.SelectSingleNode("GeocodeResponse/result/geometry/location/lng").InnerText, System.Globalization.CultureInfo.InvariantCulture);

                    return new Location(latitude, longitude);
                }

                // No result node gives (0, 0). Any exception from the request, the parsing or a
                // missing lng node gives (90, 0), and the page then pins that point.
                return new Location(0, 0);
            }
            catch
            {
                return new Location(90, 0);
            }
        }

        /// <summary>
        /// Opens a map search for the contact's address in the system-preferred browser,
        /// independent of the geocoded position.
        /// </summary>
        private async void OnBrowser(object sender, EventArgs e)
        {
            string url = "https://www.google.de/maps/search/" + _contact.GetAddress();

            await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
        }
    }
}
