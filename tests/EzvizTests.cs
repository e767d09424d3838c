/*
 * xUnit tests of the EZVIZ account path. Each test logs in through DeviceManager with a token from
 * a freshly reset EzvizPlatform. The tests then check login results, device listing, adding with a
 * safe code, renaming, deleting, status and channels, live play with PTZ and presets, encrypted
 * play, recording search and snapshots. Cloud devices are built as EzvizDevice objects from the
 * account's access token and session id, and are registered with DeviceManager before use. Some
 * tests write to the platform's account file or to the EZVIZ_ACCOUNT_FILE variable, so the class
 * belongs to one xUnit collection, whose tests do not run in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using DeviceLib;
using DeviceLib.Ezviz;
using DeviceLib.src.Ezviz;
using HKNetSDKCS;
using Xunit;
using Record = DeviceLib.Record;

namespace Tests
{
    /// <summary>
    /// The EZVIZ account through DeviceManager and EzvizDevice, on the EZVIZ SDK and platform
    /// stand-ins.
    /// </summary>
    [Collection("EZVIZ")]
    public class EzvizTests : IDisposable
    {
        /// <summary>
        /// xUnit supplies this through the constructor and it is shared across tests, which is why
        /// the constructor resets it before each login.
        /// </summary>
        private readonly EzvizPlatform thePlatform;
        private readonly Device theAccount;
        /// <summary>
        /// A new folder per test instance, named with a Guid so it cannot clash with other runs.
        /// </summary>
        private readonly string theFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ezviz-" + Guid.NewGuid())).FullName;

        public EzvizTests(EzvizPlatform aPlatform)
        {
            thePlatform = aPlatform;
            // Reset before login, so every test starts from the same devices; the list, add,
            // rename and delete tests rely on this.
            thePlatform.Reset();
            theAccount = DeviceManager.Login(thePlatform.Token());
        }

        public void Dispose()
        {
            // Disconnects the account, then deletes the folder and everything in it.
            theAccount.Disconnect();
            Directory.Delete(theFolder, true);
        }

        /// <summary> The safe code the platform takes: the lower-case MD5 of the security code. </summary>
        private static string SafeCode(string aSecurityCode)
        {
            using (MD5 theMd5 = MD5.Create())
            {
                // Each hash byte becomes two lower-case hex digits, giving 32 characters for the
                // 16-byte MD5.
                return string.Concat(theMd5.ComputeHash(Encoding.UTF8.GetBytes(aSecurityCode)).Select(x => x.ToString("x2")));
            }
        }

        /// <summary> A device of the account, as the program makes one for each cloud device. </summary>
        private Device CloudDevice(string aSerial)
        {
            // The device reuses the account's access token and session id instead of logging in by
            // itself.
            Device theDevice = new EzvizDevice(aSerial, theAccount.AccessTokenStr, theAccount.SessionIdStr);
            // Registers the device with DeviceManager under this serial, as the program does for a
            // chosen cloud device.
            DeviceManager.SetSelectedEvizDevice(theDevice, aSerial);
            return theDevice;
        }

        private List<string> Names()
        {
            // One entry per camera, as serial and name, so a device with two cameras appears
            // twice.
            return DeviceManager.GetEzvizDevices(theAccount).Select(x => x.deviceSerial + " " + x.deviceName).ToList();
        }

        [Fact]
        public void LoginWithAToken()
        {
            Assert.Equal(Device.DeviceStatus.EVERYTHING_OK, theAccount.Status);
            Assert.NotEqual(-1, theAccount.LoginId);
            Assert.Equal(DeviceVendor.EZVIZ, theAccount.DevVendor);
            // A token the platform refuses gives DEVICE_TOKEN_INVALID rather than an exception.
            Assert.Equal(Device.DeviceStatus.DEVICE_TOKEN_INVALID, DeviceManager.Login("refused").Status);

            // Without a token the SDK logs in; here it cannot keep its token in the account file.
            Environment.SetEnvironmentVariable("EZVIZ_ACCOUNT_FILE", Path.Combine(theFolder, "missing", "account.tsv"));
            try
            {
                // Login without a token fails with LoginId -1 when the account file's folder does
                // not exist.
                Assert.Equal(-1, DeviceManager.Login(null).LoginId);
            }
            finally
            {
                // Restored in finally, so later tests read the platform's account file even if the
                // assert fails.
                Environment.SetEnvironmentVariable("EZVIZ_ACCOUNT_FILE", thePlatform.AccountFile);
            }
        }

        [Fact]
        public void P2PTokenCall()
        {
            // Tokens from the platform carry the at. prefix.
            Assert.StartsWith("at.", thePlatform.Token());
            // A wrong secret gives a refusal code and no data.
            var theRefusal = EzvizSDKAddon.GetAccessTokenByHttp(EzvizDevice.AUTH_ADDRESS, EzvizPlatform.APP_KEY, "wrong");
            Assert.Equal("10030", theRefusal.Code);
            Assert.Null(theRefusal.Data);
        }

        [Fact]
        public void ListTheAccountsDevices()
        {
            List<EzvizDeviceInfo> theCameras = DeviceManager.GetEzvizDevices(theAccount);
            // Camera ids come back in account order, two of them for SN100.
            Assert.Equal(new[] { "cam100-1", "cam100-2", "cam200-1", "cam400-1" }, theCameras.Select(x => x.cameraId));
            Assert.Equal(1, theCameras[2].isEncrypt);
            Assert.Equal(1, theCameras[3].isShared);
            // A device from CreateDevice, never logged in, lists no cameras.
            Assert.Empty(DeviceManager.GetEzvizDevices(DeviceManager.CreateDevice()));
        }

        [Fact]
        public void AddWithTheSafeCode()
        {
            // A wrong safe code and an unknown serial both return -1.
            Assert.Equal(-1, DeviceManager.AddDevice(theAccount, "SN300", SafeCode("WRONG"), "Garage door"));
            Assert.Equal(-1, DeviceManager.AddDevice(theAccount, "SN999", SafeCode("GARAGE"), "Garage door"));
            Assert.DoesNotContain("SN300 Garage", Names());

            // The correct safe code returns 200, and the device then appears in the list with its
            // name.
            Assert.Equal(200, DeviceManager.AddDevice(theAccount, "SN300", SafeCode("GARAGE"), "Garage door"));
            Assert.Contains("SN300 Garage door", Names());
        }

        [Fact]
        public void Rename()
        {
            Assert.Equal(200, DeviceManager.EditDevice(theAccount, "SN100", "Lobby"));
            // Both cameras of SN100 take the new name.
            Assert.Equal(new[] { "SN100 Lobby", "SN100 Lobby" }, Names().Take(2));
        }

        [Fact]
        public void Delete()
        {
            Assert.Equal(0, DeviceManager.DeleteDevice(theAccount, "SN200"));
            Assert.DoesNotContain("SN200 Office", Names());
            // Deleting the same serial again returns -1, since it is gone.
            Assert.Equal(-1, DeviceManager.DeleteDevice(theAccount, "SN200"));
        }

        [Fact]
        public void SelectADeviceAndItsStatus()
        {
            Device theHall = this.CloudDevice("SN100");
            Assert.Equal(Device.DeviceStatus.EVERYTHING_OK, theHall.Status);
            Assert.True(theHall.IsOnline);
            // SN100 has channels 1 and 2.
            Assert.Equal(new[] { 1, 2 }, theHall.ChannelNameList.Select(x => x.Item1));

            // A camera name with '@' before its first space, or no number before '@', is channel 1.
            File.AppendAllText(thePlatform.AccountFile, "camera\tSN500\tdev500\tPorch\tPORCH1\t1\t1\t0\t0\tcam500-1\tPorch@Front 2\n" +
                "camera\tSN500\tdev500\tPorch\tPORCH1\t1\t1\t0\t0\tcam500-2\tFront door@Porch\n");
            // Both new camera lines parse to channel 1, per the rule above.
            Assert.Equal(new[] { 1, 1 }, this.CloudDevice("SN500").ChannelNameList.Select(x => x.Item1));

            Device theShed = this.CloudDevice("SN400");
            // SN400 is reported offline, both in Status and in IsOnline.
            Assert.Equal(Device.DeviceStatus.DEVICE_OFFLINE, theShed.Status);
            Assert.False(theShed.IsOnline);
        }

        [Fact]
        public async Task PlayWithPtzAndPresets()
        {
            Device theHall = this.CloudDevice("SN100");
            Assert.Equal(2, theHall.NumAnalogChannels + theHall.NumIPChannels);
            // Playing channel 1 leaves the SDK's last error code at 0.
            int thePlayId = DeviceManager.Play(theHall, 1, IntPtr.Zero, true, true);
            Assert.Equal(0, HKNetSDKCS.HKNetSDKCS.OpenSDK_GetLastErrorCode());

            // PTZ starts with aStop false and stops with aStop true, at speed 1, and neither call
            // leaves an SDK error.
            await DeviceManager.Up(theHall, 1, false, thePlayId, 1);
            Assert.Equal(0, HKNetSDKCS.HKNetSDKCS.OpenSDK_GetLastErrorCode());
            await DeviceManager.Up(theHall, 1, true, thePlayId, 1);
            Assert.Equal(0, HKNetSDKCS.HKNetSDKCS.OpenSDK_GetLastErrorCode());

            // Saving the current position returns a positive preset index. Moving to it returns
            // 200, and moving to the next, unsaved index returns a different code.
            int theIndex = EzvizSDKAddon.SetPositionToPresetIndexByHttp(EzvizDevice.PLATFORM_ADDRESS, theHall.AccessTokenStr, "SN100", 1);
            Assert.True(theIndex > 0);
            Assert.Equal(200, EzvizSDKAddon.MoveToPresetPositionByHttp(EzvizDevice.PLATFORM_ADDRESS, theHall.AccessTokenStr, "SN100", 1, theIndex));
            Assert.Equal(60016, EzvizSDKAddon.MoveToPresetPositionByHttp(EzvizDevice.PLATFORM_ADDRESS, theHall.AccessTokenStr, "SN100", 1, theIndex + 1));

            // The first Stop succeeds; the second fails because the handle is already released.
            Assert.True(DeviceManager.Stop(theHall, thePlayId));
            Assert.False(DeviceManager.Stop(theHall, thePlayId));
        }

        [Fact]
        public void EncryptedDevicePlaysWithItsSafeCode()
        {
            Device theOffice = this.CloudDevice("SN200");
            Assert.True(theOffice.GetEncryptStatus());
            // Without the secret key, play on the encrypted device leaves a nonzero SDK error
            // code.
            DeviceManager.Play(theOffice, 0, IntPtr.Zero, false, true);
            Assert.Equal(400035, HKNetSDKCS.HKNetSDKCS.OpenSDK_GetLastErrorCode());

            // After the key is set, the same play succeeds with error code 0.
            DeviceManager.SetSecretKey(theOffice, "SECRET");
            DeviceManager.Play(theOffice, 0, IntPtr.Zero, false, true);
            Assert.Equal(0, HKNetSDKCS.HKNetSDKCS.OpenSDK_GetLastErrorCode());
        }

        [Fact]
        public void SearchRecordingsThroughTheCallback()
        {
            List<Record> theRecords = new List<Record>();
            // The search returns 0 and fills the list through the device's record callback.
            Assert.Equal(0, this.CloudDevice("SN100").FindFileByTime(0, new DateTime(2026, 12, 1, 10, 30, 0), new DateTime(2026, 12, 1, 12, 15, 0), ref theRecords));
            // Start times span three hours, one record for each hour.
            Assert.Equal(new[] { 10, 11, 12 }, theRecords.Select(x => x.theStartTime.Hour));
            // The last record is cut off at the search's end time.
            Assert.Equal(new DateTime(2026, 12, 1, 12, 15, 0), theRecords.Last().theEndTime);
        }

        [Fact]
        public void SnapshotOfThePlayingCamera()
        {
            Device theHall = this.CloudDevice("SN100");
            // With nothing playing, the snapshot returns an empty string.
            Assert.Equal(string.Empty, DeviceManager.GetSnapshot(theHall, 0, Path.Combine(theFolder, "snap"), false, false));
            DeviceManager.Play(theHall, 0, IntPtr.Zero, false, true);
            string theFile = DeviceManager.GetSnapshot(theHall, 0, Path.Combine(theFolder, "snap"), false, false);
            // After play the snapshot returns a file path, and the test checks the file's first
            // two bytes.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(theFile).Take(2));
        }
    }
}
