namespace DeviceLib.Ezviz
{
	using HKNetSDKCS;
	using Newtonsoft.Json;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Globalization;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Threading;
	using System.Threading.Tasks;

	/// <summary>
	/// Represents a device (a recorder or a camera) from EZVIZ.
	/// </summary>
	public class EzvizDevice : Device
	{
		/// <summary> timeout for retrieving recordings </summary>
		private static readonly int RECORDINGS_TIMEOUT = 2000; // ms.

		/// <summary> The base address for accessing authorization related Ezviz PlatformAPIs (appSetting EzvizAuthAddress) </summary>
		public static readonly string AUTH_ADDRESS = System.Configuration.ConfigurationManager.AppSettings["EzvizAuthAddress"] ?? "https://openauth.ezvizlife.com";

		/// <summary> The base address for accessing Ezviz PlatformAPIs (appSetting EzvizPlatformAddress) </summary>
		public static readonly string PLATFORM_ADDRESS = System.Configuration.ConfigurationManager.AppSettings["EzvizPlatformAddress"] ?? "https://open.ezvizlife.com";

		/// <summary> APP_KEY from the developoer registration </summary>
		public static readonly string APP_KEY = "YOUR_APP_KEY";

		/// <summary>
		/// Static so the native message callback can fill it. It is shared by every instance, and
		/// FindFileByTime reads it and then clears it.
		/// </summary>
		private static List<EzvizRecordingInfo> theRecordingList = new List<EzvizRecordingInfo>();

		/// <summary>The call back to handle messages received from the lib.</summary>
		private static HKNetSDKCS.OpenSDK_MessageHandler MessageHandlerCallBack = new HKNetSDKCS.OpenSDK_MessageHandler(MessageHandlerCallback);

		/// <summary>The token identifying a user the using the SDK.</summary>
		private IntPtr theAccessToken = new IntPtr(0);

		/// <summary>The device retrieved from device list by serial.</summary>
		private string theSelectedSerialDevice;

		/// <summary>
		/// Flat list of cameras across all devices on the account, filtered by deviceSerial when
		/// needed. Its order defines the channel indexes used by GetChannelId.
		/// </summary>
		private List<EzvizDeviceInfo> theChannelList = new List<EzvizDeviceInfo>();

		/// <summary>
		/// anIpAddress carries the device serial, not an address. A token plus a session id mark
		/// the device as signed in without calling Connect.
		/// </summary>
		public EzvizDevice(string anIpAddress, string anAccessToken, string aSessionIdStr) : base(string.Empty, 0, string.Empty, string.Empty, 0)
		{
			this.AccessTokenStr = anAccessToken;
			this.theSelectedSerialDevice = anIpAddress;
			this.SessionIdStr = aSessionIdStr;

			this.DevVendor = DeviceVendor.EZVIZ;
			this.Status = Device.DeviceStatus.UNKNOWN_DEVICE;
			this.ConnLevel = Device.ConnectivityLevel.UNKNOWN;
			this.LoginId = -1;
			this.DefaultChannel = 0; ////Channel numbering starts from 1 in EZVIZ.
			this.IsCloud = true;
			this.StreamKey = string.Empty;

			// as Ezviz recorders do not support channel zero and extra stream playback and recording they have to be excluded
			this.SupportsZeroChannel = false;
			this.SupportsExtraStreamRecording = false;

			// Ezviz recorders do not support parallel download
			this.SupportsParallelDownloads = false;

			// LoginId is derived only when both token and session id are present; otherwise it
			// stays -1 and the device reports offline.
			if (!(string.IsNullOrEmpty(this.AccessTokenStr) || string.IsNullOrEmpty(this.SessionIdStr)))
			{
				// The id is the sum of the ASCII codes of the token and the current
				// "yyyyMMddHHmmss" stamp. For example, the token "ab" gives 97+98=195 plus the
				// stamp digits. It is always positive, so it never collides with -1.
				this.LoginId = 0;
				foreach (var b in System.Text.Encoding.ASCII.GetBytes(this.AccessTokenStr))
				{
					this.LoginId = this.LoginId + b;
				}

				System.DateTime dt2 = System.DateTime.Now;
				foreach (var b in System.Text.Encoding.ASCII.GetBytes(dt2.ToString("yyyyMMddHHmmss")))
				{
					this.LoginId = this.LoginId + b;
				}
			}

			// Short-circuit: the HTTP status check runs only when credentials produced a LoginId.
			if (this.LoginId != -1 && this.CheckConnectivity())
			{
				this.Status = Device.DeviceStatus.EVERYTHING_OK;
				this.ConnLevel = Device.ConnectivityLevel.ONLINE;
			}
			else
			{
				this.Status = Device.DeviceStatus.DEVICE_OFFLINE;
				this.ConnLevel = Device.ConnectivityLevel.OFFLINE;
			}

			// The device list must be loaded before counting, because GetEzvizDeviceInfo filters
			// theChannelList.
			this.GetEzvizDevices(anIpAddress);
			this.theDeviceInfo.NumIPChannels = this.GetEzvizDeviceInfo(anIpAddress).Count;
			// Sized count+1 so channels can be indexed from 1; slot 0 is left at 0. With 3 cameras
			// the array is [0,1,2,3].
			this.InternalChannel = new int[this.theDeviceInfo.NumAnalogChannels + this.theDeviceInfo.NumIPChannels + 1];
			for (int i = 1; i <= this.theDeviceInfo.NumAnalogChannels + this.theDeviceInfo.NumIPChannels; i++)
			{
				this.InternalChannel[i] = i;
			}
		}

