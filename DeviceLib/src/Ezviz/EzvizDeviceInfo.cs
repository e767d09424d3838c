using System.Collections.Generic;
using Newtonsoft.Json;

namespace DeviceLib.Ezviz
{
    /// <summary>
    /// One camera of an EZVIZ account, as the SDK's device list gives it; a device with several
    /// cameras appears once per camera.
    /// </summary>
    public class EzvizDeviceInfo
    {
        public string deviceSerial { get; set; }
        public string deviceId { get; set; }
        public string deviceName { get; set; }
        public string cameraId { get; set; }
        public string cameraName { get; set; }

        /// <summary>1 when the device's streams are encrypted with its safe code.</summary>
        public int isEncrypt { get; set; }

        /// <summary>1 when the device is shared with the account by another account.</summary>
        public int isShared { get; set; }
    }

    /// <summary>
    /// One page of the SDK's device list.
    /// </summary>
    public class DeviceListRootObject
    {
        [JsonProperty("data")]
        public List<EzvizDeviceInfo> Results { get; set; }
    }

    /// <summary>
    /// One recording found by a search, its times as "yyyy-MM-dd HH:mm:ss".
    /// </summary>
    public class EzvizRecordingInfo
    {
        [JsonProperty("startTime")]
        public string StartTime { get; set; }

        [JsonProperty("endTime")]
        public string EndTime { get; set; }
    }

    /// <summary>
    /// The search result the SDK delivers as message 20.
    /// </summary>
    public class EzvizRecordingListRootObject
    {
        [JsonProperty("data")]
        public List<EzvizRecordingInfo> Results { get; set; }
    }
}
