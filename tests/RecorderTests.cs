/*
 * Tests drive the recorder driver through DeviceManager, checking login status mapping, live play,
 * PTZ and preset moves, recording search, downloads, snapshots, live saving, playback control,
 * composite devices and connection watching. Every test gets a fresh instance, so the
 * constructor-time fields log in a new recorder and make a new temporary folder each time, and
 * Dispose disconnects and removes them. SDK results that the driver does not return are read
 * afterwards with NET_SDK_GetLastError, so each such assert must come right after the call it
 * checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DeviceLib;
using DeviceLib.FendatorSmart;
using GALRIZO;
using Xunit;
using Record = DeviceLib.Record;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The recorder driver through DeviceManager, on the recorder stand-in (user admin, password
    /// 123456, default port, 4 channels).
    /// </summary>
    public class RecorderTests : IDisposable
    {
        /// <summary>
        /// Public so ViewModelTests can log in to the same recorder with the same account.
        /// </summary>
        public static readonly string ADDRESS = "127.0.0.1", USER = "admin", PASSWORD = "123456";
        /// <summary>
        /// START and STOP span 10:30 to 12:15 on one day. The search, download and playback tests
        /// all use this range.
        /// </summary>
        private static readonly DateTime START = new DateTime(2026, 12, 1, 10, 30, 0), STOP = new DateTime(2026, 12, 1, 12, 15, 0);

        /// <summary>
        /// Port 0 gives the recorder's default port, which AddRecorder checks. The final -1 leaves
        /// all four channels on the device. The composite test passes 2 and 3 there instead, and
        /// each member then carries one channel.
        /// </summary>
        private readonly Device theRecorder = DeviceManager.CreateDevice(ADDRESS, 0, USER, PASSWORD, -1);
        /// <summary>
        /// A Guid-named folder keeps each test's files apart from every other run.
        /// </summary>
        private readonly string theFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "recorder-" + Guid.NewGuid())).FullName;

        /// <summary>
        /// Disconnecting before the recursive delete means no download or live save is still
        /// attached to the device when its folder goes.
        /// </summary>
        public void Dispose()
        {
            theRecorder.Disconnect();
            Directory.Delete(theFolder, true);
        }

        [Fact]
        public void AddRecorder()
        {
            Assert.Equal(Device.DeviceStatus.EVERYTHING_OK, theRecorder.Status);
            Assert.Equal(FendatorSmartDevice.DEFAULT_PORT, theRecorder.Port);
            // The channel count is analog plus IP channels, and the recorder is expected to have 4
            // in total.
            Assert.Equal(4, theRecorder.NumAnalogChannels + theRecorder.NumIPChannels);
            Assert.True(theRecorder.IsOnline);

            // A wrong password still returns a Device object rather than throwing. Its Status says
            // why the login failed, and it reports zero channels.
            Device theWrong = DeviceManager.CreateDevice(ADDRESS, 0, USER, "wrong", -1);
            Assert.Equal(Device.DeviceStatus.WRONG_CREDENTIALS, theWrong.Status);
            Assert.Equal(0, theWrong.NumAnalogChannels + theWrong.NumIPChannels);
        }

        [Theory]
        [InlineData(DVR_NET_SDK.NET_SDK_SUCCESS, Device.DeviceStatus.EVERYTHING_OK)]
        [InlineData(DVR_NET_SDK.NET_SDK_PASSWORD_ERROR, Device.DeviceStatus.WRONG_CREDENTIALS)]
        [InlineData(DVR_NET_SDK.NET_SDK_USER_ERROR_NO_USER, Device.DeviceStatus.WRONG_CREDENTIALS)]
        [InlineData(DVR_NET_SDK.NET_SDK_LOGIN_REFUSED, Device.DeviceStatus.ACCOUNT_BLOCKED)]
        [InlineData(DVR_NET_SDK.NET_SDK_OVER_MAXLINK, Device.DeviceStatus.MAX_USERS)]
        [InlineData(DVR_NET_SDK.NET_SDK_MAX_USERNUM, Device.DeviceStatus.MAX_USERS)]
        [InlineData(DVR_NET_SDK.NET_SDK_NETWORK_FAIL_CONNECT, Device.DeviceStatus.DEVICE_OFFLINE)]
        [InlineData(DVR_NET_SDK.NET_SDK_DEVICE_OFFLINE, Device.DeviceStatus.DEVICE_OFFLINE)]
        [InlineData(DVR_NET_SDK.NET_SDK_NOSUPPORT, Device.DeviceStatus.UNKNOWN_DEVICE)]
        public void LoginErrorsMapToStatus(int anError, Device.DeviceStatus aStatus)
        {
            // The InlineData codes are ints, so they are cast to the uint that StatusFromError
            // takes. Several SDK codes fold into one status; for example, both MAX_LINK codes give
            // MAX_USERS.
            Assert.Equal(aStatus, FendatorSmartDevice.StatusFromError((uint)anError));
        }

        [Fact]
        public void WrongPortIsOffline()
        {
            // A port that does not answer gives DEVICE_OFFLINE rather than a credential status.
            Assert.Equal(Device.DeviceStatus.DEVICE_OFFLINE, DeviceManager.CreateDevice(ADDRESS, 1234, USER, PASSWORD, -1).Status);
        }

        [Fact]
        public void LivePlayAndStop()
        {
            // Play returns a play id, or -1 on failure. That id is the handle that Stop takes.
            int thePlayId = DeviceManager.Play(theRecorder, 1, IntPtr.Zero, true, true);
            Assert.NotEqual(-1, thePlayId);
            Assert.True(DeviceManager.Stop(theRecorder, thePlayId));
            // Stopping an id a second time returns false, so a play id is good for only one Stop.
            Assert.False(DeviceManager.Stop(theRecorder, thePlayId));
            // Channel 9 lies outside the recorder's 4 channels, so Play gives -1.
            Assert.Equal(-1, DeviceManager.Play(theRecorder, 9, IntPtr.Zero, true, true));
        }

        [Fact]
        public async Task PtzMoveOnTheLivePlay()
        {
            int thePlayId = DeviceManager.Play(theRecorder, 0, IntPtr.Zero, false, true);
            // PTZ commands go through the live play id. The SDK's last error is checked after each
            // command because Up itself returns only a Task.
            await DeviceManager.Up(theRecorder, 0, false, thePlayId, 1);
            Assert.Equal((uint)DVR_NET_SDK.NET_SDK_SUCCESS, DVR_NET_SDK.NET_SDK_GetLastError());
            await DeviceManager.Up(theRecorder, 0, true, thePlayId, 1);
            Assert.Equal((uint)DVR_NET_SDK.NET_SDK_SUCCESS, DVR_NET_SDK.NET_SDK_GetLastError());

            DeviceManager.Stop(theRecorder, thePlayId);
            // Once the play is stopped, its old id makes PTZ fail with NET_SDK_PARAMETER_ERROR.
            await DeviceManager.Left(theRecorder, 0, false, thePlayId, 1);
            Assert.Equal((uint)DVR_NET_SDK.NET_SDK_PARAMETER_ERROR, DVR_NET_SDK.NET_SDK_GetLastError());
        }

        [Fact]
        public async Task PresetMoveNeedsAKeptPreset()
        {
            int thePlayId = DeviceManager.Play(theRecorder, 2, IntPtr.Zero, false, true);
            // Moving to preset 7 before it has been stored fails with a parameter error. After
            // SetPositionToPresetIndex stores it, the same move succeeds.
            await DeviceManager.MoveToPresetPosition(theRecorder, 2, 7, thePlayId);
            Assert.Equal((uint)DVR_NET_SDK.NET_SDK_PARAMETER_ERROR, DVR_NET_SDK.NET_SDK_GetLastError());
            theRecorder.SetPositionToPresetIndex(2, 7, thePlayId);
            await DeviceManager.MoveToPresetPosition(theRecorder, 2, 7, thePlayId);
            Assert.Equal((uint)DVR_NET_SDK.NET_SDK_SUCCESS, DVR_NET_SDK.NET_SDK_GetLastError());
        }

        [Fact]
        public void SearchRecordingsOfARange()
        {
            List<Record> theRecords = new List<Record>();
            // FindFileByTime returns 0 on success and fills the list passed by ref.
            Assert.Equal(0, theRecorder.FindFileByTime(0, START, STOP, ref theRecords));

            // Three records come back, starting at 10:30, 11:00 and 12:00. The first starts at the
            // query's START, and the last ends at its STOP.
            Assert.Equal(new[] { START, new DateTime(2026, 12, 1, 11, 0, 0), new DateTime(2026, 12, 1, 12, 0, 0) }, theRecords.Select(x => x.theStartTime));
            Assert.Equal(STOP, theRecords.Last().theEndTime);
            Assert.Equal((int)FendatorRecord.RecordFileType.SCHEDULE_RECORDING, theRecords[0].theRecordType);
            Assert.Equal((int)FendatorRecord.RecordFileType.MOTION_DETECTION, theRecords[1].theRecordType);
            // A range whose start is after its stop returns -1.
            Assert.Equal(-1, theRecorder.FindFileByTime(0, STOP, START, ref theRecords));
        }

        [Fact]
        public void DownloadWithProgressToTheEnd()
        {
            // The returned path gets ".avi" added to the name passed in. Item1 is the download
            // handle that the progress and stop calls take.
            Tuple<int, string> theDownload = DeviceManager.DownloadVideo(theRecorder, 3, START, STOP, Path.Combine(theFolder, "clip"), true, false);
            Assert.Equal(Path.Combine(theFolder, "clip.avi"), theDownload.Item2);

            List<int> theProgress = new List<int>();
            // LastOrDefault reads 0 on the empty list, so the first poll always happens. Polling
            // continues until a reading reaches 100.
            while (theProgress.LastOrDefault() < 100)
            {
                theProgress.Add(DeviceManager.GetDownloadProgress(theRecorder, theDownload.Item1, 3));
            }

            // Pairing each reading with the next one requires progress to rise strictly over at
            // least two readings.
            Assert.True(theProgress.Count > 1 && theProgress.Zip(theProgress.Skip(1), (a, b) => a < b).All(x => x));
            Assert.StartsWith("DVR backup channel=3 start=2026-12-01 10:30:00", File.ReadAllText(theDownload.Item2));
            Assert.True(DeviceManager.StopDownload(theRecorder, theDownload.Item1));
            // After StopDownload, the handle is no longer known, and progress reads -1.
            Assert.Equal(-1, DeviceManager.GetDownloadProgress(theRecorder, theDownload.Item1, 3));
        }

        [Fact]
        public void SnapshotWritesAJpeg()
        {
            string theFile = DeviceManager.GetSnapshot(theRecorder, 0, Path.Combine(theFolder, "snap"), false, false);
            byte[] theBytes = File.ReadAllBytes(theFile);
            // The file is checked only by its first two bytes against a fixed signature.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, theBytes.Take(2));
            // A target folder that does not exist yields string.Empty rather than a path.
            Assert.Equal(string.Empty, DeviceManager.GetSnapshot(theRecorder, 0, Path.Combine(theFolder, "none", "snap"), false, false));
        }

        [Fact]
        public async Task LiveRecordingToAFile()
        {
            Tuple<int, string> theRecording = DeviceManager.StartLiveVideoSave(theRecorder, 1, Path.Combine(theFolder, "live"), true);
            // The stop is awaited before reading, because the closing "end=" line is in the file
            // only after StopLiveVideoSave.
            await DeviceManager.StopLiveVideoSave(theRecorder, theRecording.Item1);
            string[] theLines = File.ReadAllLines(theRecording.Item2);
            Assert.StartsWith("DVR live record channel=1", theLines[0]);
            Assert.StartsWith("end=", theLines.Last());
        }

        [Fact]
        public async Task PlaybackPauseResumeAndStop()
        {
            int thePlayId = DeviceManager.Playback(theRecorder, 0, START, STOP, IntPtr.Zero, true, true);
            Assert.NotEqual(-1, thePlayId);
            // Pausing an already paused playback gives NET_SDK_ORDER_ERROR. Resuming and the first
            // stop succeed, and a second stop fails on the stale id.
            await DeviceManager.PausePlayback(theRecorder, thePlayId, true);
            Assert.Equal((uint)DVR_NET_SDK.NET_SDK_SUCCESS, DVR_NET_SDK.NET_SDK_GetLastError());
            await DeviceManager.PausePlayback(theRecorder, thePlayId, true);
            Assert.Equal((uint)DVR_NET_SDK.NET_SDK_ORDER_ERROR, DVR_NET_SDK.NET_SDK_GetLastError());
            await DeviceManager.PausePlayback(theRecorder, thePlayId, false);
            Assert.Equal((uint)DVR_NET_SDK.NET_SDK_SUCCESS, DVR_NET_SDK.NET_SDK_GetLastError());
            await DeviceManager.StopPlayback(theRecorder, thePlayId);
            Assert.Equal((uint)DVR_NET_SDK.NET_SDK_SUCCESS, DVR_NET_SDK.NET_SDK_GetLastError());
            await DeviceManager.StopPlayback(theRecorder, thePlayId);
            Assert.Equal((uint)DVR_NET_SDK.NET_SDK_PARAMETER_ERROR, DVR_NET_SDK.NET_SDK_GetLastError());
        }

        [Fact]
        public void FavouriteCompositeRoutesToItsMemberAndChannel()
        {
            // Each member carries one channel, 2 and 3, so composite channel 0 routes to recorder
            // channel 2 and composite channel 1 routes to recorder channel 3.
            Device theComposite = DeviceManager.CreateDevice(new List<Device>
            {
                DeviceManager.CreateDevice(ADDRESS, 0, USER, PASSWORD, 2),
                DeviceManager.CreateDevice(ADDRESS, 0, USER, PASSWORD, 3)
            });
            Assert.Equal(DeviceVendor.COMPOSITE, theComposite.DevVendor);
            Assert.Equal(2, theComposite.NumAnalogChannels + theComposite.NumIPChannels);
            Assert.Equal(Device.DeviceStatus.EVERYTHING_OK, theComposite.Status);

            Tuple<int, string> theDownload = DeviceManager.DownloadVideo(theComposite, 1, START, STOP, Path.Combine(theFolder, "fav"), true, true);
            // The backup header names channel=3, which shows composite channel 1 reached the
            // second member's channel.
            Assert.StartsWith("DVR backup channel=3 ", File.ReadAllText(theDownload.Item2));
            // With the final DownloadVideo flag set, progress already reads 100 right after the
            // call. The earlier download had that flag clear and had to be polled.
            Assert.Equal(100, DeviceManager.GetDownloadProgress(theComposite, theDownload.Item1, 1));

            int thePlayId = DeviceManager.Play(theComposite, 0, IntPtr.Zero, false, true);
            Assert.True(DeviceManager.Stop(theComposite, thePlayId));
            // Disconnecting the composite reports success and leaves it offline.
            Assert.True(theComposite.Disconnect());
            Assert.False(theComposite.IsOnline);
        }

        [Fact]
        public void WatchedRecorderRaisesConnectionEventWhenItDrops()
        {
            List<Device.ConnectivityLevel> theLevels = new List<Device.ConnectivityLevel>();
            // The handler locks the list because it is filled off the test thread and read by the
            // SpinUntil checks.
            theRecorder.ConnectionEvent += (aSender, anArgs) => { lock (theLevels) { theLevels.Add(anArgs.ConnectivityLevel); } };
            DeviceManager.ManageDevice(theRecorder);
            try
            {
                // Setting DVR_OFFLINE to 1 is how the test takes the recorder down. Clearing it
                // brings the recorder back. Each change is given up to 10 seconds to show up as an
                // event.
                Environment.SetEnvironmentVariable("DVR_OFFLINE", "1");
                Assert.True(SpinWait.SpinUntil(() => { lock (theLevels) { return theLevels.Count > 0; } }, 10000));
                Assert.Equal(Device.ConnectivityLevel.OFFLINE, theLevels[0]);
                Assert.Equal(Device.DeviceStatus.DEVICE_OFFLINE, theRecorder.Status);

                Environment.SetEnvironmentVariable("DVR_OFFLINE", null);
                Assert.True(SpinWait.SpinUntil(() => { lock (theLevels) { return theLevels.Count > 1; } }, 10000));
                Assert.Equal(Device.ConnectivityLevel.ONLINE, theLevels[1]);
            }
            finally
            {
                // The finally block clears the variable and stops management even when an assert
                // fails. Without it, later tests, which run one at a time, would find the recorder
                // offline or still watched.
                Environment.SetEnvironmentVariable("DVR_OFFLINE", null);
                DeviceManager.DeleteDevice(theRecorder);
            }
        }
    }
}