		/// <summary>
		/// Returns the cameras belonging to one serial, or an empty list if none match or the query
		/// throws.
		/// </summary>
		private List<EzvizDeviceInfo> GetEzvizDeviceInfo(string aDeviceSerial)
		{
			List<EzvizDeviceInfo> list = new List<EzvizDeviceInfo>();
			try
			{
				list = (from x in this.theChannelList
						where x.deviceSerial == aDeviceSerial
						select x).ToList();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}

			return list;
		}

		/// <summary>
		/// Bare instance with no credentials; LoginId -1 keeps it disconnected until Connect
		/// succeeds.
		/// </summary>
		internal EzvizDevice() : base(string.Empty, 0, string.Empty, string.Empty, 0)
		{
			this.DevVendor = DeviceVendor.EZVIZ;
			this.Status = Device.DeviceStatus.UNKNOWN_DEVICE;

			this.LoginId = -1;
			this.DefaultChannel = 0; ////Channel numbering starts from 1 in EZVIZ.

			this.SupportsZeroChannel = false;
			this.SupportsExtraStreamRecording = false;
			this.SupportsParallelDownloads = false;
		}

		/// <summary>Signs into a server specified by the info in the properties.</summary>
		public override void Connect(string aTokenStr = null)
		{
			// Connect is a no-op when already signed in; call Disconnect first to reconnect.
			if (this.LoginId == -1)
			{
				int x = 0;
				this.AccessTokenStr = aTokenStr;
				try
				{
					// Without a token, the SDK login produces one. x is the returned token length,
					// and x <= 0 marks failure.
					if (string.IsNullOrEmpty(this.AccessTokenStr))
					{
						this.AllocSession();
						HKNetSDKCS.OpenSDK_Mid_Login(ref this.theAccessToken, ref x);
						this.LoginId = x > 0 ? this.theAccessToken.ToInt32() : -1;
						this.Status = x > 0 ? Device.DeviceStatus.EVERYTHING_OK : Device.DeviceStatus.OPERATION_FAILED;

						this.AccessTokenStr = Marshal.PtrToStringAnsi(this.theAccessToken, x);
						HKNetSDKCS.OpenSDK_SetAccessToken(this.AccessTokenStr);
					}
					else
					{
						this.AllocSession();
						HKNetSDKCS.OpenSDK_SetAccessToken(this.AccessTokenStr);
						// A supplied token is accepted only if a session was allocated, it starts
						// with "at." and it is longer than 20 characters. Nothing is verified with
						// the server here.
						this.Status = this.SessionIdStr != null && aTokenStr.StartsWith("at.") && aTokenStr.Length > 20 ? Device.DeviceStatus.EVERYTHING_OK : Device.DeviceStatus.DEVICE_NOT_CONNECTED;
					}

					if (this.Status == Device.DeviceStatus.EVERYTHING_OK)
					{
						// Replaces any earlier id with a value in 1..999999998, so a successful
						// login never leaves LoginId at -1.
						this.LoginId = new Random().Next(1, 999999999);
					}
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.StackTrace);
				}
			}
		}

		/// <summary>
		/// Refreshes Status, ConnLevel and IsOnline for the selected serial from a cloud HTTP
		/// query. Status 1 or code 20018 both count as online.
		/// </summary>
		private void UpdateStatus()
		{
			string output = DeviceLib.src.Ezviz.EzvizSDKAddon.GetStatusByHttp(PLATFORM_ADDRESS, this.AccessTokenStr, this.theSelectedSerialDevice);
			if (output.Contains("\"status\":1") || output.Contains("\"code\":\"20018\""))
			{
				// device is online and encrypted or not
				this.Status = Device.DeviceStatus.EVERYTHING_OK;
				this.ConnLevel = Device.ConnectivityLevel.ONLINE;
				this.IsOnline = true;
			}
			else
			{
				this.Status = Device.DeviceStatus.DEVICE_OFFLINE;
				this.ConnLevel = Device.ConnectivityLevel.OFFLINE;
				this.IsOnline = false;
			}
		}

		/// <summary>
		/// Only -1 counts as failure; every other result code, including service error codes, is
		/// treated as online.
		/// </summary>
		private void UpdateStatus(int aLoginError)
		{
			if (aLoginError == -1)
			{
				this.Status = Device.DeviceStatus.DEVICE_OFFLINE;
				this.ConnLevel = Device.ConnectivityLevel.OFFLINE;
			}
			else
			{
				this.Status = Device.DeviceStatus.EVERYTHING_OK;
				this.ConnLevel = Device.ConnectivityLevel.ONLINE;
			}
		}

		/// <summary>
		/// Arms the device (registers for events/alarms against a callback method).
		/// </summary>
		/// <returns>Success.</returns>
		public override bool Arm()
		{
			// NOT SUPPORTED
			return this.LoginId != -1;
		}

		/// <summary>
		/// Disarms the device (unregisters event(s)/alarm(s)).
		/// </summary>
		/// <returns>Success.</returns>
		public override bool Disarm()
		{
			return true; // NOT SUPPORTED
		}

		/// <summary>Signs out of a server.</summary>
		public override bool Disconnect()
		{
			// The session is freed only while signed in, but the SDK logout always runs.
			if (this.LoginId != -1)
			{
				this.CloseAllocation();
			}

			this.LoginId = -1;
			// After disconnect the status reads EVERYTHING_OK with UNKNOWN connectivity;
			// IsConnected is false because LoginId is -1.
			this.Status = Device.DeviceStatus.EVERYTHING_OK;
			this.ConnLevel = Device.ConnectivityLevel.UNKNOWN;
			HKNetSDKCS.OpenSDK_Logout();
			return true;
		}

