namespace DeviceLib
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using DeviceLib.Composite;
    using DeviceLib.Ezviz;
    using DeviceLib.FendatorSmart;

    /// <summary>
    /// The program's only door to devices: it makes them, watches their connectivity and passes
    /// each call on. The calls the program awaits run on the thread pool.
    /// </summary>
    public static class DeviceManager
    {
        /// <summary> ms between two connectivity checks of the watched devices. </summary>
        private static readonly int WATCH_INTERVAL = 2000;

        private static readonly List<Device> theWatchedDevices = new List<Device>();
        private static readonly Timer theWatchTimer = new Timer(WatchDevices, null, WATCH_INTERVAL, WATCH_INTERVAL);

        /// <summary> Gives an empty group of favourite channels. </summary>
        public static Device CreateDevice()
        {
            return new CompositeDevice(new List<Device>());
        }

        /// <summary> Gives a group whose channel i is the channel device i was made for. </summary>
        public static Device CreateDevice(List<Device> aDeviceList)
        {
            return new CompositeDevice(aDeviceList);
        }

        /// <summary>
        /// Gives a recorder, logged in (its Status tells why not). Port 0 takes the recorder's default
        /// port; channel -1 gives all channels, another value binds the device to that channel.
        /// </summary>
        public static Device CreateDevice(string anAddress, int aPort, string anUsername, string aPassword, int aChannel)
        {
            return new FendatorSmartDevice(anAddress, aPort, anUsername, aPassword, aChannel);
        }

        /// <summary>
        /// Gives the EZVIZ account connected with the token; its Status is DEVICE_TOKEN_INVALID when
        /// the token is refused.
        /// </summary>
        public static Device Login(string aTokenStr)
        {
            EzvizDevice theAccount = new EzvizDevice();
            theAccount.Connect(aTokenStr);
            if (theAccount.Status != Device.DeviceStatus.EVERYTHING_OK)
            {
                theAccount.Status = Device.DeviceStatus.DEVICE_TOKEN_INVALID;
            }

            return theAccount;
        }

        /// <summary> Puts a device under watch: its ConnectionEvent is raised when its connectivity changes. </summary>
        public static void ManageDevice(Device aDevice)
        {
            lock (theWatchedDevices)
            {
                if (!theWatchedDevices.Contains(aDevice))
                {
                    theWatchedDevices.Add(aDevice);
                }
            }
        }

        /// <summary> Takes a device off watch. </summary>
        public static void DeleteDevice(Device aDevice)
        {
            lock (theWatchedDevices)
            {
                theWatchedDevices.Remove(aDevice);
            }
        }

        private static void WatchDevices(object aState)
        {
            List<Device> theDevices;
            lock (theWatchedDevices)
            {
                theDevices = new List<Device>(theWatchedDevices);
            }

            foreach (Device theDevice in theDevices)
            {
                try
                {
                    theDevice.WatchConnectivity();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }

        public static int Play(Device aDevice, int aChannel, IntPtr aHWnd, bool anIsHD, bool anIsEnabled)
        {
            return aDevice.Play(aChannel, aHWnd, anIsHD, anIsEnabled);
        }

        public static bool Stop(Device aDevice, int aPlayId)
        {
            return aDevice.Stop(aPlayId);
        }

        public static bool SetSecretKey(Device aDevice, string aSecretKey)
        {
            return aDevice.SetSecretKey(aSecretKey);
        }

        public static Tuple<int, string> StartLiveVideoSave(Device aDevice, int aChannel, string aFilePath, bool anAddExtension)
        {
            return aDevice.StartLiveVideoSave(aChannel, aFilePath, anAddExtension);
        }

        public static Task StopLiveVideoSave(Device aDevice, int aLiveVideoId)
        {
            return Task.Run(() => aDevice.StopLiveVideoSave(aLiveVideoId));
        }

        public static int Playback(Device aDevice, int aChannel, DateTime aStartTime, DateTime aStopTime, IntPtr aHWnd, bool anIsHD, bool aMode)
        {
            return aDevice.Playback(aChannel, aStartTime, aStopTime, aHWnd, anIsHD, aMode);
        }

        public static Task StopPlayback(Device aDevice, int aPlayId)
        {
            return Task.Run(() => aDevice.StopPlayback(aPlayId));
        }

        public static Task PausePlayback(Device aDevice, int aPlayId, bool aResume)
        {
            return Task.Run(() => aDevice.PausePlayback(aPlayId, aResume));
        }

        public static string GetSnapshot(Device aDevice, int aChannel, string aFilePath, bool aBigestSize, bool aBestQuality)
        {
            return aDevice.GetSnapshot(aChannel, aFilePath, aBigestSize, aBestQuality);
        }

        public static Task IncreaseZoom(Device aDevice, int aChannel, bool aStop, int aPlayId)
        {
            return Task.Run(() => aDevice.IncreaseZoom(aChannel, aStop, aPlayId));
        }

        public static Task DecreaseZoom(Device aDevice, int aChannel, bool aStop, int aPlayId)
        {
            return Task.Run(() => aDevice.DecreaseZoom(aChannel, aStop, aPlayId));
        }

        public static Task DigitalZoom(Device aDevice, int aLeft, int aBotton, int aRight, int aTop, int aPlayId, IntPtr aHWnd)
        {
            return Task.Run(() => aDevice.DigitalZoom(aPlayId, aHWnd, aLeft, aBotton, aRight, aTop));
        }

        public static Task FocusNear(Device aDevice, int aChannel, bool aStop, int aPlayId)
        {
            return Task.Run(() => aDevice.FocusNear(aChannel, aStop, aPlayId));
        }

        public static Task FocusFar(Device aDevice, int aChannel, bool aStop, int aPlayId)
        {
            return Task.Run(() => aDevice.FocusFar(aChannel, aStop, aPlayId));
        }

        public static Task Up(Device aDevice, int aChannel, bool aStop, int aPlayId, int aSpeed)
        {
            return Task.Run(() => aDevice.Up(aChannel, aStop, aPlayId, aSpeed));
        }

        public static Task Down(Device aDevice, int aChannel, bool aStop, int aPlayId, int aSpeed)
        {
            return Task.Run(() => aDevice.Down(aChannel, aStop, aPlayId, aSpeed));
        }

        public static Task Left(Device aDevice, int aChannel, bool aStop, int aPlayId, int aSpeed)
        {
            return Task.Run(() => aDevice.Left(aChannel, aStop, aPlayId, aSpeed));
        }

        public static Task Right(Device aDevice, int aChannel, bool aStop, int aPlayId, int aSpeed)
        {
            return Task.Run(() => aDevice.Right(aChannel, aStop, aPlayId, aSpeed));
        }

        public static Task MoveToPresetPosition(Device aDevice, int aChannel, int aPosition, int aPlayId)
        {
            return Task.Run(() => aDevice.MoveToPresetPosition(aChannel, aPosition, aPlayId));
        }

        public static DateTime GetCurrentTime(Device aDevice, int aChannel)
        {
            return aDevice.GetCurrentTime(aChannel);
        }

        public static Tuple<int, string> DownloadVideo(Device aDevice, int aChannel, DateTime aStartTime, DateTime aStopTime, string aFilePath, bool anAddExtension, bool aBlock)
        {
            return aDevice.DownloadVideo(aChannel, aStartTime, aStopTime, aFilePath, anAddExtension, aBlock);
        }

        public static int GetDownloadProgress(Device aDevice, int aDownload, int aChannel)
        {
            return aDevice.GetDownloadProgress(aDownload, aChannel);
        }

        public static bool StopDownload(Device aDevice, int aFileHandle)
        {
            return aDevice.StopDownload(aFileHandle);
        }

        public static double GetChannelWidth(Device aDevice, int aChannel, bool anIsHD, int aPlayId)
        {
            return aDevice.GetChannelWidth(aChannel, anIsHD, aPlayId);
        }

        public static double GetChannelHeight(Device aDevice, int aChannel, bool anIsHD, int aPlayId)
        {
            return aDevice.GetChannelHeight(aChannel, anIsHD, aPlayId);
        }

        public static Task EnableAudio(Device aDevice, int aPlayHandle)
        {
            return Task.Run(() => aDevice.EnableAudio(aPlayHandle));
        }

        public static Task DisableAudio(Device aDevice, int aPlayHandle)
        {
            return Task.Run(() => aDevice.DisableAudio(aPlayHandle));
        }

        public static bool SetFisheyeConfig(Device aDevice, int aChannel, bool anEnabled, int aPlayId)
        {
            return aDevice.SetFisheyeConfig(aChannel, anEnabled, aPlayId);
        }

        /// <summary> Allocates a session per channel of an EZVIZ device. </summary>
        public static void SetSessionIdChannelsEzviz(Device aDevice, int aNumChannels)
        {
            (aDevice as EzvizDevice)?.AllocSessionChannels(aNumChannels);
        }

        /// <summary> Gives the cameras of an EZVIZ account; empty for other devices. </summary>
        public static List<EzvizDeviceInfo> GetEzvizDevices(Device aDevice)
        {
            EzvizDevice theAccount = aDevice as EzvizDevice;
            return theAccount == null ? new List<EzvizDeviceInfo>() : theAccount.GetEzvizDevices();
        }

        /// <summary> Selects one device of an EZVIZ account. </summary>
        public static void SetSelectedEvizDevice(Device aDevice, string aSerial)
        {
            (aDevice as EzvizDevice)?.SetSelectedEvizDevice(aSerial);
        }

        /// <summary> Adds a device to an EZVIZ account with its safe code; -1 when refused or not EZVIZ. </summary>
        public static int AddDevice(Device aDevice, string aSerial, string aSafeCode, string aFriendlyName)
        {
            EzvizDevice theAccount = aDevice as EzvizDevice;
            return theAccount == null ? -1 : theAccount.AddDevice(aSerial, aSafeCode, aFriendlyName);
        }

        /// <summary> Renames a device of an EZVIZ account; -1 when not EZVIZ. </summary>
        public static int EditDevice(Device aDevice, string aSerial, string aNewName)
        {
            EzvizDevice theAccount = aDevice as EzvizDevice;
            return theAccount == null ? -1 : theAccount.EditDevice(aSerial, aNewName);
        }

        /// <summary> Deletes a device from an EZVIZ account; -1 when not EZVIZ. </summary>
        public static int DeleteDevice(Device aDevice, string aSerial)
        {
            EzvizDevice theAccount = aDevice as EzvizDevice;
            return theAccount == null ? -1 : theAccount.DeleteDevice(aSerial);
        }
    }
}
