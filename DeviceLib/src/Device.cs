using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DeviceLib.Events;

namespace DeviceLib
{
    /// <summary>
    /// The abstract base of every device (a recorder, a camera, a cloud account or a group of
    /// favourite channels). The program reaches it only through DeviceManager.
    /// </summary>
    public abstract class Device
    {
        /// <summary>
        /// The first six values follow the order of BradaTo.ViewModel.DeviceStatus.Statuses, which
        /// is indexed with them.
        /// </summary>
        public enum DeviceStatus
        {
            EVERYTHING_OK,
            WRONG_CREDENTIALS,
            ACCOUNT_BLOCKED,
            DEVICE_OFFLINE,
            MAX_USERS,
            UNKNOWN_DEVICE,
            DEVICE_NOT_CONNECTED,
            OPERATION_FAILED,
            DEVICE_TOKEN_INVALID
        }

        /// <summary>
        /// How reachable the device was at the last check.
        /// </summary>
        public enum ConnectivityLevel
        {
            UNKNOWN,
            OFFLINE,
            ONLINE
        }

        /// <summary>
        /// Raised when a watched device's connectivity level changes.
        /// </summary>
        public delegate void ConnectionEventHandler(object sender, ConnectionEventArgs args);

        public event ConnectionEventHandler ConnectionEvent;

        /// <summary>
        /// The channel counts the device reported at login.
        /// </summary>
        public class DeviceInfo
        {
            public int NumAnalogChannels;
            public int NumIPChannels;
        }

        protected DeviceInfo theDeviceInfo = new DeviceInfo();
        protected string theUsername;
        protected string thePassword;
        private List<Tuple<double, double>> theChannelResolutionList = new List<Tuple<double, double>>();
        private List<Tuple<double, double>> theChannelResolutionHDList = new List<Tuple<double, double>>();

        public string Address { get; protected set; }
        public int Port { get; protected set; }
        public int LoginId { get; protected set; }
        public DeviceStatus Status { get; protected internal set; }
        public ConnectivityLevel ConnLevel { get; protected set; }
        public virtual bool IsOnline { get; protected set; }
        public DeviceVendor DevVendor { get; protected set; }
        public string AccessTokenStr { get; protected set; }
        public string SessionIdStr { get; protected set; }
        public List<string> SessionIdStrChannels { get; protected set; }

        /// <summary>
        /// The channel the device was made for; -1 means all of its channels.
        /// </summary>
        public int DefaultChannel { get; protected set; }
        public bool IsCloud { get; protected set; }
        public string StreamKey { get; protected set; }
        public bool SupportsZeroChannel { get; protected set; }
        public bool SupportsExtraStreamRecording { get; protected set; }
        public bool SupportsParallelDownloads { get; protected set; }
        public int NumAnalogChannels { get { return this.theDeviceInfo.NumAnalogChannels; } }
        public int NumIPChannels { get { return this.theDeviceInfo.NumIPChannels; } }

        /// <summary>
        /// Maps a channel of this device to the channel number the device's SDK uses.
        /// </summary>
        public int[] InternalChannel { get; protected set; }
        public List<Tuple<int, string>> ChannelNameList { get; protected set; }

        /// <summary>
        /// Width and height of each channel's sub stream, one entry per channel (0 until known).
        /// </summary>
        public List<Tuple<double, double>> ChannelResolutionList
        {
            get { return this.PerChannel(this.theChannelResolutionList); }
        }

        /// <summary>
        /// Width and height of each channel's main stream, one entry per channel (0 until known).
        /// </summary>
        public List<Tuple<double, double>> ChannelResolutionHDList
        {
            get { return this.PerChannel(this.theChannelResolutionHDList); }
        }

        protected Device(string anAddress, int aPort, string anUsername, string aPassword, int aChannel)
        {
            this.Address = anAddress;
            this.Port = aPort;
            this.theUsername = anUsername;
            this.thePassword = aPassword;
            this.DefaultChannel = aChannel;
            this.LoginId = -1;
            this.Status = DeviceStatus.UNKNOWN_DEVICE;
            this.ConnLevel = ConnectivityLevel.UNKNOWN;
            this.DevVendor = DeviceVendor.UNKNOWN;
            this.AccessTokenStr = string.Empty;
            this.SessionIdStrChannels = new List<string>();
            this.StreamKey = string.Empty;
            this.InternalChannel = new int[0];
            this.ChannelNameList = new List<Tuple<int, string>>();
            this.SupportsZeroChannel = true;
            this.SupportsExtraStreamRecording = true;
            this.SupportsParallelDownloads = true;
        }

        /// <summary>
        /// Pads a resolution list to one entry per channel.
        /// </summary>
        private List<Tuple<double, double>> PerChannel(List<Tuple<double, double>> aList)
        {
            while (aList.Count < this.NumAnalogChannels + this.NumIPChannels)
            {
                aList.Add(new Tuple<double, double>(0d, 0d));
            }

            return aList;
        }

        /// <summary>
        /// Checks the connectivity and raises ConnectionEvent when its level changed.
        /// </summary>
        internal void WatchConnectivity()
        {
            ConnectivityLevel theLevel = this.ConnLevel;
            this.CheckConnectivity();
            if (this.ConnLevel != theLevel)
            {
                this.ConnectionEvent?.Invoke(this, new ConnectionEventArgs(this.ConnLevel));
            }
        }