		/// <summary>
		/// Runs on an SDK thread. Only message type 20 with no error is handled: it replaces the
		/// shared recording list with the parsed JSON results, and every other message is ignored.
		/// </summary>
		private static void MessageHandlerCallback(IntPtr SessionId, uint aMsgType, uint anError, string Info, IntPtr pUser)
		{
			// handling responses to async calls using this handler (call OpenSDK_SetMessageCallBackEx before any async call made)
			if (aMsgType == (uint)HKNetSDKCS.MessageType.INS_RECORD_FILE && anError == 0)
			{
				// search file result in Json format
				theRecordingList = JsonConvert.DeserializeObject<EzvizRecordingListRootObject>(Info).Results;
			}
		}

		/// <summary>
		/// Replaces SessionIdStr with a newly allocated session; the previous one is not freed
		/// here.
		/// </summary>
		private void AllocSession()
		{
			int resSize = 0;
			IntPtr pSession = new IntPtr(0);
			try
			{
				// Every session registers the same static callback, so search results from any
				// session land in theRecordingList.
				HKNetSDKCS.OpenSDK_AllocSessionEx(MessageHandlerCallBack, new IntPtr(0), out pSession, out resSize);
				this.SessionIdStr = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(pSession, resSize);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}
		}

		/// <summary>
		/// Allocates sessions for the cameras managed by the device.
		/// </summary>
		/// <returns>void.</returns>
		public override void AllocSessionChannels(int numChannels)
		{
			IntPtr pSession;
			int resSize = 0;

			// One session per channel, indexed like aChannel in Play. A failed allocation skips an
			// entry and shifts later indexes down.
			this.SessionIdStrChannels = new List<string>();

			for (int ch = 0; ch < numChannels; ch++)
			{
				pSession = new IntPtr(0);
				resSize = 0;
				try
				{
					HKNetSDKCS.OpenSDK_AllocSessionEx(MessageHandlerCallBack, new IntPtr(0), out pSession, out resSize);
					this.SessionIdStrChannels.Add(Marshal.PtrToStringAnsi(pSession, resSize));
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.StackTrace);
				}
			}
		}

		/// <summary>
		/// Counts as success when there is no session to free or the SDK frees it with result 0.
		/// </summary>
		private bool CloseAllocation()
		{
			bool retval = false;
			try
			{
				retval = string.IsNullOrEmpty(this.SessionIdStr) || HKNetSDKCS.OpenSDK_FreeSession(this.SessionIdStr) == 0;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}

			return retval;
		}

		/// <summary>
		/// Reads up to 10 pages of 250 devices (at most 2500 entries) and rebuilds theChannelList
		/// from scratch. The serial argument is not used for filtering.
		/// </summary>
		public List<EzvizDeviceInfo> GetEzvizDevices(string aDeviceSerial = null)
		{
			try
			{
				this.theChannelList.Clear();
				List<string> strlist = new List<string>();
				for (int k = 0; k < 10; k++)
				{
					// The out parameter gives the SDK's pointer, which is what gets read.
					IntPtr pDeviceInfo;
					int resSize = 0;
					HKNetSDKCS.OpenSDK_Data_GetDevList(this.AccessTokenStr, k, 250, out pDeviceInfo, out resSize);
					strlist.Add(System.Runtime.InteropServices.Marshal.PtrToStringAnsi(pDeviceInfo));
				}

				foreach (var s in strlist)
				{
					this.theChannelList.AddRange(Newtonsoft.Json.JsonConvert.DeserializeObject<DeviceListRootObject>(s).Results);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}

			return this.theChannelList;
		}

		/// <summary>
		/// Selecting a device refreshes its online status and rebuilds ChannelNameList from the
		/// cameras with that serial.
		/// </summary>
		public void SetSelectedEvizDevice(string aSelectedEzvizDev)
		{
			this.ChannelNameList = new List<Tuple<int, string>>();
			this.theSelectedSerialDevice = aSelectedEzvizDev;
			this.UpdateStatus();
			List<EzvizDeviceInfo> camerasFromSelectedDevice = (from x in this.theChannelList
															   where x.deviceSerial == aSelectedEzvizDev
															   select x).ToList();
			foreach (EzvizDeviceInfo channel in camerasFromSelectedDevice)
			{
				string name = channel.cameraName;
				// The channel number is the text between the first space and the first '@'. For
				// "Camera 3@Hall", the substring " 3" converts to 3. A name lacking either
				// character, with '@' before the space, or with no number between them maps to 1.
				int indx1 = name.IndexOf("@");
				int indx0 = name.IndexOf(" ");
				string tmp1 = null;
				if (indx1 < 0 || indx0 < 0 || indx1 < indx0)
				{
					tmp1 = "1";
				}
				else
				{
					int len = indx1 - indx0;
					tmp1 = name.Substring(indx0, len);
				}

				int channelNumber;
				this.ChannelNameList.Add(new Tuple<int, string>(int.TryParse(tmp1, out channelNumber) ? channelNumber : 1, channel.cameraName));
			}
		}

		/// <summary>Retrieves time from the device</summary>
		///
		/// <returns> Current date time.</returns>
		public override DateTime GetCurrentTime(int aChannel = -1)
		{
			// Up to 5 attempts; DateTime.MinValue is returned if none succeeds.
			DateTime dateTime = DateTime.MinValue;
			int i = 5;
			do
			{
				try
				{
					HKNetSDKCS._STREAM_TIME streamTime = new HKNetSDKCS._STREAM_TIME();
					--i;
					if (HKNetSDKCS.OpenSDK_GetOSDTime(this.SessionIdStr, out streamTime) == 0)
					{
						// The one-second pause happens only after a successful read, before the
						// OSD time is converted.
						Thread.Sleep(1000);
						dateTime = new DateTime((int)streamTime.iYear, (int)streamTime.iMonth, (int)streamTime.iDay, (int)streamTime.iHour, (int)streamTime.iMinute, (int)streamTime.iSecond);
					}
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.StackTrace);
				}
			}
			while (dateTime == DateTime.MinValue && i > 0);

			return dateTime;
		}

		public override Tuple<int, string> StartLiveVideoSave(int aChannel, string aFilePath, bool anAddExtension)
		{
			// Live recording to file is not offered; -1 with an empty path signals that.
			return new Tuple<int, string>(-1, String.Empty);
		}

		/// <summary>
		/// The friendly name is applied only when adding did not return -1. The add result is also
		/// used as the login status.
		/// </summary>
		public int AddDevice(string aSzSerial, string aSzSafeCode, string aFriendlyName)
		{
			int statusCode = -1;
			try
			{
				// aSzSafeCode should contain LowerCase(MD5(SecurityCode)) as described here https://openauth.ezvizlife.com/api-reference/doc/73?enterpriseId=null
				statusCode = DeviceLib.src.Ezviz.EzvizSDKAddon.AddDeviceByHttp(PLATFORM_ADDRESS, this.AccessTokenStr, aSzSerial, aSzSafeCode);
				this.UpdateStatus(statusCode);
				if (statusCode != -1)
				{
					this.EditDevice(aSzSerial, aFriendlyName);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}

			return statusCode;
		}

		public int EditDevice(string aSzSerial, string aSzNewName)
		{
			int statusCode = -1;
			try
			{
				statusCode = src.Ezviz.EzvizSDKAddon.SetDeviceNameByHttp(PLATFORM_ADDRESS, this.AccessTokenStr, aSzSerial, aSzNewName);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}

			return statusCode;
		}

		public int DeleteDevice(string aSelectedEzvizDev)
		{
			int statusCode = -1;
			try
			{
				statusCode = HKNetSDKCS.OpenSDK_Data_DeleteDevice(this.AccessTokenStr, aSelectedEzvizDev);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}

			return statusCode;
		}

		/// <summary>
		/// Live recording is not offered, so there is nothing to stop.
		/// </summary>
		public override void StopLiveVideoSave(int aLiveVideoId)
		{
		}

		/// <summary>
		/// Downloading recordings is not supported for EZVIZ devices.
		/// </summary>
		/// <returns> A tuple with -1 and an empty file path. </returns>
		public override async Task<Tuple<int, string>> DownloadVideoAsync(int aChannel, DateTime aStartTime, DateTime aStopTime, string aFilePath, bool anAddExtension, int aDownloadAsyncWaiting, bool aWaitForVideo = false)
		{
			Tuple<int, string> result = new Tuple<int, string>(-1, string.Empty);
			// Completes asynchronously only to satisfy the async signature; the result is always
			// -1 with an empty path.
			await Task.Delay(1);
			return result;
		}

		/// <summary>
		/// Downloading recordings is not supported for EZVIZ devices.
		/// </summary>
		/// <returns> Always null. </returns>
		public override Tuple<int, string> DownloadVideo(int channelNum, DateTime startTime, DateTime stopTime, string filePath, bool anAddExtension, bool block = false)
		{
			return null;
		}

		/// <summary>
		/// Gets the progress of downloading a given file; downloads are not supported.
		/// </summary>
		/// <param name="aDownload">file handle.</param>
		/// <param name="aChannel"></param>
		/// <returns>Always 0.</returns>
		public override int GetDownloadProgress(int aDownload, int aChannel = -1)
		{
			return 0;
		}

		public override bool StopDownload(int aFileHandle)
		{
			return false;
		}

		/// <summary>
		/// Indicates whether a device is connected.
		/// </summary>
		/// <returns>True if device is connected.</returns>
		internal override bool IsConnected
		{
			get { return this.LoginId != -1; }
		}

		/// <summary>
		/// Checks if the EZVIZ device is connected.
		/// </summary>
		/// <returns>True if connected; otherwise, false.</returns>
		public override bool CheckConnectivity()
		{
			string output = DeviceLib.src.Ezviz.EzvizSDKAddon.GetStatusByHttp(PLATFORM_ADDRESS, this.AccessTokenStr, this.theSelectedSerialDevice);
			if (output.Contains("\"status\":1") || output.Contains("\"code\":\"20018\""))
			{
				// device is online and encrypted or not
				this.ConnLevel = Device.ConnectivityLevel.ONLINE;
			}
			else
			{
				this.ConnLevel = Device.ConnectivityLevel.OFFLINE;
			}

			return this.ConnLevel == Device.ConnectivityLevel.ONLINE;
		}

		/// <summary>
		/// Maps a zero-based position among the selected device's cameras to the cloud camera id.
		/// An index past the end gives an empty string.
		/// </summary>
		private string GetChannelId(int aRealChannel)
		{
			string ret = string.Empty;
			int channelIndex = 0;
			foreach (EzvizDeviceInfo ch in this.theChannelList)
			{
				if (ch.deviceSerial == this.theSelectedSerialDevice)
				{
					if (channelIndex == aRealChannel)
					{
						return ch.cameraId;
					}

					channelIndex++;
				}
			}

			return ret;
		}

		/// <summary>Displays live video from a channel.</summary>
		///
		/// <param name="aChannel">Number of the channel.</param>
		/// <param name="anHWnd">The handle of the window where the video will be displayed.</param>
		/// <param name="anIsHD">if set to <c>true</c> if resolution must be high definition; otherwise, low definition.</param>
		///
		/// <returns>The channel number.</returns>
		public override int Play(int aChannel, IntPtr aHWnd, bool anIsHD, bool anIsEnabled)
		{
			int id = -1;
			try
			{
				// SessionIdStr is associated to the device
				// if a camera is selected restore the main session
				if (this.SessionIdStrChannels != null)
				{
					// A per-channel session is used only if one exists for this index; otherwise
					// the device session is used.
					if (this.SessionIdStrChannels.Count > 0 && this.SessionIdStrChannels.Count > aChannel)
					{
						id = HKNetSDKCS.OpenSDK_StartRealPlay(this.SessionIdStrChannels[aChannel], aHWnd, this.GetChannelId(aChannel), this.AccessTokenStr, anIsHD ? HKNetSDKCS.VideoLevel.VideoClear : HKNetSDKCS.VideoLevel.VideoSmooth, this.StreamKey, APP_KEY, 0);
					}
					else
					{
						id = HKNetSDKCS.OpenSDK_StartRealPlay(this.SessionIdStr, aHWnd, this.GetChannelId(aChannel), this.AccessTokenStr, anIsHD ? HKNetSDKCS.VideoLevel.VideoClear : HKNetSDKCS.VideoLevel.VideoSmooth, this.StreamKey, APP_KEY, 0);
					}
				}
				else
				{
					id = HKNetSDKCS.OpenSDK_StartRealPlay(this.SessionIdStr, aHWnd, this.GetChannelId(aChannel), this.AccessTokenStr, anIsHD ? HKNetSDKCS.VideoLevel.VideoClear : HKNetSDKCS.VideoLevel.VideoSmooth, this.StreamKey, APP_KEY, 0);
				}

				// Error 200002 means a connection error. A fresh device session is allocated and
				// play is tried exactly once more.
				int errCode = HKNetSDKCS.OpenSDK_GetLastErrorCode(); // 200002 == connection error
				if (errCode == 200002)
				{
					this.AllocSession();
					if (this.SessionIdStrChannels != null)
					{
						if (this.SessionIdStrChannels.Count > 0 && this.SessionIdStrChannels.Count > aChannel)
						{
							id = HKNetSDKCS.OpenSDK_StartRealPlay(this.SessionIdStr, aHWnd, this.GetChannelId(aChannel), this.AccessTokenStr, anIsHD ? HKNetSDKCS.VideoLevel.VideoClear : HKNetSDKCS.VideoLevel.VideoSmooth, this.StreamKey, APP_KEY, 0);
						}
						else
						{
							id = HKNetSDKCS.OpenSDK_StartRealPlay(this.SessionIdStr, aHWnd, this.GetChannelId(aChannel), this.AccessTokenStr, anIsHD ? HKNetSDKCS.VideoLevel.VideoClear : HKNetSDKCS.VideoLevel.VideoSmooth, this.StreamKey, APP_KEY, 0);
						}
					}
					else
					{
						id = HKNetSDKCS.OpenSDK_StartRealPlay(this.SessionIdStr, aHWnd, this.GetChannelId(aChannel), this.AccessTokenStr, anIsHD ? HKNetSDKCS.VideoLevel.VideoClear : HKNetSDKCS.VideoLevel.VideoSmooth, this.StreamKey, APP_KEY, 0);
					}
				}

				if (anIsHD)
				{
					// The resolution is re-read only when the stored size is at or below 352x288,
					// which is treated as a placeholder.
					if (this.ChannelResolutionHDList[aChannel].Item1 <= 352 || this.ChannelResolutionHDList[aChannel].Item2 <= 288) // test if the Resolution is not fake
					{
						this.ChannelResolutionHDList[aChannel] = new Tuple<double, double>(this.GetChnWidth(aChannel, anIsHD, id), this.GetChnHeight(aChannel, anIsHD, id));
					}
				}
				else
				{
					if (this.ChannelResolutionList[aChannel].Item1 <= 352 || this.ChannelResolutionList[aChannel].Item2 <= 288) // test if the Resolution is not fake
					{
						this.ChannelResolutionList[aChannel] = new Tuple<double, double>(this.GetChnWidth(aChannel, anIsHD, id), this.GetChnHeight(aChannel, anIsHD, id));
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}

			// Returns the channel, not the SDK play id, so callers identify playback by channel.
			return aChannel;
		}

		public override string GetSnapshot(int aChannel, string aFilePath, bool aBigestSize, bool aBestQuality)
		{
			// Same function is used for the snapshot
			string k = $"{aFilePath}.jpeg";
			if (HKNetSDKCS.OpenSDK_CapturePicture(this.SessionIdStr, k) == -1)
			{
				k = string.Empty;
			}

			return k;
		}

		public override bool Stop(int aPlayId)
		{
			bool retval = false;
			try
			{
				// The result reflects the last session stopped. Per-channel sessions are freed and
				// forgotten afterward, so the next Play falls back to the device session.
				retval = HKNetSDKCS.OpenSDK_StopRealPlay(this.SessionIdStr, 0) != -1;
				int retCode = HKNetSDKCS.OpenSDK_GetLastErrorCode();

				foreach (string channelSessionIdStr in this.SessionIdStrChannels)
				{
					retval = HKNetSDKCS.OpenSDK_StopRealPlay(channelSessionIdStr, 0) != -1;
					retCode = HKNetSDKCS.OpenSDK_GetLastErrorCode();
					HKNetSDKCS.OpenSDK_FreeSession(channelSessionIdStr);
				}

				// release sessions
				this.SessionIdStrChannels.Clear();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}

			return retval;
		}

		/// <summary>
		/// Performs ZOOM IN.
		/// </summary>
		/// <param name="aChannel">Channel number.</param>
		/// <param name="aStop">if set to <c>true</c> stop.</param>
		///
		public override void IncreaseZoom(int aChannel, bool aStop, int aPlayId)
		{
			try
			{
				// Zoom and focus step must be 1.
				HKNetSDKCS.OpenSDK_PTZCtrl(this.SessionIdStr, this.AccessTokenStr, this.GetChannelId(aChannel), HKNetSDKCS.PTZCommand.ZOOMIN, aStop ? HKNetSDKCS.PTZAction.STOP : HKNetSDKCS.PTZAction.START, 1, 0); // ZOOM/FOCUS STEP HAS TO BE 1
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}
		}

		/// <summary>
		/// Performs ZOOM OUT.
		/// </summary>
		/// <param name="aChannel">Channel number.</param>
		/// <param name="aStop">if set to <c>true</c> stop.</param>
		///
		public override void DecreaseZoom(int aChannel, bool aStop, int aPlayId)
		{
			try
			{
				HKNetSDKCS.OpenSDK_PTZCtrl(this.SessionIdStr, this.AccessTokenStr, this.GetChannelId(aChannel), HKNetSDKCS.PTZCommand.ZOOMOUT, aStop ? HKNetSDKCS.PTZAction.STOP : HKNetSDKCS.PTZAction.START, 1, 0); // ZOOM/FOCUS STEP HAS TO BE 1
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}
		}

		/// <summary>
		/// Moves the camera UP.
		/// </summary>
		/// <param name="aChannel">Channel number.</param>
		/// <param name="aStop">if set to <c>true</c> stop.</param>
		/// <param name="aSpeed">The speed.</param>
		///
		public override void Up(int aChannel, bool aStop, int aPlayId, int aSpeed = 5)
		{
			try
			{
				HKNetSDKCS.OpenSDK_PTZCtrl(this.SessionIdStr, this.AccessTokenStr, this.GetChannelId(aChannel), HKNetSDKCS.PTZCommand.UP, aStop ? HKNetSDKCS.PTZAction.STOP : HKNetSDKCS.PTZAction.START, aSpeed, 0);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}
		}

		/// <summary>
		/// Moves the camera DOWN.
		/// </summary>
		/// <param name="aChannel">Channel number.</param>
		/// <param name="aStop">if set to <c>true</c> stop.</param>
		/// <param name="aSpeed">The speed.</param>
		///
		public override void Down(int aChannel, bool aStop, int aPlayId, int aSpeed = 5)
		{
			try
			{
				HKNetSDKCS.OpenSDK_PTZCtrl(this.SessionIdStr, this.AccessTokenStr, this.GetChannelId(aChannel), HKNetSDKCS.PTZCommand.DOWN, aStop ? HKNetSDKCS.PTZAction.STOP : HKNetSDKCS.PTZAction.START, aSpeed, 0);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}
		}

		/// <summary>
		/// Moves the camera LEF.T
		/// </summary>
		/// <param name="aChannel">Channel number.</param>
		/// <param name="aStop">if set to <c>true</c> stop.</param>
		/// <param name="aSpeed">The speed.</param>
		///
		public override void Left(int aChannel, bool aStop, int aPlayId, int aSpeed = 5)
		{
			try
			{
				HKNetSDKCS.OpenSDK_PTZCtrl(this.SessionIdStr, this.AccessTokenStr, this.GetChannelId(aChannel), HKNetSDKCS.PTZCommand.LEFT, aStop ? HKNetSDKCS.PTZAction.STOP : HKNetSDKCS.PTZAction.START, aSpeed, 0);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}
		}

		/// <summary>
		/// Moves the camera RIGHT.
		/// </summary>
		/// <param name="aChannel">Channel number.</param>
		/// <param name="aStop">if set to <c>true</c> stop.</param>
		/// <param name="aSpeed">The speed.</param>
		///
		public override void Right(int aChannel, bool aStop, int aPlayId, int aSpeed = 5)
		{
			try
			{
				HKNetSDKCS.OpenSDK_PTZCtrl(this.SessionIdStr, this.AccessTokenStr, this.GetChannelId(aChannel), HKNetSDKCS.PTZCommand.RIGHT, aStop ? HKNetSDKCS.PTZAction.STOP : HKNetSDKCS.PTZAction.START, aSpeed, 0);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}
		}

		/// <summary>
		/// Focus near.
		/// </summary>
		/// <param name="aChannel">Channel number.</param>
		/// <param name="aStop">if set to <c>true</c> stop.</param>
		///
		public override void FocusNear(int aChannel, bool aStop, int aPlayId)
		{
			try
			{
				HKNetSDKCS.OpenSDK_PTZCtrl(this.SessionIdStr, this.AccessTokenStr, this.GetChannelId(aChannel), HKNetSDKCS.PTZCommand.FOCUSNEAR, aStop ? HKNetSDKCS.PTZAction.STOP : HKNetSDKCS.PTZAction.START, 1, 0);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}
		}

		/// <summary>
		/// Focus far.
		/// </summary>
		/// <param name="aChannel">Channel number.</param>
		/// <param name="aStop">if set to <c>true</c> stop.</param>
		///
		public override void FocusFar(int aChannel, bool aStop, int aPlayId)
		{
			try
			{
				HKNetSDKCS.OpenSDK_PTZCtrl(this.SessionIdStr, this.AccessTokenStr, this.GetChannelId(aChannel), HKNetSDKCS.PTZCommand.FOCUSFAR, aStop ? HKNetSDKCS.PTZAction.STOP : HKNetSDKCS.PTZAction.START, 1, 0);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}
		}

		/// <summary>Moves the PTZ camera to a specified preset index.</summary>
		/// <param name="aChannel">Channel number.</param>
		/// <param name="aPosition">Position number between 1 and 8.</param>
		public override void MoveToPresetPosition(int aChannel, int aPosition, int aPlayId)
		{
			try
			{
				// Addressed by serial and channel through HTTP, not through the SDK session.
				DeviceLib.src.Ezviz.EzvizSDKAddon.MoveToPresetPositionByHttp(PLATFORM_ADDRESS, this.AccessTokenStr, this.theSelectedSerialDevice, aChannel, aPosition);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}
		}

		public override void SetPositionToPresetIndex(int aChannel, int aPosition, int aPlayId) //// set preset index
		{
			try
			{
				// aPosition is not sent, so the index is chosen on the service side.
				src.Ezviz.EzvizSDKAddon.SetPositionToPresetIndexByHttp(PLATFORM_ADDRESS, this.AccessTokenStr, this.theSelectedSerialDevice, aChannel);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}
		}

		/// <summary>Provides playback of a video recording.
		/// </summary>
		///
		/// <param name="aChannel">Number of channel.</param>
		/// <param name="aStartTime">Start time.</param>
		/// <param name="aStopTime">Stop time.</param>
		/// <param name="anHWnd">Video output window.</param>
		/// <param name="anIsHD">if set to <c>true</c> High resolution.</param>
		/// <param name="aMode">Regular playback - mode true</param>
		///
		/// <returns>Playback handle used in playback controling</returns>
		public override int Playback(int aChannel, DateTime aStartTime, DateTime aStopTime, IntPtr aHWnd, bool anIsHD, bool aMode)
		{
			int playid = -1;
			try
			{
				string dateTimeFormat = @"yyyy-MM-dd HH:mm:ss";
				string startTimeStr = aStartTime.ToString(dateTimeFormat);
				string stopTimeStr = aStopTime.ToString(dateTimeFormat);
				// Times go out as local "yyyy-MM-dd HH:mm:ss" strings, and the stream key argument
				// is empty. On error 200002 a new session is allocated and play is retried once.
				playid = HKNetSDKCS.OpenSDK_StartPlayBack(this.SessionIdStr, aHWnd, this.GetChannelId(aChannel), this.AccessTokenStr, string.Empty, startTimeStr, stopTimeStr, APP_KEY, 0);
				int errCode = HKNetSDKCS.OpenSDK_GetLastErrorCode(); // 200002 == connection error
				if (errCode == 200002)
				{
					this.AllocSession();
					playid = HKNetSDKCS.OpenSDK_StartPlayBack(this.SessionIdStr, aHWnd, this.GetChannelId(aChannel), this.AccessTokenStr, string.Empty, startTimeStr, stopTimeStr, APP_KEY, 0);
					errCode = HKNetSDKCS.OpenSDK_GetLastErrorCode();
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}

			return playid;
		}

		/// <summary>Finds video recordings.</summary>
		/// <param name="aChannel">Number of the channel.</param>
		/// <param name="aStartTime">Search start time.</param>
		/// <param name="anEndTime">Search end time.</param>
		/// <param name="aRecRecordList">Search result list.</param>
		///
		/// <returns>An int.</returns>
		public override int FindFileByTime(int aChannel, DateTime aStartTime, DateTime anEndTime, ref List<Record> aRecRecordList)
		{
			int retval = -1;
			try
			{
				string dateTimeFormat = @"yyyy-MM-dd HH:mm:ss";
				string startTimeStr = aStartTime.ToString(dateTimeFormat);
				string stopTimeStr = anEndTime.ToString(dateTimeFormat);
				// 0 means the search started. Results arrive asynchronously through
				// MessageHandlerCallback, not from this call; late results of an earlier search are
				// dropped first.
				theRecordingList = new List<EzvizRecordingInfo>();
				retval = HKNetSDKCS.OpenSDK_StartSearch(this.AccessTokenStr, this.GetChannelId(aChannel), this.SessionIdStr, startTimeStr, stopTimeStr, 0);
				if (retval == 0)
				{
					// search file result in Json format
					TaskScheduler scheduler = TaskScheduler.Default;
					CancellationTokenSource tokenSource = new CancellationTokenSource();
					CancellationToken token = tokenSource.Token;
					// Spins until the callback fills the shared list or the token is cancelled; an
					// empty result is indistinguishable from one still pending.
					Task<int> searchRecordingsTask = new Task<int>(() =>
					{
						// this is ugly but no other way; this value will be set when a SDK message triggered by HKNetSDKCS.OpenSDK_StartSearch will be handled;
						while ((theRecordingList == null || theRecordingList.Count == 0) && !token.IsCancellationRequested)
						{
						}

						return theRecordingList == null ? 0 : theRecordingList.Count;
					}, token);
					searchRecordingsTask.Start(scheduler);

					// wait until result arrived; gives up after RECORDINGS_TIMEOUT
					if (!searchRecordingsTask.Wait(RECORDINGS_TIMEOUT))
					{
						// After the 2000 ms timeout, the spin is cancelled and any results present
						// so far are still read below.
						tokenSource.Cancel();
					}

					for (int i = 0; i < theRecordingList.Count; i++)
					{
						EzvizRecordingInfo cdi = theRecordingList[i];

						// note drop local time (UTC unspecified) in favour of DateTime Now because planned date will be in local timezone
						aStartTime = DateTime.ParseExact(cdi.StartTime, @"yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
						anEndTime = DateTime.ParseExact(cdi.EndTime, @"yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
						// The list position serves as the record index.
						aRecRecordList.Add(new EzvizRecord(i, EzvizRecord.RecordFileType.ALL, aStartTime, anEndTime));
					}

					// Cleared so the next search waits for fresh results rather than reusing
					// these.
					theRecordingList.Clear();
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}

			return retval;
		}

		/// <summary>Stops playback of a video recording.
		/// </summary>
		///
		/// <param name="aPlayId">Video recording playback id, returned by a call of PlayVideoFile.</param>
		///
		/// <returns>0 if successful, -1 otherwise.</returns>
		public override int StopPlayback(int aPlayId)
		{
			int retval = -1;
			try
			{
				retval = HKNetSDKCS.OpenSDK_StopPlayBack(this.SessionIdStr, 0);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}

			return retval;
		}

		/// <summary>Pauses/Unpauses playback of a video recording.
		/// </summary>
		///
		/// <param name="aPlayId">Video recording playback id, returned by a call of PlayVideoFile.</param>
		/// <param name="aResume">True to pause, False to resume.</param>
		///
		/// <returns>0 if successful, -1 otherwise.</returns>
		public override int PausePlayback(int aPlayId, bool aResume)
		{
			int retval = -1;
			try
			{
				// True pauses and false resumes, matching the parameter description above.
				if (aResume)
				{
					retval = HKNetSDKCS.OpenSDK_PlayBackPause(this.SessionIdStr);
				}
				else
				{
					retval = HKNetSDKCS.OpenSDK_PlayBackResume(this.SessionIdStr);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}

			return retval;
		}

		protected override double GetChnWidth(int aChannel, bool aHD, int aPlayId)
		{
			return -1;
		}

		/// <summary> Gets the height of the video used to display the live video. </summary>
		/// <param name="aChannel">The channel.</param>
		///
		/// <returns> Always -1. </returns>
		protected override double GetChnHeight(int aChannel, bool aHD, int aPlayId)
		{
			return -1;
		}

		/// <summary> Enables audio out. </summary>
		/// <param name="aPlayHandle">The play handle.</param>
		///
		/// <returns> True if it succeeds, false if it fails. </returns>
		public override bool EnableAudio(int aPlayHandle)
		{
			var retval = false;
			try
			{
				// set volume
				SetVolume(100);

				// temporary solution
				retval = HKNetSDKCS.OpenSDK_OpenSound(this.SessionIdStr) == 0;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}

			return retval;
		}

		/// <summary> Disables audio out</summary>
		///
		/// <param name="aPlayHandle"> Play handle.</param>
		/// <returns> True if it succeeds, false if it fails. </returns>
		public override bool DisableAudio(int aPlayHandle)
		{
			var retval = false;

			try
			{
				// temporary solution
				retval = HKNetSDKCS.OpenSDK_CloseSound(this.SessionIdStr) == 1;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}

			return retval;
		}

		/// <summary>Sets volume for live and for playback when called.</summary>
		///
		/// <param name="aVolume"> value between (0-100).</param>
		///
		/// <returns>True if it succeeds, false if it fails.</returns>
		public override bool SetVolume(short aVolume = 100)
		{
			var retCode = -1;

			try
			{
				retCode = HKNetSDKCS.OpenSDK_SetVolume(this.SessionIdStr, aVolume);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.StackTrace);
			}

			return retCode != -1;
		}

		/// <summary>
		/// Sets the secret key value.
		/// </summary>
		/// <param name="aSecretKey">Secret key.</param>
		/// <returns>Success.</returns>
		///
		public override bool SetSecretKey(string aSecretKey)
		{
			// Stored only; it takes effect as the stream key on the next Play.
			this.StreamKey = aSecretKey;
			return true;
		}

		/// <summary>
		/// Reads one page of up to 1000 devices and replaces theChannelList with it. It returns
		/// true if any entry with the selected serial is encrypted, and false when no serial is
		/// selected.
		/// </summary>
		public override bool GetEncryptStatus()
		{
			var retCode = false;

			IntPtr pDeviceInfo;
			int resSize = 0;
			// The out parameter gives the SDK's pointer.
			int nRet = HKNetSDKCS.OpenSDK_Data_GetDevList(this.AccessTokenStr, 0, 1000, out pDeviceInfo, out resSize);
			string deviceInfoString = Marshal.PtrToStringAnsi(pDeviceInfo);
			if (nRet == 0)
			{
				this.theChannelList = Newtonsoft.Json.JsonConvert.DeserializeObject<DeviceListRootObject>(deviceInfoString).Results;
				if (this.theSelectedSerialDevice != null && this.theSelectedSerialDevice != string.Empty)
				{
					foreach (EzvizDeviceInfo x in this.theChannelList)
					{
						if (x.deviceSerial.Equals(this.theSelectedSerialDevice))
						{
							retCode = retCode || x.isEncrypt == 1;
						}
					}
				}
			}

			return retCode;
		}

		public override bool SetFisheyeConfig(int aChannel, bool anEnabled, int aPlayId)
		{
			return false;
		}

		/// <summary> turns digital zoom on/off; not supported </summary>
		/// <param name="aPlayId">play handle </param>
		/// <param name="aHWnd"></param>
		/// <param name="aLeft"> (0-99)         </param>
		/// <param name="aBotton"></param>
		/// <param name="aRight"></param>
		/// <param name="aTop"></param>
		public override void DigitalZoom(int aPlayId, IntPtr aHWnd, int aLeft, int aBotton, int aRight, int aTop)
		{
			return;
		}
	}
}
