namespace DeviceLib.FendatorSmart
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using GALRIZO;

    /// <summary>
    /// Represents an IP recorder driven through the recorder SDK (GALRIZO.DVR_NET_SDK).
    /// </summary>
    public class FendatorSmartDevice : Device
    {
        /// <summary> The port a recorder answers on when none is given. </summary>
        public static readonly int DEFAULT_PORT = 9008;

        /// <summary> What the SDK gives for a search result that holds a record. </summary>
        private const long FILE_FOUND = DVR_NET_SDK.NET_SDK_FILE_SUCCESS;

        /// <summary> The SDK's PTZ commands. </summary>
        private const int PTZ_STOP = 0, PTZ_UP = 1, PTZ_DOWN = 2, PTZ_LEFT = 3, PTZ_RIGHT = 4, PTZ_ZOOM_IN = 5, PTZ_ZOOM_OUT = 6, PTZ_FOCUS_NEAR = 7, PTZ_FOCUS_FAR = 8;

        /// <summary> The SDK's preset commands. </summary>
        private const int PRESET_SET = 1, PRESET_GOTO = 3;

        /// <summary> The speeds the SDK takes; zoom and focus use the slowest. </summary>
        private const int MIN_SPEED = 1, MAX_SPEED = 8;

        /// <summary> ms between two looks at a download's progress. </summary>
        private const int DOWNLOAD_POLL = 100;

        private static readonly string VIDEO_EXTENSION = ".avi";

        /// <summary> The live play handle of each playing channel. </summary>
        private readonly Dictionary<int, int> theLiveHandles = new Dictionary<int, int>();

        /// <summary> Live plays started only to record a channel. </summary>
        private readonly HashSet<int> theRecordingPlays = new HashSet<int>();

        private int theAlarmHandle = -1;
        private int theSoundHandle = -1;

        /// <summary> The SDK is initialized once, before the first recorder. </summary>
        static FendatorSmartDevice()
        {
            DVR_NET_SDK.NET_SDK_Init();
        }

        /// <summary>
        /// Logs into the recorder; Status tells why not. Port 0 takes the default port; channel -1
        /// gives all of the recorder's channels, another value binds the device to that one channel.
        /// </summary>
        public FendatorSmartDevice(string anAddress, int aPort, string anUsername, string aPassword, int aChannel)
            : base(anAddress, aPort == 0 ? DEFAULT_PORT : aPort, anUsername, aPassword, aChannel)
        {
            this.DevVendor = DeviceVendor.FENDATOR_SMART;
            this.Connect();
        }

        /// <summary>
        /// Maps the SDK's last error to the device status it means.
        /// </summary>
        internal static DeviceStatus StatusFromError(uint anError)
        {
            switch (anError)
            {
                case DVR_NET_SDK.NET_SDK_SUCCESS:
                    return DeviceStatus.EVERYTHING_OK;
                case DVR_NET_SDK.NET_SDK_PASSWORD_ERROR:
                case DVR_NET_SDK.NET_SDK_USERNOTEXIST:
                case DVR_NET_SDK.NET_SDK_USER_ERROR_NO_USER:
                case DVR_NET_SDK.NET_SDK_USER_ERROR_USER_OR_PASSWORD_IS_NULL:
                    return DeviceStatus.WRONG_CREDENTIALS;
                case DVR_NET_SDK.NET_SDK_LOGIN_REFUSED:
                    return DeviceStatus.ACCOUNT_BLOCKED;
                case DVR_NET_SDK.NET_SDK_OVER_MAXLINK:
                case DVR_NET_SDK.NET_SDK_MAX_NUM:
                case DVR_NET_SDK.NET_SDK_MAX_USERNUM:
                    return DeviceStatus.MAX_USERS;
                case DVR_NET_SDK.NET_SDK_NETWORK_FAIL_CONNECT:
                case DVR_NET_SDK.NET_SDK_NETWORK_NOT_CONNECT:
                case DVR_NET_SDK.NET_SDK_NETWORK_SEND_ERROR:
                case DVR_NET_SDK.NET_SDK_NETWORK_RECV_ERROR:
                case DVR_NET_SDK.NET_SDK_NETWORK_RECV_TIMEOUT:
                case DVR_NET_SDK.NET_SDK_DEVICE_OFFLINE:
                    return DeviceStatus.DEVICE_OFFLINE;
                default:
                    return DeviceStatus.UNKNOWN_DEVICE;
            }
        }

        /// <summary> Takes the status and connectivity the last SDK call left. </summary>
        private void UpdateStatus(bool aSucceeded)
        {
            this.Status = aSucceeded ? DeviceStatus.EVERYTHING_OK : StatusFromError(DVR_NET_SDK.NET_SDK_GetLastError());
            this.ConnLevel = aSucceeded ? ConnectivityLevel.ONLINE : ConnectivityLevel.OFFLINE;
            this.IsOnline = aSucceeded;
        }

        /// <summary> Logs in over TCP, unless already logged in; the token is not used. </summary>
        public override void Connect(string aTokenStr = null)
        {
            if (this.LoginId != -1)
            {
                return;
            }

            try
            {
                DVR_NET_SDK.NET_SDK_DEVICEINFO theInfo = new DVR_NET_SDK.NET_SDK_DEVICEINFO();
                this.LoginId = DVR_NET_SDK.NET_SDK_LoginEx(this.Address, this.Port, this.theUsername, this.thePassword, ref theInfo, DVR_NET_SDK.NET_SDK_CONNECT_TYPE.NET_SDK_CONNECT_TCP, string.Empty);
                this.UpdateStatus(this.LoginId != -1);
                if (this.LoginId == -1)
                {
                    return;
                }

                if (this.DefaultChannel == -1)
                {
                    this.theDeviceInfo.NumAnalogChannels = theInfo.localVideoInputNum;
                    this.theDeviceInfo.NumIPChannels = theInfo.netVideoInputNum;
                    this.InternalChannel = new int[theInfo.localVideoInputNum + theInfo.netVideoInputNum];
                    for (int i = 0; i < this.InternalChannel.Length; i++)
                    {
                        this.InternalChannel[i] = i;
                    }
                }
                else
                {
                    this.theDeviceInfo.NumAnalogChannels = 1;
                    this.InternalChannel = new int[] { this.DefaultChannel };
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
        }

        public override bool Disconnect()
        {
            bool retval = true;
            try
            {
                if (this.LoginId != -1)
                {
                    retval = DVR_NET_SDK.NET_SDK_Logout(this.LoginId);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            this.LoginId = -1;
            this.theLiveHandles.Clear();
            this.theRecordingPlays.Clear();
            this.ConnLevel = ConnectivityLevel.UNKNOWN;
            this.IsOnline = false;
            return retval;
        }

        internal override bool IsConnected
        {
            get { return this.LoginId != -1; }
        }

        /// <summary>
        /// Asks a logged-in recorder for its time, or logs in again; updates Status and ConnLevel.
        /// </summary>
        public override bool CheckConnectivity()
        {
            if (this.LoginId == -1)
            {
                this.Connect();
            }
            else
            {
                DVR_NET_SDK.DD_TIME theTime = new DVR_NET_SDK.DD_TIME();
                this.UpdateStatus(DVR_NET_SDK.NET_SDK_GetDeviceTime(this.LoginId, ref theTime));
            }

            return this.ConnLevel == ConnectivityLevel.ONLINE;
        }

        /// <summary> Arms the device through its alarm channel. </summary>
        public override bool Arm()
        {
            this.theAlarmHandle = DVR_NET_SDK.NET_SDK_SetupAlarmChan(this.LoginId);
            return this.theAlarmHandle != -1;
        }

        public override bool Disarm()
        {
            bool retval = this.theAlarmHandle != -1 && DVR_NET_SDK.NET_SDK_CloseAlarmChan(this.theAlarmHandle);
            this.theAlarmHandle = -1;
            return retval;
        }

        /// <summary> A recorder works without sessions. </summary>
        public override void AllocSessionChannels(int numChannels)
        {
        }

        /// <summary> Gives the recorder's time, or DateTime.MinValue. </summary>
        public override DateTime GetCurrentTime(int aChannel = -1)
        {
            DVR_NET_SDK.DD_TIME theTime = new DVR_NET_SDK.DD_TIME();
            try
            {
                if (DVR_NET_SDK.NET_SDK_GetDeviceTime(this.LoginId, ref theTime))
                {
                    return FromDdTime(theTime);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return DateTime.MinValue;
        }

        /// <summary> Plays the main stream when HD, else the sub stream; gives the live handle or -1. </summary>
        public override int Play(int aChannel, IntPtr aHWnd, bool anIsHD, bool anIsEnabled)
        {
            int thePlayId = -1;
            try
            {
                DVR_NET_SDK.NET_SDK_CLIENTINFO theClient = new DVR_NET_SDK.NET_SDK_CLIENTINFO();
                theClient.lChannel = this.InternalChannel[aChannel];
                theClient.streamType = (int)(anIsHD ? DVR_NET_SDK.NET_SDK_STREAM_TYPE.NET_SDK_MAIN_STREAM : DVR_NET_SDK.NET_SDK_STREAM_TYPE.NET_SDK_SUB_STREAM);
                theClient.hPlayWnd = aHWnd;
                IntPtr theHandle = DVR_NET_SDK.NET_SDK_LivePlay(this.LoginId, ref theClient, null, IntPtr.Zero);
                if (theHandle != IntPtr.Zero)
                {
                    thePlayId = theHandle.ToInt32();
                    this.theLiveHandles[aChannel] = thePlayId;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return thePlayId;
        }

        public override bool Stop(int aPlayId)
        {
            bool retval = false;
            try
            {
                retval = DVR_NET_SDK.NET_SDK_StopLivePlay(new IntPtr(aPlayId));
                foreach (KeyValuePair<int, int> theLive in new List<KeyValuePair<int, int>>(this.theLiveHandles))
                {
                    if (theLive.Value == aPlayId)
                    {
                        this.theLiveHandles.Remove(theLive.Key);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return retval;
        }

        /// <summary> Saves a JPEG of the channel; gives the file, or an empty string. </summary>
        public override string GetSnapshot(int aChannel, string aFilePath, bool aBigestSize, bool aBestQuality)
        {
            string theFile = $"{aFilePath}.jpg";
            try
            {
                return DVR_NET_SDK.NET_SDK_CaptureJPEGFile_V2(this.LoginId, this.InternalChannel[aChannel], theFile) ? theFile : string.Empty;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return string.Empty;
        }

        /// <summary>
        /// Records the channel's live video to a file, playing the channel without a window when it
        /// is not playing; gives the live handle and the file, or -1 and an empty string.
        /// </summary>
        public override Tuple<int, string> StartLiveVideoSave(int aChannel, string aFilePath, bool anAddExtension)
        {
            string theFile = anAddExtension ? aFilePath + VIDEO_EXTENSION : aFilePath;
            int thePlayId;
            if (!this.theLiveHandles.TryGetValue(aChannel, out thePlayId))
            {
                thePlayId = this.Play(aChannel, IntPtr.Zero, true, true);
                this.theRecordingPlays.Add(thePlayId);
            }

            if (thePlayId != -1 && DVR_NET_SDK.NET_SDK_SaveLiveData(thePlayId, theFile))
            {
                return new Tuple<int, string>(thePlayId, theFile);
            }

            return new Tuple<int, string>(-1, string.Empty);
        }

        public override void StopLiveVideoSave(int aLiveVideoId)
        {
            DVR_NET_SDK.NET_SDK_StopSaveLiveData(aLiveVideoId);
            if (this.theRecordingPlays.Remove(aLiveVideoId))
            {
                this.Stop(aLiveVideoId);
            }
        }

        /// <summary> Starts a PTZ command on a live play, or stops it when aStop. </summary>
        private void Ptz(int aPlayId, int aCommand, bool aStop, int aSpeed)
        {
            DVR_NET_SDK.NET_SDK_PTZControl(new IntPtr(aPlayId), aStop ? PTZ_STOP : aCommand, Math.Max(MIN_SPEED, Math.Min(MAX_SPEED, aSpeed)));
        }

        public override void IncreaseZoom(int aChannel, bool aStop, int aPlayId)
        {
            this.Ptz(aPlayId, PTZ_ZOOM_IN, aStop, MIN_SPEED);
        }

        public override void DecreaseZoom(int aChannel, bool aStop, int aPlayId)
        {
            this.Ptz(aPlayId, PTZ_ZOOM_OUT, aStop, MIN_SPEED);
        }

        public override void FocusNear(int aChannel, bool aStop, int aPlayId)
        {
            this.Ptz(aPlayId, PTZ_FOCUS_NEAR, aStop, MIN_SPEED);
        }

        public override void FocusFar(int aChannel, bool aStop, int aPlayId)
        {
            this.Ptz(aPlayId, PTZ_FOCUS_FAR, aStop, MIN_SPEED);
        }

        public override void Up(int aChannel, bool aStop, int aPlayId, int aSpeed = 5)
        {
            this.Ptz(aPlayId, PTZ_UP, aStop, aSpeed);
        }

        public override void Down(int aChannel, bool aStop, int aPlayId, int aSpeed = 5)
        {
            this.Ptz(aPlayId, PTZ_DOWN, aStop, aSpeed);
        }

        public override void Left(int aChannel, bool aStop, int aPlayId, int aSpeed = 5)
        {
            this.Ptz(aPlayId, PTZ_LEFT, aStop, aSpeed);
        }

        public override void Right(int aChannel, bool aStop, int aPlayId, int aSpeed = 5)
        {
            this.Ptz(aPlayId, PTZ_RIGHT, aStop, aSpeed);
        }

        public override void MoveToPresetPosition(int aChannel, int aPosition, int aPlayId)
        {
            DVR_NET_SDK.NET_SDK_PTZPreset(new IntPtr(aPlayId), PRESET_GOTO, aPosition);
        }

        public override void SetPositionToPresetIndex(int aChannel, int aPosition, int aPlayId)
        {
            DVR_NET_SDK.NET_SDK_PTZPreset(new IntPtr(aPlayId), PRESET_SET, aPosition);
        }

        /// <summary> Digital zoom is not supported. </summary>
        public override void DigitalZoom(int aPlayId, IntPtr aHWnd, int aLeft, int aBotton, int aRight, int aTop)
        {
            return;
        }

        /// <summary> Plays back the channel between two times; gives the playback handle or -1. </summary>
        public override int Playback(int aChannel, DateTime aStartTime, DateTime aStopTime, IntPtr aHWnd, bool anIsHD, bool aMode)
        {
            try
            {
                DVR_NET_SDK.DD_TIME theStart = ToDdTime(aStartTime);
                DVR_NET_SDK.DD_TIME theStop = ToDdTime(aStopTime);
                IntPtr theHandle = DVR_NET_SDK.NET_SDK_PlayBackByTime(this.LoginId, new int[] { this.InternalChannel[aChannel] }, 1, ref theStart, ref theStop, ref aHWnd);
                return theHandle == IntPtr.Zero ? -1 : theHandle.ToInt32();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return -1;
        }

        public override int StopPlayback(int aPlayId)
        {
            return PlaybackControl(aPlayId, DVR_NET_SDK.NET_SDK_PLAYCTRL_TYPE.NET_SDK_PLAYCTRL_STOP);
        }

        /// <summary> True pauses and false resumes, as for EZVIZ devices. </summary>
        public override int PausePlayback(int aPlayId, bool aResume)
        {
            return PlaybackControl(aPlayId, aResume ? DVR_NET_SDK.NET_SDK_PLAYCTRL_TYPE.NET_SDK_PLAYCTRL_PAUSE : DVR_NET_SDK.NET_SDK_PLAYCTRL_TYPE.NET_SDK_PLAYCTRL_RESUME);
        }

        /// <summary> Gives 0 when the playback takes the control, else -1. </summary>
        private static int PlaybackControl(int aPlayId, DVR_NET_SDK.NET_SDK_PLAYCTRL_TYPE aControl)
        {
            uint thePosition = 0;
            return DVR_NET_SDK.NET_SDK_PlayBackControl(aPlayId, aControl, 0, ref thePosition) ? 0 : -1;
        }

        /// <summary> Adds one record per file the recorder holds in the range; 0, or -1 when the search fails. </summary>
        public override int FindFileByTime(int aChannel, DateTime aStartTime, DateTime anEndTime, ref List<Record> aRecRecordList)
        {
            try
            {
                DVR_NET_SDK.DD_TIME theStart = ToDdTime(aStartTime);
                DVR_NET_SDK.DD_TIME theStop = ToDdTime(anEndTime);
                IntPtr theFind = DVR_NET_SDK.NET_SDK_FindFile(this.LoginId, this.InternalChannel[aChannel], ref theStart, ref theStop);
                if (theFind == IntPtr.Zero)
                {
                    return -1;
                }

                DVR_NET_SDK.NET_SDK_REC_FILE theFile = new DVR_NET_SDK.NET_SDK_REC_FILE();
                while (DVR_NET_SDK.NET_SDK_FindNextFile(theFind, ref theFile) == FILE_FOUND)
                {
                    FendatorRecord theRecord = new FendatorRecord((int)theFile.dwFileIndex, RecordType(theFile.dwRecType), FromDdTime(theFile.startTime), FromDdTime(theFile.stopTime));
                    theRecord.theIsLocked = (int)theFile.bFileLocked;
                    aRecRecordList.Add(theRecord);
                }

                DVR_NET_SDK.NET_SDK_FindClose(theFind);
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return -1;
        }

        /// <summary> Maps the SDK's record type bits to the record's file type. </summary>
        private static FendatorRecord.RecordFileType RecordType(uint aType)
        {
            DVR_NET_SDK.DD_RECORD_TYPE theType = (DVR_NET_SDK.DD_RECORD_TYPE)aType;
            if ((theType & DVR_NET_SDK.DD_RECORD_TYPE.DD_RECORD_TYPE_MOTION) != 0)
            {
                return FendatorRecord.RecordFileType.MOTION_DETECTION;
            }
            if ((theType & DVR_NET_SDK.DD_RECORD_TYPE.DD_RECORD_TYPE_SENSOR) != 0)
            {
                return FendatorRecord.RecordFileType.ALARM_RECORDING;
            }
            if ((theType & (DVR_NET_SDK.DD_RECORD_TYPE.DD_RECORD_TYPE_INTELLIGENT | DVR_NET_SDK.DD_RECORD_TYPE.DD_RECORD_TYPE_BEHAVIOR)) != 0)
            {
                return FendatorRecord.RecordFileType.INTELLIGENT_RECORDING;
            }
            if ((theType & DVR_NET_SDK.DD_RECORD_TYPE.DD_RECORD_TYPE_PIR) != 0)
            {
                return FendatorRecord.RecordFileType.PIR_ALARM;
            }
            if ((theType & DVR_NET_SDK.DD_RECORD_TYPE.DD_RECORD_TYPE_MANUAL) != 0)
            {
                return FendatorRecord.RecordFileType.MANUAL_RECORDING;
            }

            return FendatorRecord.RecordFileType.SCHEDULE_RECORDING;
        }

        /// <summary>
        /// Downloads the channel's recordings in the range to a file; when block, waits until it is
        /// done. Gives the download handle and the file, or -1 and an empty string.
        /// </summary>
        public override Tuple<int, string> DownloadVideo(int channelNum, DateTime startTime, DateTime stopTime, string filePath, bool anAddExtension, bool block = false)
        {
            string theFile = anAddExtension ? filePath + VIDEO_EXTENSION : filePath;
            try
            {
                DVR_NET_SDK.DD_TIME theStart = ToDdTime(startTime);
                DVR_NET_SDK.DD_TIME theStop = ToDdTime(stopTime);
                int theHandle = DVR_NET_SDK.NET_SDK_GetFileByTimeEx(this.LoginId, this.InternalChannel[channelNum], ref theStart, ref theStop, theFile, false, false, null, IntPtr.Zero);
                if (theHandle != -1)
                {
                    int theProgress = 0;
                    while (block && theProgress != -1 && theProgress < 100)
                    {
                        Thread.Sleep(DOWNLOAD_POLL);
                        theProgress = this.GetDownloadProgress(theHandle);
                    }

                    return new Tuple<int, string>(theHandle, theFile);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }

            return new Tuple<int, string>(-1, string.Empty);
        }

        /// <summary>
        /// Starts a download; when aWaitForVideo, completes once it is done, looking every
        /// aDownloadAsyncWaiting ms.
        /// </summary>
        public override async Task<Tuple<int, string>> DownloadVideoAsync(int aChannel, DateTime aStartTime, DateTime aStopTime, string aFilePath, bool anAddExtension, int aDownloadAsyncWaiting, bool aWaitForVideo = false)
        {
            Tuple<int, string> result = this.DownloadVideo(aChannel, aStartTime, aStopTime, aFilePath, anAddExtension);
            int theProgress = 0;
            while (aWaitForVideo && result.Item1 != -1 && theProgress != -1 && theProgress < 100)
            {
                await Task.Delay(aDownloadAsyncWaiting);
                theProgress = this.GetDownloadProgress(result.Item1);
            }

            return result;
        }

        public override int GetDownloadProgress(int aDownload, int aChannel = -1)
        {
            return DVR_NET_SDK.NET_SDK_GetDownloadPos(aDownload);
        }

        public override bool StopDownload(int aFileHandle)
        {
            return DVR_NET_SDK.NET_SDK_StopGetFile(aFileHandle);
        }

        /// <summary> The SDK does not tell a stream's size. </summary>
        protected override double GetChnWidth(int aChannel, bool aHD, int aPlayId)
        {
            return -1;
        }

        protected override double GetChnHeight(int aChannel, bool aHD, int aPlayId)
        {
            return -1;
        }

        /// <summary> Turns on the sound of a live play, or of a playback through its control. </summary>
        public override bool EnableAudio(int aPlayHandle)
        {
            if (!this.theLiveHandles.ContainsValue(aPlayHandle))
            {
                return PlaybackControl(aPlayHandle, DVR_NET_SDK.NET_SDK_PLAYCTRL_TYPE.NET_SDK_PLAYCTRL_STARTAUDIO) == 0;
            }

            bool retval = DVR_NET_SDK.NET_SDK_OpenSound(aPlayHandle);
            this.theSoundHandle = retval ? aPlayHandle : this.theSoundHandle;
            return retval;
        }

        public override bool DisableAudio(int aPlayHandle)
        {
            if (!this.theLiveHandles.ContainsValue(aPlayHandle))
            {
                return PlaybackControl(aPlayHandle, DVR_NET_SDK.NET_SDK_PLAYCTRL_TYPE.NET_SDK_PLAYCTRL_STOPAUDIO) == 0;
            }

            return DVR_NET_SDK.NET_SDK_CloseSound();
        }

        /// <summary> Sets the volume (0-100) of the live play whose sound is on. </summary>
        public override bool SetVolume(short aVolume = 100)
        {
            return DVR_NET_SDK.NET_SDK_SetVoiceComClientVolume(this.theSoundHandle, (ushort)aVolume);
        }

        /// <summary> A recorder's streams are not encrypted, so there is no key to set. </summary>
        public override bool SetSecretKey(string aSecretKey)
        {
            return false;
        }

        public override bool GetEncryptStatus()
        {
            return false;
        }

        /// <summary> Turns the 360° correction of a fisheye live play on or off. </summary>
        public override bool SetFisheyeConfig(int aChannel, bool anEnabled, int aPlayId)
        {
            return DVR_NET_SDK.NET_SDK_SetFishEyeAdjust(new IntPtr(aPlayId), anEnabled ? DVR_NET_SDK.FISHEYE_MODE.FISHEYE_ROOF_360 : DVR_NET_SDK.FISHEYE_MODE.FISHEYE_ORIGNAL);
        }

        private static DVR_NET_SDK.DD_TIME ToDdTime(DateTime aTime)
        {
            DVR_NET_SDK.DD_TIME theTime = new DVR_NET_SDK.DD_TIME();
            theTime.second = (byte)aTime.Second;
            theTime.minute = (byte)aTime.Minute;
            theTime.hour = (byte)aTime.Hour;
            theTime.wday = (byte)aTime.DayOfWeek;
            theTime.mday = (byte)aTime.Day;
            theTime.month = (byte)aTime.Month;
            theTime.year = (ushort)aTime.Year;
            return theTime;
        }

        private static DateTime FromDdTime(DVR_NET_SDK.DD_TIME aTime)
        {
            return new DateTime(aTime.year, aTime.month, aTime.mday, aTime.hour, aTime.minute, aTime.second);
        }
    }
}
