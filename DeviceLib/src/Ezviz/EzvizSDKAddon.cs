namespace DeviceLib.src.Ezviz
{
    using System;
    using System.Collections.Specialized;
    using System.Net;
    using System.Text;
    using DeviceLib.Fendator;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Calls of the EZVIZ open platform that the SDK does not offer: each is a form POST under the
    /// address passed in, with the access token (the token call takes the app key and secret).
    /// </summary>
    public static class EzvizSDKAddon
    {
        /// <summary> The code of a reply that succeeded. </summary>
        private static readonly int SUCCESS_CODE = 200;

        /// <summary> The codes that refuse a serial (no such device) or a safe code. </summary>
        private static readonly int[] REFUSED_CODES = { 20002, 20010 };

        /// <summary>
        /// Gives the body of the device's info reply, or an empty string when the request fails.
        /// </summary>
        public static string GetStatusByHttp(string anAddress, string anAccessToken, string aDeviceSerial)
        {
            return Post(anAddress, "/api/lapp/device/info", "accessToken", anAccessToken, "deviceSerial", aDeviceSerial);
        }

        /// <summary>
        /// Adds a device to the account; aSafeCode is the lower-case MD5 of its security code.
        /// Gives the reply's code, or -1 when the request fails or the serial or safe code is refused.
        /// </summary>
        public static int AddDeviceByHttp(string anAddress, string anAccessToken, string aDeviceSerial, string aSafeCode)
        {
            int theCode = Code(Post(anAddress, "/api/lapp/device/add", "accessToken", anAccessToken, "deviceSerial", aDeviceSerial, "validateCode", aSafeCode));
            return Array.IndexOf(REFUSED_CODES, theCode) >= 0 ? -1 : theCode;
        }

        /// <summary> Renames a device; gives the reply's code, or -1 when the request fails. </summary>
        public static int SetDeviceNameByHttp(string anAddress, string anAccessToken, string aDeviceSerial, string aDeviceName)
        {
            return Code(Post(anAddress, "/api/lapp/device/name/update", "accessToken", anAccessToken, "deviceSerial", aDeviceSerial, "deviceName", aDeviceName));
        }

        /// <summary> Moves a camera to a preset; gives the reply's code, or -1 when the request fails. </summary>
        public static int MoveToPresetPositionByHttp(string anAddress, string anAccessToken, string aDeviceSerial, int aChannel, int anIndex)
        {
            return Code(Post(anAddress, "/api/lapp/device/preset/move", "accessToken", anAccessToken, "deviceSerial", aDeviceSerial, "channelNo", aChannel.ToString(), "index", anIndex.ToString()));
        }

        /// <summary>
        /// Keeps a camera's position as a new preset; gives the index the platform chose, or -1.
        /// </summary>
        public static int SetPositionToPresetIndexByHttp(string anAddress, string anAccessToken, string aDeviceSerial, int aChannel)
        {
            string theBody = Post(anAddress, "/api/lapp/device/preset/add", "accessToken", anAccessToken, "deviceSerial", aDeviceSerial, "channelNo", aChannel.ToString());
            return Code(theBody) == SUCCESS_CODE ? (int)JObject.Parse(theBody)["data"]["index"] : -1;
        }

        /// <summary>
        /// Asks for an access token with the app key and secret; gives the reply, or null when the
        /// request fails.
        /// </summary>
        public static EntrustedDeviceServerResponse.EntrustedDeviceServerResponseRootObject GetAccessTokenByHttp(string anAddress, string anAppKey, string anAppSecret)
        {
            string theBody = Post(anAddress, "/api/lapp/token/get", "appKey", anAppKey, "appSecret", anAppSecret);
            return theBody == string.Empty ? null : JsonConvert.DeserializeObject<EntrustedDeviceServerResponse.EntrustedDeviceServerResponseRootObject>(theBody);
        }

        /// <summary>
        /// Posts the form of alternating names and values; gives the reply's body, or an empty
        /// string when the request fails.
        /// </summary>
        private static string Post(string anAddress, string aPath, params string[] aNamesAndValues)
        {
            try
            {
                NameValueCollection theValues = new NameValueCollection();
                for (int i = 0; i + 1 < aNamesAndValues.Length; i += 2)
                {
                    theValues.Add(aNamesAndValues[i], aNamesAndValues[i + 1] ?? string.Empty);
                }

                using (WebClient theClient = new WebClient())
                {
                    return Encoding.UTF8.GetString(theClient.UploadValues(anAddress + aPath, "POST", theValues));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                return string.Empty;
            }
        }

        /// <summary> Gives the code of a reply, or -1 when it has none. </summary>
        private static int Code(string aBody)
        {
            int theCode;
            try
            {
                return int.TryParse((string)JObject.Parse(aBody)["code"], out theCode) ? theCode : -1;
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }
}
