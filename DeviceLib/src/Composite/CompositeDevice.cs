/*
 * Presents a list of devices as one device whose channel i is member i. Per-channel calls go to
 * that member on its channel 0, while whole-device calls (connect, disconnect, arm, disarm, secret
 * key, volume) go to every member and their results are combined. Calls that carry only a handle
 * are routed through theHandleOwners, a map filled whenever a member hands back a play, playback,
 * recording or download handle. Later stop, pause, audio, progress and zoom calls therefore reach
 * the member that owns the handle. UpdateStatus recomputes the group's status, connectivity and
 * login id after construction and after each connect, disconnect and connectivity check.
 * Disconnect empties the handle map.
 */
namespace DeviceLib.Composite
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Groups favourite channels into one device: its channel i is member i, on the channel that
    /// member was made for (the member's channel 0).
    /// </summary>
    public class CompositeDevice : Device
    {
        /// <summary> The channel of a member that a channel of the group stands for. </summary>
        private const int MEMBER_CHANNEL = 0;

        /// <summary>
        /// The list order sets the channel numbering: index i here is channel i of the group. The
        /// list is held by reference.
        /// </summary>
        private readonly List<Device> theMembers;

        /// <summary> The member that gave each play, playback, recording and download handle. </summary>
        private readonly Dictionary<int, Device> theHandleOwners = new Dictionary<int, Device>();

        public CompositeDevice(List<Device> aMembers) : base(string.Empty, 0, string.Empty, string.Empty, -1)
        {
            this.theMembers = aMembers;
            this.DevVendor = DeviceVendor.COMPOSITE;
            // Each member counts as one IP channel, so three members make a three-channel device.
            this.theDeviceInfo.NumIPChannels = aMembers.Count;
            // Internal channel numbers are the identity: {0, 1, 2} for three members.
            this.InternalChannel = Enumerable.Range(0, aMembers.Count).ToArray();
            // Status is computed at once, so the group starts out with its members' state.
            this.UpdateStatus();
        }

        /// <summary> Online when any member is. </summary>
        public override bool IsOnline
        {
            get { return this.theMembers.Any(x => x.IsOnline); }
        }

        internal override bool IsConnected
        {
            // Connected when any member is; UpdateStatus derives LoginId from this.
            get { return this.theMembers.Any(x => x.IsConnected); }
        }

        /// <summary> EVERYTHING_OK and online when any member is; else the first member's status. </summary>
        private void UpdateStatus()
        {
            // The first member reporting EVERYTHING_OK wins. Failing that, the first member's
            // status is used, and an empty list reads as DEVICE_OFFLINE.
            Device theBest = this.theMembers.FirstOrDefault(x => x.Status == DeviceStatus.EVERYTHING_OK) ?? this.theMembers.FirstOrDefault();
            this.Status = theBest == null ? DeviceStatus.DEVICE_OFFLINE : theBest.Status;
            this.ConnLevel = this.IsOnline ? ConnectivityLevel.ONLINE : ConnectivityLevel.OFFLINE;
            // LoginId is 0 when any member is connected and -1 otherwise.
            this.LoginId = this.IsConnected ? 0 : -1;
        }

        /// <summary> Gives the member behind a channel of the group. </summary>
        private Device Member(int aChannel)
        {
            // A negative channel, such as a default -1 argument, goes to the first member. A
            // channel at or past the member count makes the list indexer throw
            // ArgumentOutOfRangeException.
            return this.theMembers[aChannel < 0 ? 0 : aChannel];
        }

        /// <summary> Remembers which member gave a handle; gives the handle. </summary>
        private int Own(Device aMember, int aHandle)
        {
            // A -1 handle is not recorded, so it never routes to a member.
            if (aHandle != -1)
            {
                this.theHandleOwners[aHandle] = aMember;
            }

            return aHandle;
        }

        /// <summary> Gives the member that gave a handle, or null. </summary>
        private Device Owner(int aHandle)
        {
            Device theOwner;
            // An unknown handle gives null, which the routing methods turn into false, -1 or no
            // call at all.
            return this.theHandleOwners.TryGetValue(aHandle, out theOwner) ? theOwner : null;
        }

        public override void Connect(string aTokenStr = null)
        {
            // Every member gets the same token, and then the status is refreshed.
            this.theMembers.ForEach(x => x.Connect(aTokenStr));
            this.UpdateStatus();
        }

        public override bool Disconnect()
        {
            // ToList makes every member disconnect before All is evaluated; without it, All would
            // stop at the first false and leave later members connected. The result is true only
            // when every member succeeded.
            bool retval = this.theMembers.Select(x => x.Disconnect()).ToList().All(x => x);
            // Handles from before the disconnect no longer route anywhere.
            this.theHandleOwners.Clear();
            this.UpdateStatus();
            return retval;
        }

        public override bool Arm()
        {
            // As in Disconnect, every member is armed before the results are combined.
            return this.theMembers.Select(x => x.Arm()).ToList().All(x => x);
        }

        public override bool Disarm()
        {
            return this.theMembers.Select(x => x.Disarm()).ToList().All(x => x);
        }

        public override bool CheckConnectivity()
        {
            this.theMembers.ForEach(x => x.CheckConnectivity());
            this.UpdateStatus();
            // True when at least one member is online after the check.
            return this.ConnLevel == ConnectivityLevel.ONLINE;
        }

        public override void AllocSessionChannels(int numChannels)
        {
            // The requested count is ignored: each member serves only its channel 0, so each gets
            // one session channel.
            this.theMembers.ForEach(x => x.AllocSessionChannels(1));
        }

        public override DateTime GetCurrentTime(int aChannel = -1)
        {
            // The default -1 goes to the first member.
            return this.Member(aChannel).GetCurrentTime(MEMBER_CHANNEL);
        }

        public override int Play(int aChannel, IntPtr aHWnd, bool anIsHD, bool anIsEnabled)
        {
            // Example: with members [A, B, C], Play(1, ...) plays B on its channel 0. If B returns
            // handle 7, the map records 7 → B, so Stop(7) reaches B.
            return this.Own(this.Member(aChannel), this.Member(aChannel).Play(MEMBER_CHANNEL, aHWnd, anIsHD, anIsEnabled));
        }

        public override bool Stop(int aPlayId)
        {
            Device theOwner = this.Owner(aPlayId);
            // A handle not in the map returns false without any device call.
            return theOwner != null && theOwner.Stop(aPlayId);
        }

        public override string GetSnapshot(int aChannel, string aFilePath, bool aBigestSize, bool aBestQuality)
        {
            return this.Member(aChannel).GetSnapshot(MEMBER_CHANNEL, aFilePath, aBigestSize, aBestQuality);
        }

        public override Tuple<int, string> StartLiveVideoSave(int aChannel, string aFilePath, bool anAddExtension)
        {
            Tuple<int, string> result = this.Member(aChannel).StartLiveVideoSave(MEMBER_CHANNEL, aFilePath, anAddExtension);
            // Item1 of the result is the recording handle. It is recorded against the member so
            // StopLiveVideoSave can find it.
            this.Own(this.Member(aChannel), result.Item1);
            return result;
        }

        public override void StopLiveVideoSave(int aLiveVideoId)
        {
            // An unknown handle is ignored.
            this.Owner(aLiveVideoId)?.StopLiveVideoSave(aLiveVideoId);
        }

        public override void IncreaseZoom(int aChannel, bool aStop, int aPlayId)
        {
            // PTZ and preset calls need no map lookup: the channel picks the member, and the play
            // handle is passed through unchanged.
            this.Member(aChannel).IncreaseZoom(MEMBER_CHANNEL, aStop, aPlayId);
        }

        public override void DecreaseZoom(int aChannel, bool aStop, int aPlayId)
        {
            this.Member(aChannel).DecreaseZoom(MEMBER_CHANNEL, aStop, aPlayId);
        }

        public override void FocusNear(int aChannel, bool aStop, int aPlayId)
        {
            this.Member(aChannel).FocusNear(MEMBER_CHANNEL, aStop, aPlayId);
        }

        public override void FocusFar(int aChannel, bool aStop, int aPlayId)
        {
            this.Member(aChannel).FocusFar(MEMBER_CHANNEL, aStop, aPlayId);
        }

        public override void Up(int aChannel, bool aStop, int aPlayId, int aSpeed = 5)
        {
            this.Member(aChannel).Up(MEMBER_CHANNEL, aStop, aPlayId, aSpeed);
        }

        public override void Down(int aChannel, bool aStop, int aPlayId, int aSpeed = 5)
        {
            this.Member(aChannel).Down(MEMBER_CHANNEL, aStop, aPlayId, aSpeed);
        }

        public override void Left(int aChannel, bool aStop, int aPlayId, int aSpeed = 5)
        {
            this.Member(aChannel).Left(MEMBER_CHANNEL, aStop, aPlayId, aSpeed);
        }

        public override void Right(int aChannel, bool aStop, int aPlayId, int aSpeed = 5)
        {
            this.Member(aChannel).Right(MEMBER_CHANNEL, aStop, aPlayId, aSpeed);
        }

        public override void MoveToPresetPosition(int aChannel, int aPosition, int aPlayId)
        {
            this.Member(aChannel).MoveToPresetPosition(MEMBER_CHANNEL, aPosition, aPlayId);
        }

        public override void SetPositionToPresetIndex(int aChannel, int aPosition, int aPlayId)
        {
            this.Member(aChannel).SetPositionToPresetIndex(MEMBER_CHANNEL, aPosition, aPlayId);
        }

        public override void DigitalZoom(int aPlayId, IntPtr aHWnd, int aLeft, int aBotton, int aRight, int aTop)
        {
            // Digital zoom has only a handle, so the owner map picks the member. An unknown handle
            // does nothing.
            this.Owner(aPlayId)?.DigitalZoom(aPlayId, aHWnd, aLeft, aBotton, aRight, aTop);
        }

        public override int Playback(int aChannel, DateTime aStartTime, DateTime aStopTime, IntPtr aHWnd, bool anIsHD, bool aMode)
        {
            // Playback handles are recorded like play handles, so StopPlayback and PausePlayback
            // can route them.
            return this.Own(this.Member(aChannel), this.Member(aChannel).Playback(MEMBER_CHANNEL, aStartTime, aStopTime, aHWnd, anIsHD, aMode));
        }

        public override int StopPlayback(int aPlayId)
        {
            Device theOwner = this.Owner(aPlayId);
            // Returns -1 for an unknown handle, otherwise the member's own result.
            return theOwner == null ? -1 : theOwner.StopPlayback(aPlayId);
        }

        public override int PausePlayback(int aPlayId, bool aResume)
        {
            Device theOwner = this.Owner(aPlayId);
            return theOwner == null ? -1 : theOwner.PausePlayback(aPlayId, aResume);
        }

        public override int FindFileByTime(int aChannel, DateTime aStartTime, DateTime anEndTime, ref List<Record> aRecRecordList)
        {
            // The caller's list goes to the member by reference, so the member's results reach the
            // caller.
            return this.Member(aChannel).FindFileByTime(MEMBER_CHANNEL, aStartTime, anEndTime, ref aRecRecordList);
        }

        public override Tuple<int, string> DownloadVideo(int channelNum, DateTime startTime, DateTime stopTime, string filePath, bool anAddExtension, bool block = false)
        {
            Tuple<int, string> result = this.Member(channelNum).DownloadVideo(MEMBER_CHANNEL, startTime, stopTime, filePath, anAddExtension, block);
            // Download handles are recorded so that GetDownloadProgress and StopDownload can route
            // them.
            this.Own(this.Member(channelNum), result.Item1);
            return result;
        }

        public override async Task<Tuple<int, string>> DownloadVideoAsync(int aChannel, DateTime aStartTime, DateTime aStopTime, string aFilePath, bool anAddExtension, int aDownloadAsyncWaiting, bool aWaitForVideo = false)
        {
            // The handle is recorded only after the member's download task has finished.
            Tuple<int, string> result = await this.Member(aChannel).DownloadVideoAsync(MEMBER_CHANNEL, aStartTime, aStopTime, aFilePath, anAddExtension, aDownloadAsyncWaiting, aWaitForVideo);
            this.Own(this.Member(aChannel), result.Item1);
            return result;
        }

        public override int GetDownloadProgress(int aDownload, int aChannel = -1)
        {
            Device theOwner = this.Owner(aDownload);
            // The channel argument is not used; the owner is asked about its channel 0.
            return theOwner == null ? -1 : theOwner.GetDownloadProgress(aDownload, MEMBER_CHANNEL);
        }

        public override bool StopDownload(int aFileHandle)
        {
            Device theOwner = this.Owner(aFileHandle);
            return theOwner != null && theOwner.StopDownload(aFileHandle);
        }

        protected override double GetChnWidth(int aChannel, bool aHD, int aPlayId)
        {
            // The member's public GetChannelWidth is called because C# does not allow a derived
            // class to call a protected member through a Device reference.
            return this.Member(aChannel).GetChannelWidth(MEMBER_CHANNEL, aHD, aPlayId);
        }

        protected override double GetChnHeight(int aChannel, bool aHD, int aPlayId)
        {
            return this.Member(aChannel).GetChannelHeight(MEMBER_CHANNEL, aHD, aPlayId);
        }

        public override bool EnableAudio(int aPlayHandle)
        {
            Device theOwner = this.Owner(aPlayHandle);
            return theOwner != null && theOwner.EnableAudio(aPlayHandle);
        }

        public override bool DisableAudio(int aPlayHandle)
        {
            Device theOwner = this.Owner(aPlayHandle);
            return theOwner != null && theOwner.DisableAudio(aPlayHandle);
        }

        public override bool SetVolume(short aVolume = 100)
        {
            // Every member gets the volume; the result is true when at least one accepted it.
            return this.theMembers.Select(x => x.SetVolume(aVolume)).ToList().Any(x => x);
        }

        public override bool SetSecretKey(string aSecretKey)
        {
            // Every member gets the same key; the result is true only when all accepted it.
            return this.theMembers.Select(x => x.SetSecretKey(aSecretKey)).ToList().All(x => x);
        }

        public override bool GetEncryptStatus()
        {
            // True as soon as any member reports encryption, since Any stops at the first.
            return this.theMembers.Any(x => x.GetEncryptStatus());
        }

        public override bool SetFisheyeConfig(int aChannel, bool anEnabled, int aPlayId)
        {
            return this.Member(aChannel).SetFisheyeConfig(MEMBER_CHANNEL, anEnabled, aPlayId);
        }
    }
}
