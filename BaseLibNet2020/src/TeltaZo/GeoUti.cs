/*
 * Wraps Google Maps web services: forward geocoding of an address to a coordinate, reverse
 * geocoding of a coordinate to address parts, and download of a static map image with markers.
 * Each call builds a request URL and fetches it with WebClient; the geocoding calls then parse the
 * JSON with Json.Decode and read it through dynamic. Reverse geocoding and map download read
 * relayUrl, which looks up DaltaraGlobal.Current again on every access. The geocoding methods turn
 * any exception into null, while GetMap lets exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Web.Helpers;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

namespace TeltaZo
{
    public static class GeoUti
    {
        /// <summary>
        /// Returns null when there is no current DaltaraGlobal. Callers then go straight to the
        /// public endpoint instead of the relay.
        /// </summary>
        static string relayUrl
        {
            get
            {
                DaltaraGlobal current = DaltaraGlobal.Current;
                if (current == null) return null;
                return current.CUrl;
            }
        }

        #region geocoding
        /// <summary>
        /// Coordinate pair used as the result of Geocoding and as an input to GeocodingReverse.
        /// </summary>
        public class Location
        {
            public Decimal latitude;
            public Decimal longitude;
            public Location() { }
            public Location(Decimal latitude, Decimal longitude)
            {
                this.latitude = latitude;
                this.longitude = longitude;
            }
        }
        public static Location Geocoding(string address)
        {
            // Always queries the public endpoint and never the relay; a missing first result, a
            // failed download or bad JSON all end in the catch, so callers get null rather than an
            // exception.
            try
            {
                string uri = "http://maps.googleapis.com/maps/api/geocode/json" + "?sensor=false&address=" + WebUtility.UrlEncode(address);

                object obj = Json.Decode(
                new WebClient().DownloadString(uri));

                Location Loc = new Location();

                // Only the first match is used; Convert.ToDecimal turns the decoded JSON number
                // into a decimal.
                Loc.latitude = Convert.ToDecimal(((dynamic)obj).results[0].geometry.location.lat);
                Loc.longitude = Convert.ToDecimal(((dynamic)obj).results[0].geometry.location.lng);
                return Loc;
            }
            catch { return null; }
        }
        /// <summary>
        /// Each Long/Short pair is filled from the long_name and short_name of the matching address
        /// component; a field stays null when the response has no component of that kind.
        /// </summary>
        public class Address
        {
            #region items
            public string countryLong;
            public string countryShort;

            public string administrative_area_level_1Long;
            public string administrative_area_level_1Short;

            public string administrative_area_level_2Long;
            public string administrative_area_level_2Short;


            public string locality;
            public string postal_code;
            public string route;
            public string street_number;
            #endregion
        }
        public static Address GeocodingReverse(Location loc)
        {
            return GeocodingReverse(loc.latitude, loc.longitude);
        }
        public static Address GeocodingReverse(Decimal latitude, Decimal longitude)
        {
            try
            {
                Address i = new Address();
                string locationXY;
                // When there is a relay, the query string is appended to the relay URL instead of
                // the public endpoint, and the whole URL goes as the "uri" argument to
                // SrpcC.EventService2. Its string result is parsed exactly like a direct download.
                if (relayUrl == null)
                {
                    // InvariantCulture keeps '.' as the decimal separator, so a culture using ','
                    // cannot break the latlng pair.
                    string uri = "http://maps.googleapis.com/maps/api/geocode/json" + "?sensor=false&latlng="
                        + latitude.ToString(CultureInfo.InvariantCulture) + "," + longitude.ToString(CultureInfo.InvariantCulture);

                    locationXY = new WebClient().DownloadString(uri);

                }
                else
                {
                    string uri = relayUrl + "?sensor=false&latlng="
                        + latitude.ToString(CultureInfo.InvariantCulture) + "," + longitude.ToString(CultureInfo.InvariantCulture);
                    locationXY = DaltaraGlobal.Current.SrpcC.EventService2<string>(new _arguments().eadd("uri", uri));
                }
                object obj = Json.Decode(
                        locationXY);
                // Only the first, most specific result is read.
                if (((dynamic)obj).results[0] == null) return null;
                foreach(var line in ((dynamic)obj).results[0].address_components)
                {
                    // Only the first type of each component is matched, and components of unlisted
                    // types are skipped; if two components share a type, the later one overwrites
                    // the earlier.
                    switch ((string)line.types[0])
                    {
                        case "street_number":
                            i.street_number = line.long_name;
                            break;
                        case "route":
                            i.route = line.long_name;
                            break;
                        case "locality":
                            i.locality = line.long_name;
                            break;
                        case "administrative_area_level_2":
                            i.administrative_area_level_2Long = line.long_name;
                            i.administrative_area_level_2Short = line.short_name;
                            break;
                        case "administrative_area_level_1":
                            i.administrative_area_level_1Long = line.long_name;
                            i.administrative_area_level_1Short = line.short_name;
                            break;
                        case "country":

                            i.countryLong = line.long_name;
                            i.countryShort = line.short_name;
                            break;
                        case "postal_code":

                            i.postal_code = line.long_name;
                            break;
                    }
                }
                return i;
            }
            catch { return null; }
        }
        #endregion


        #region map
        public enum Format
        {
            [Name("Png")]
            Png,
            [Name("Png8")]
            Png8,
            [Name("Png32")]
            Png32,
            [Name("Gif")]
            Gif,
            [Name("Jpg")]
            Jpg,
            [Name("Jpg-Baseline")]
            JpgBaseline
        }

        public enum MapType
        {
            [Name("Roadmap")]
            Roadmap,
            [Name("Satellite")]
            Satellite,
            [Name("Hybrid")]
            Hybrid,
            [Name("Terrain")]
            Terrain,
        }

        /// <summary>
        /// Width and height default to 500 pixels. A zoom of 0 is sent as is, and markers may be
        /// null.
        /// </summary>
        public class MapInfo
        {
            public decimal lat;
            public decimal lon;

            public int width = 500;
            public int height = 500;

            public int zoom = 0;

            public MapType mapType;
            public Format format = Format.Png;

            public List<Marker> markers;
        }

        public class Marker
        {
            public enum Size
            {
                [Name("Tiny")]
                Tiny,

                [Name("Mid")]
                Mid,

                [Name("Small")]
                Small
            }

            /// <summary>
            /// The default '\0' means no label is sent.
            /// </summary>
            public char label;
            public decimal lat;
            public decimal lon;
            public Size size = Size.Small;

            /// <summary>
            /// Only R, G and B go into the request; alpha is dropped.
            /// </summary>
            public Color color = Color.Red;

        }

        public static Image GetMap(MapInfo mapInfo)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("http://maps.googleapis.com/maps/api/staticmap?");
            // Decimals are written with InvariantCulture so the center always uses '.' separators.
            sb.Append(String.Format(CultureInfo.InvariantCulture, "center={0},{1}", mapInfo.lat, mapInfo.lon));


            // Width and Height

            if (mapInfo.width > 640 || mapInfo.height > 640)
            {
                // Scales both sides by the same factor so the longer side becomes 640 and the
                // aspect ratio is kept. For example, 1000x500 gives t = 0.64 and 640x320. The int
                // cast truncates, and the scaled values are written back into mapInfo.
                var maxSize = Math.Max(mapInfo.width, mapInfo.height);
                var t = 640.0 / maxSize;

                mapInfo.width = (int)(mapInfo.width * t);
                mapInfo.height = (int)(mapInfo.height * t);

                sb.Append("&size=" + mapInfo.width + "x" + mapInfo.height);
            }
            else
            {
                sb.Append(String.Format("&size={0}x{1}", mapInfo.width, mapInfo.height));
            }

            // String.Format writes enum values by member name, such as "Roadmap", rather than
            // through the Name attribute.
            sb.Append(String.Format("&zoom={0}", mapInfo.zoom));

            sb.Append(String.Format("&maptype={0}", mapInfo.mapType));

            // The relay only adds a wuri parameter here; the image is still fetched from the
            // public URL.
            if (relayUrl != null) sb.Append(String.Format("&wuri={0}", relayUrl));
            if (mapInfo.markers != null)
            {
                foreach (var marker in mapInfo.markers)
                {
                    // Every marker becomes its own markers parameter. "%7C" is the URL-encoded '|'
                    // that separates the marker's style entries.
                    sb.Append(String.Format("&markers="));

                    // Color (Red default)
                    sb.Append(String.Format("color:0x{0}%7C", String.Format("{0:X2}{1:X2}{2:X2}", marker.color.R, marker.color.G, marker.color.B)));

                    // Size (Small default)
                    sb.Append(String.Format("size:{0}%7C", marker.size));

                    // Label;
                    if (marker.label != '\0')
                        sb.Append(String.Format("label:{0}%7C", marker.label));

                    // Location (required)
                    sb.Append(String.Format(CultureInfo.InvariantCulture, "{0},{1}", marker.lat, marker.lon));
                }
            }

            using (MemoryStream ms = new MemoryStream(new WebClient().DownloadData(sb.ToString())))
            {
                using (Image img = Image.FromStream(ms))
                {
                    // The Bitmap copy lets the returned image outlive the stream and the source
                    // Image, both disposed when the using blocks end; GDI+ needs an image's source
                    // stream to stay open while the image is in use.
                    return new Bitmap(img);
                }
            }
        }
        #endregion
    }
}
