/*
 * A map point that holds either coordinates or an address name, each with a description.
 */
namespace CYDARA.Models
{
    public class MapAddress
    {
        public MapAddress(double lat, double lng, string description)
        {
            this.lat = lat;
            this.lng = lng;
            this.description = description;
        }

        /// <summary>
        /// Uses addressname as the location and leaves lat and lng at 0.
        /// </summary>
        public MapAddress(string addressname, string description)
        {
            this.addressname = addressname;
            this.lat = lat;
            this.lng = lng;
            this.description = description;
        }


        public string addressname { get; set; }
        public double lat { get; set; }
        public double lng { get; set; }
        public string description { get; set; }
    }
}