        internal double GetChannelWidth(int aChannel, bool aHD, int aPlayId)
        {
            return this.GetChnWidth(aChannel, aHD, aPlayId);
        }

        internal double GetChannelHeight(int aChannel, bool aHD, int aPlayId)
        {
            return this.GetChnHeight(aChannel, aHD, aPlayId);
        }

        /// <summary>Signs in; a cloud device takes an access token.</summary>
        public abstract void Connect(string aTokenStr = null);

        /// <summary>Signs out.</summary>
        public abstract bool Disconnect();

        /// <summary>Arms the device (registers for its alarms).</summary>
        public abstract bool Arm();

        /// <summary>Disarms the device.</summary>
        public abstract bool Disarm();

        /// <summary>Indicates whether the device is signed in.</summary>
        internal abstract bool IsConnected { get; }

        /// <summary>Checks whether the device answers, updating ConnLevel.</summary>
        public abstract bool CheckConnectivity();

        /// <summary>Allocates one session per channel, where the device works with sessions.</summary>
        public abstract void AllocSessionChannels(int numChannels);

        public abstract DateTime GetCurrentTime(int aChannel = -1);

        /// <summary>Shows live video of a channel in a window; gives the play handle.</summary>
        public abstract int Play(int aChannel, IntPtr aHWnd, bool anIsHD, bool anIsEnabled);

        public abstract bool Stop(int aPlayId);

        /// <summary>Saves a snapshot of a channel; gives the file written, or an empty string.</summary>
        public abstract string GetSnapshot(int aChannel, string aFilePath, bool aBigestSize, bool aBestQuality);

        /// <summary>Records a channel's live video to a file; gives the recording id and file.</summary>
        public abstract Tuple<int, string> StartLiveVideoSave(int aChannel, string aFilePath, bool anAddExtension);

        public abstract void StopLiveVideoSave(int aLiveVideoId);

        public abstract void IncreaseZoom(int aChannel, bool aStop, int aPlayId);

        public abstract void DecreaseZoom(int aChannel, bool aStop, int aPlayId);

        public abstract void FocusNear(int aChannel, bool aStop, int aPlayId);

        public abstract void FocusFar(int aChannel, bool aStop, int aPlayId);

        public abstract void Up(int aChannel, bool aStop, int aPlayId, int aSpeed = 5);

        public abstract void Down(int aChannel, bool aStop, int aPlayId, int aSpeed = 5);

        public abstract void Left(int aChannel, bool aStop, int aPlayId, int aSpeed = 5);

        public abstract void Right(int aChannel, bool aStop, int aPlayId, int aSpeed = 5);

        public abstract void MoveToPresetPosition(int aChannel, int aPosition, int aPlayId);

        public abstract void SetPositionToPresetIndex(int aChannel, int aPosition, int aPlayId);

        public abstract void DigitalZoom(int aPlayId, IntPtr aHWnd, int aLeft, int aBotton, int aRight, int aTop);

        /// <summary>Plays back the recordings of a channel between two times; gives the playback handle.</summary>
        public abstract int Playback(int aChannel, DateTime aStartTime, DateTime aStopTime, IntPtr aHWnd, bool anIsHD, bool aMode);

        public abstract int StopPlayback(int aPlayId);

        /// <summary>True pauses and false resumes.</summary>
        public abstract int PausePlayback(int aPlayId, bool aResume);

        /// <summary>Adds the recordings of a channel between two times to the list.</summary>
        public abstract int FindFileByTime(int aChannel, DateTime aStartTime, DateTime anEndTime, ref List<Record> aRecRecordList);

        /// <summary>Downloads the recordings of a channel between two times; gives the download handle and file.</summary>
        public abstract Tuple<int, string> DownloadVideo(int channelNum, DateTime startTime, DateTime stopTime, string filePath, bool anAddExtension, bool block = false);

        public abstract Task<Tuple<int, string>> DownloadVideoAsync(int aChannel, DateTime aStartTime, DateTime aStopTime, string aFilePath, bool anAddExtension, int aDownloadAsyncWaiting, bool aWaitForVideo = false);

        /// <summary>Gives a download's progress from 0 to 100, or -1.</summary>
        public abstract int GetDownloadProgress(int aDownload, int aChannel = -1);

        public abstract bool StopDownload(int aFileHandle);

        protected abstract double GetChnWidth(int aChannel, bool aHD, int aPlayId);

        protected abstract double GetChnHeight(int aChannel, bool aHD, int aPlayId);

        public abstract bool EnableAudio(int aPlayHandle);

        public abstract bool DisableAudio(int aPlayHandle);

        public abstract bool SetVolume(short aVolume = 100);

        /// <summary>Sets the key that decrypts the device's streams.</summary>
        public abstract bool SetSecretKey(string aSecretKey);

        /// <summary>Indicates whether the device's streams are encrypted.</summary>
        public abstract bool GetEncryptStatus();

        public abstract bool SetFisheyeConfig(int aChannel, bool anEnabled, int aPlayId);
    }
}
