using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Web.Script.Serialization;
using EventLoggerAndDebug;

namespace UtilityLibrary
{
    /// <summary>Address of a place from its coordinates, by a reverse-geocoding web service.</summary>
    public static class Localization
    {
        /// <summary>Service answering JSON with an "address" object for {0} = latitude, {1} = longitude.</summary>
        public static string ReverseGeocodingUrl = "https://nominatim.openstreetmap.org/reverse?format=json&lat={0}&lon={1}";

        /// <summary>Fills the parts of the address found; the others are left as they are (also when the service cannot be reached).</summary>
        public static void GetAddress(ref string postalCode, ref string cityName, ref string provinceName, ref string countryName, float latitude, float longitude)
        {
            try
            {
                using (var client = new WebClient())
                {
                    // WebClient sends no User-Agent of its own. This header names the application
                    // to the service.
                    client.Headers.Add("User-Agent", Software.NameHiStrA);
                    client.Encoding = System.Text.Encoding.UTF8;
                    // InvariantCulture writes the floats with a dot: 45.5f gives "45.5". A comma
                    // culture would give "45,5" and break the query.
                    string json = client.DownloadString(string.Format(CultureInfo.InvariantCulture, ReverseGeocodingUrl, latitude, longitude));
                    var answer = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(json);
                    object a;
                    // With no "address" object in the answer, all four values stay as passed in.
                    if (!answer.TryGetValue("address", out a))
                        return;
                    var address = (Dictionary<string, object>)a;
                    postalCode = Part(address, postalCode, "postcode");
                    cityName = Part(address, cityName, "city", "town", "village");
                    provinceName = Part(address, provinceName, "county", "state_district", "state");
                    countryName = Part(address, countryName, "country");
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged as a warning and not rethrown. Parts assigned before it
                // keep their new values.
                Logger.Log(ex, "Error in Localization>GetAddress", DebugLevel.Warning);
            }
        }

        /// <summary>
        /// Returns the first key found, in the order given, as text. With none of the keys present,
        /// the caller's value stays.
        /// </summary>
        private static string Part(Dictionary<string, object> address, string current, params string[] keys)
        {
            foreach (string key in keys)
            {
                object v;
                if (address.TryGetValue(key, out v))
                    return v.ToString();
            }
            return current;
        }
    }
}
