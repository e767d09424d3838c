/*
 * Tests drive BradaToViewModel the way its windows do: through commands, properties and methods,
 * against the recorder and the EZVIZ platform. The platform comes from the "EZVIZ" collection and
 * is reset in every constructor, and each test works in its own data folder. The outcome of a
 * command is read from the last PropertyChanged name the view model raised. Persistence is checked
 * by building a second view model on the same data folder and reading back what the first one
 * saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using BradaTo.Controls;
using BradaTo.Helpers;
using BradaTo.Utils;
using BradaTo.ViewModel;
using GALRIZO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The program's view model as its windows call it, on the recorder and EZVIZ stand-ins.
    /// </summary>
    [Collection("EZVIZ")]
    public class ViewModelTests : IDisposable
    {
        /// <summary>
        /// The platform instance is shared by the whole collection. Reset in the constructor gives
        /// each test the same starting state.
        /// </summary>
        private readonly EzvizPlatform thePlatform;
        private readonly string theFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "bradato-" + Guid.NewGuid())).FullName;
        private readonly string theDataFolder;
        private readonly BradaToViewModel theViewModel;
        /// <summary>
        /// This records property names in the order they were raised. Tests read the last one as
        /// the result of the command just run, such as "NewDeviceAdded" or "EditDeviceFailed".
        /// </summary>
        private readonly List<string> theChanges = new List<string>();

        public ViewModelTests(EzvizPlatform aPlatform)
        {
            thePlatform = aPlatform;
            thePlatform.Reset();
            theDataFolder = Path.Combine(theFolder, "data");
            // The data folder is not created here. The view model is given the path and keeps its
            // saved files there.
            theViewModel = new BradaToViewModel(theDataFolder);
            theViewModel.PropertyChanged += (aSender, anArgs) => theChanges.Add(anArgs.PropertyName);
        }

        public void Dispose()
        {
            // ConnectedDevice is null when a test never connected, so the disconnect is skipped in
            // that case.
            theViewModel.ConnectedDevice?.Disconnect();
            Directory.Delete(theFolder, true);
        }

        /// <summary> Adds a recorder through the add window's command; gives the list's entry. </summary>
        private DeviceViewModel NewRecorder(string aName, string aPassword = "123456")
        {
            theViewModel.NewDevice.FriendlyName = aName;
            theViewModel.NewDevice.IpAddress = RecorderTests.ADDRESS;
            theViewModel.NewDevice.Username = RecorderTests.USER;
            theViewModel.NewDevice.Password = aPassword;
            // The add command reads the fields set on NewDevice. LastOrDefault gives null when the
            // add failed and nothing was appended.
            theViewModel.NewDeviceCommand.Execute(null);
            return theViewModel.theDevices.LastOrDefault();
        }

        [Fact]
        public void AddARecorder()
        {
            DeviceViewModel theDevice = this.NewRecorder("Hall");
            Assert.Equal("NewDeviceAdded", theChanges.Last());
            Assert.Equal(DeviceStatus.EVERYTHING_OK, theDevice.Status);
            Assert.Equal(4, theDevice.NumChannels);
            // No port was entered, and the entry records 9008, the same port the XML import names
            // for the recorder.
            Assert.Equal(9008, theDevice.Port);
        }

        [Fact]
        public void AFailedAddKeepsWhyOnTheNewDevice()
        {
            this.NewRecorder("Shed", "wrong");
            Assert.Equal("NewDeviceFailed", theChanges.Last());
            Assert.Empty(theViewModel.theDevices);
            Assert.Equal(DeviceStatus.WRONG_CREDENTIALS, theViewModel.NewDevice.Status);
            // A failed add leaves every entered field on NewDevice, so the window can show them
            // again with the reason.
            Assert.Equal(new[] { "Shed", RecorderTests.ADDRESS, RecorderTests.USER, "wrong" }, new[] { theViewModel.NewDevice.FriendlyName, theViewModel.NewDevice.IpAddress, theViewModel.NewDevice.Username, theViewModel.NewDevice.Password });
        }

        [Fact]
        public void EditAppliesWhenTheDeviceAnswers()
        {
            DeviceViewModel theDevice = this.NewRecorder("Hall");
            // ModifiedDevice selects the entry that the edit, cancel and delete commands act on.
            theViewModel.ModifiedDevice = theDevice;
            theDevice.BeginEdit();
            theDevice.Password = "wrong";
            // The wrong password fails the check against the device. CancelEdit then puts back the
            // values from before BeginEdit.
            theViewModel.EditDeviceCommand.Execute(null);
            Assert.Equal("EditDeviceFailed", theChanges.Last());
            theDevice.CancelEdit();

            theDevice.BeginEdit();
            theDevice.FriendlyName = "Lobby";
            theViewModel.EditDeviceCommand.Execute(null);
            Assert.Equal("EditDeviceAdded", theChanges.Last());
            Assert.False(theDevice.IsInEditMode);
            // A second view model on the same folder reads the renamed entry, so a successful edit
            // is saved at once.
            Assert.Equal("Lobby", new BradaToViewModel(theDataFolder).theDevices.Single().FriendlyName);

            theViewModel.ConnectDevice(theDevice);
            theDevice.BeginEdit();
            theViewModel.EditDeviceCommand.Execute(null);
            // Once the entry is the connected device, the same edit ends in "EditDeviceReconnect"
            // instead of "EditDeviceAdded".
            Assert.Equal("EditDeviceReconnect", theChanges.Last());
        }

        [Fact]
        public void CancelAnEdit()
        {
            DeviceViewModel theDevice = this.NewRecorder("Hall");
            theViewModel.ModifiedDevice = theDevice;
            // Cancel is enabled only while the selected entry is in edit mode, before BeginEdit
            // and again after the cancel.
            Assert.False(theViewModel.CancelEditDeviceCommand.CanExecute(null));
            theDevice.BeginEdit();
            theDevice.FriendlyName = "Lobby";
            Assert.True(theViewModel.CancelEditDeviceCommand.CanExecute(null));
            theViewModel.CancelEditDeviceCommand.Execute(null);
            Assert.Equal("Hall", theDevice.FriendlyName);
            Assert.False(theViewModel.CancelEditDeviceCommand.CanExecute(null));
        }

        [Fact]
        public void DeleteTakesItsFavourites()
        {
            DeviceViewModel theHall = this.NewRecorder("Hall");
            DeviceViewModel theShed = this.NewRecorder("Shed");
            theViewModel.ConnectDevice(theShed);
            // AddFavourite takes a channel of the connected device. Shed gives channel 0, then
            // Hall gives 1 and 2; channel 1 is added twice but counted once, so the total is 3.
            theViewModel.AddFavourite(0);
            theViewModel.ConnectDevice(theHall);
            theViewModel.AddFavourite(1);
            theViewModel.AddFavourite(1);
            theViewModel.AddFavourite(2);
            Assert.Equal(3, theViewModel.theFavouriteDevices.Count);

            theViewModel.ModifiedDevice = theHall;
            // Deleting Hall drops its two favourites and its connection and leaves only Shed's.
            // After that, the delete command can no longer run.
            theViewModel.DeleteDeviceCommand.Execute(null);
            Assert.Equal(new[] { theShed }, theViewModel.theDevices);
            Assert.Equal(new[] { "Shed" }, theViewModel.theFavouriteDevices.Select(x => x.FavouriteFriendyName));
            Assert.Null(theViewModel.ConnectedDevice);
            Assert.False(theViewModel.DeleteDeviceCommand.CanExecute(null));
        }

        [Fact]
        public void FavouritesConnectAsOneDeviceAndPurge()
        {
            theViewModel.ConnectDevice(this.NewRecorder("Hall"));
            theViewModel.AddFavourite(0);
            theViewModel.AddFavourite(3);
            // Favourites on channels 0 and 3 become one connected device with 2 channels. Its
            // channel 1 downloads recorder channel 3, as the backup header shows.
            theViewModel.ConnectToFavourites();
            Assert.True(theViewModel.ConnectedDevice.IsFavouriteDevice);
            Assert.Equal(2, theViewModel.ConnectedDevice.NumChannels);
            Assert.Equal(DeviceStatus.EVERYTHING_OK, theViewModel.ConnectedDevice.Status);
            Assert.StartsWith("DVR backup channel=3 ", File.ReadAllText(theViewModel.ConnectedDevice.DownloadVideo(1, DateTime.Today, DateTime.Today.AddHours(1), Path.Combine(theFolder, "fav"), true, true).Item2));

            theViewModel.theFavouriteDevices[0].FavouriteUnchecked = true;
            // Purge removes the unchecked favourite, channel 0, and saves the rest. The read-back
            // then holds only channel 3.
            theViewModel.PurgeFavouritesCommand.Execute(null);
            Assert.Equal(new[] { 3 }, new BradaToViewModel(theDataFolder).theFavouriteDevices.Select(x => x.FavouriteChannelNumber));
        }

        /// <summary> The favourites window's Save puts a new favourites device in place of the connected one. </summary>
        [Fact]
        public void FavouritesPlayAfterTheFavouritesWindowsSave()
        {
            theViewModel.ConnectDevice(this.NewRecorder("Hall"));
            theViewModel.AddFavourite(0);
            theViewModel.AddFavourite(3);
            theViewModel.ConnectToFavourites();
            DeviceViewModel theReplaced = theViewModel.ConnectedDevice;

            theViewModel.theFavouriteDevices[0].FavouriteUnchecked = true;
            theViewModel.PurgeFavouritesCommand.Execute(null);
            // Assigning a new device to ConnectedDevice takes the replaced favourites device
            // offline. The new device is built from the single favourite left, so it has 1 channel
            // that plays.
            theViewModel.ConnectedDevice = new DeviceViewModel(theViewModel.theFavouriteDevices);
            Assert.False(theReplaced.IsOnline);
            Assert.Equal(1, theViewModel.ConnectedDevice.NumChannels);
            Assert.NotEqual(-1, theViewModel.ConnectedDevice.Play(IntPtr.Zero, 0, false, true));
        }

        [Fact]
        public void SavedListIsReadBackFromTheEncryptedFile()
        {
            this.NewRecorder("Hall");
            theViewModel.ConnectDevice(theViewModel.theDevices[0]);
            theViewModel.AddFavourite(2);
            // Setting VideoDefaultFolder is saved as well. The read-back returns it unchanged,
            // trailing slash included.
            theViewModel.VideoDefaultFolder = theFolder + "/videos/";

            BradaToViewModel theReadBack = new BradaToViewModel(theDataFolder);
            DeviceViewModel theDevice = theReadBack.theDevices.Single();
            Assert.Equal(new object[] { "Hall", RecorderTests.ADDRESS, 9008, RecorderTests.USER, RecorderTests.PASSWORD, 4 }, new object[] { theDevice.FriendlyName, theDevice.IpAddress, theDevice.Port, theDevice.Username, theDevice.Password, theDevice.NumChannels });
            Assert.Equal(2, theReadBack.theFavouriteDevices.Single().FavouriteChannelNumber);
            Assert.Equal(theFolder + "/videos/", theReadBack.VideoDefaultFolder);

            // Neither the name nor the password appears in the saved file when it is read as UTF-8
            // text.
            string theFile = Encoding.UTF8.GetString(File.ReadAllBytes(Path.Combine(theDataFolder, "devices.dat")));
            Assert.DoesNotContain("Hall", theFile);
            Assert.DoesNotContain(RecorderTests.PASSWORD, theFile);

            // The cipher: a missing input leaves the data file as it was, a wrong key is told, and a
            // 32-byte key works.
            string theDataFile = Path.Combine(theDataFolder, "devices.dat"), thePlain = Path.Combine(theFolder, "plain"), theCopy = Path.Combine(theFolder, "copy");
            // EncryptFile with a missing input throws. The data file still reads back afterwards,
            // with "Hall" intact.
            Assert.ThrowsAny<Exception>(() => FileEncrypter.EncryptFile(Path.Combine(theFolder, "missing"), theDataFile, "BradaToDeviceKey"));
            Assert.Equal("Hall", new BradaToViewModel(theDataFolder).theDevices.Single().FriendlyName);
            Assert.ThrowsAny<Exception>(() => FileEncrypter.DecryptFile(theDataFile, thePlain, "AnotherDeviceKey"));
            FileEncrypter.EncryptFile(theDataFile, thePlain, "A device key of thirty-two bytes");
            FileEncrypter.DecryptFile(thePlain, theCopy, "A device key of thirty-two bytes");
            // A round trip through EncryptFile and DecryptFile with the same key returns the data
            // file byte for byte.
            Assert.Equal(File.ReadAllBytes(theDataFile), File.ReadAllBytes(theCopy));
        }

        [Fact]
        public void ImportFromAnXmlFile()
        {
            this.NewRecorder("Hall");
            string theFile = Path.Combine(theFolder, "devices.xml");
            File.WriteAllText(theFile, "<Devices>\n" +
                "  <Device name=\"Hall again\" address=\"127.0.0.1\" port=\"9008\" user=\"admin\" password=\"123456\" />\n" +
                "  <Device name=\"Gate\" address=\"localhost\" port=\"0\" user=\"admin\" password=\"123456\" />\n" +
                "</Devices>\n");
            // The missing second file does not stop the import. "Hall again" has the same address
            // and port as Hall, and only Hall stays in the list. "Gate", with port 0, is added and
            // reports 4 channels.
            theViewModel.ImportFromFile(new[] { theFile, Path.Combine(theFolder, "missing.xml") });
            Assert.Equal(new[] { "Hall", "Gate" }, theViewModel.theDevices.Select(x => x.FriendlyName));
            Assert.Equal(4, theViewModel.theDevices[1].NumChannels);
            // The connection type follows the form of the address: a numeric address gives
            // ADDRESS_IP and a host name gives ADDRESS_DNS.
            Assert.Equal(new[] { (int)ConnectionTypes.ADDRESS_IP, (int)ConnectionTypes.ADDRESS_DNS }, theViewModel.theDevices.Select(x => x.ConnectionType));
        }

        [Fact]
        public void LiveRecordingToTheVideoFolder()
        {
            theViewModel.VideoDefaultFolder = theFolder + "/";
            theViewModel.ConnectDevice(this.NewRecorder("Hall"));
            // StartRecording(2) records channel 2, but the file is named Hall_3_…, so the file
            // name uses the one-based channel number.
            theViewModel.StartRecording(2);
            Assert.True(theViewModel.IsRecording);
            theViewModel.EndRecording();
            Assert.False(theViewModel.IsRecording);
            Assert.StartsWith("DVR live record channel=2", File.ReadAllText(Directory.GetFiles(theFolder, "Hall_3_*.avi").Single()));
        }

        [Fact]
        public void DownloadsOfTwoSelectedChannels()
        {
            theViewModel.VideoDefaultFolder = theFolder + "/";
            theViewModel.ConnectDevice(this.NewRecorder("Hall"));
            theViewModel.StartDownloadDateTime = theViewModel.EndDownloadDateTime = new DateTime(2026, 12, 1);
            theViewModel.StartHour = 10;
            theViewModel.EndHour = 11;
            // With EndMinute -1 and EndHour 11, the stop time comes out as 11:59:00. The start
            // minute is left unset and reads 00.
            theViewModel.EndMinute = -1;
            SelectionList<RecordingChannel> theChannels = new SelectionList<RecordingChannel>(Enumerable.Range(0, 4).Select(x => new RecordingChannel(x, "Channel " + (x + 1))));
            // Only channels 1 and 3 are selected, so exactly two .avi files are expected, one per
            // channel.
            theChannels[1].IsItemSelected = theChannels[3].IsItemSelected = true;

            // With the first argument true, both downloads have finished by the time
            // StartDownloads returns: IsDownloading is false and progress is 100.
            theViewModel.StartDownloads(true, theChannels);
            Assert.False(theViewModel.IsDownloading);
            Assert.Equal(100, theViewModel.DownloadProgress);
            Assert.Equal(new[] { "DVR backup channel=1 start=2026-12-01 10:00:00 stop=2026-12-01 11:59:00", "DVR backup channel=3 start=2026-12-01 10:00:00 stop=2026-12-01 11:59:00" },
                Directory.GetFiles(theFolder, "*.avi").OrderBy(x => x).Select(x => File.ReadLines(x).First()));
        }

        /// <summary> The main window's sound and fisheye check boxes, on a live play and a playback. </summary>
        [Fact]
        public void SoundAndFisheyeReachTheRecorder()
        {
            theViewModel.ConnectDevice(this.NewRecorder("Hall"));
            DeviceViewModel theDevice = theViewModel.ConnectedDevice;
            int theLive = theDevice.Play(IntPtr.Zero, 1, false, true);
            theDevice.EnableAudio(theLive);
            // Setting the voice volume succeeds only while audio is enabled on that play id.
            // SpinUntil allows up to 2 seconds for the change to reach the recorder.
            Assert.True(SpinWait.SpinUntil(() => DVR_NET_SDK.NET_SDK_SetVoiceComClientVolume(theLive, 50), 2000));
            theDevice.DisableAudio(theLive);
            Assert.True(SpinWait.SpinUntil(() => !DVR_NET_SDK.NET_SDK_SetVoiceComClientVolume(theLive, 50), 2000));

            // An unknown play id makes SetFisheye fail with a parameter error. The live id
            // succeeds.
            theDevice.SetFisheye(true, 1, theLive + 1000);
            Assert.Equal((uint)DVR_NET_SDK.NET_SDK_PARAMETER_ERROR, DVR_NET_SDK.NET_SDK_GetLastError());
            theDevice.SetFisheye(true, 1, theLive);
            Assert.Equal((uint)DVR_NET_SDK.NET_SDK_SUCCESS, DVR_NET_SDK.NET_SDK_GetLastError());

            uint thePosition = 0;
            int thePlayback = theDevice.Playback(IntPtr.Zero, 0, DateTime.Today, DateTime.Today.AddHours(1), false);
            theDevice.EnableAudioRec(thePlayback);
            // On a playback, the audio volume control works only between EnableAudioRec and
            // DisableAudioRec.
            Assert.True(SpinWait.SpinUntil(() => DVR_NET_SDK.NET_SDK_PlayBackControl(thePlayback, DVR_NET_SDK.NET_SDK_PLAYCTRL_TYPE.NET_SDK_PLAYCTRL_AUDIOVOLUME, 5000, ref thePosition), 2000));
            theDevice.DisableAudioRec(thePlayback);
            Assert.True(SpinWait.SpinUntil(() => !DVR_NET_SDK.NET_SDK_PlayBackControl(thePlayback, DVR_NET_SDK.NET_SDK_PLAYCTRL_TYPE.NET_SDK_PLAYCTRL_AUDIOVOLUME, 5000, ref thePosition), 2000));
        }

        [Fact]
        public void P2PLoginThenEzvizSessionListsTheCloudDevices()
        {
            theViewModel.FendatorP2PUsername = EzvizPlatform.APP_KEY;
            theViewModel.FendatorP2PPassword = "wrong";
            // A wrong P2P password returns false and leaves the session disabled.
            Assert.False(theViewModel.FendatorP2PConnect());
            Assert.False(theViewModel.FendatorP2PSessionEnabled);

            theViewModel.FendatorP2PPassword = EzvizPlatform.APP_SECRET;
            Assert.True(theViewModel.FendatorP2PConnect());
            Assert.True(theViewModel.FendatorP2PSessionEnabled);
            theViewModel.EzvizConnect();
            // EzvizConnect replaces the list with the cloud devices, each carrying its serial in
            // IpAddress. SN400 reports DEVICE_OFFLINE.
            Assert.Equal(new[] { "SN100 Hall", "SN200 Office", "SN400 Shed" }, theViewModel.theDevices.Select(x => x.IpAddress + " " + x.FriendlyName));
            Assert.All(theViewModel.theDevices, x => Assert.True(x.IsEzvizDevice));
            Assert.Equal(new[] { DeviceStatus.EVERYTHING_OK, DeviceStatus.EVERYTHING_OK, DeviceStatus.DEVICE_OFFLINE }, theViewModel.theDevices.Select(x => x.Status));
        }

        [Fact]
        public void SafeCodeIsKeptForTheEncryptedDevice()
        {
            theViewModel.FendatorP2PUsername = EzvizPlatform.APP_KEY;
            theViewModel.FendatorP2PPassword = EzvizPlatform.APP_SECRET;
            theViewModel.FendatorP2PConnect();
            theViewModel.EzvizConnect();
            DeviceViewModel theOffice = theViewModel.theDevices.Single(x => x.IpAddress == "SN200");
            // Connecting the first cloud device, SN100, returns false, while SN200 connects.
            Assert.False(theViewModel.ConnectDevice(theViewModel.theDevices[0]));
            Assert.True(theViewModel.ConnectDevice(theOffice));

            theViewModel.SafeCode = "SECRET";
            // SaveDeviceConfig copies SafeCode into the connected device's SecretKey and saves it,
            // so a fresh view model reads it back.
            theViewModel.SaveDeviceConfig();
            Assert.Equal("SECRET", theOffice.SecretKey);
            Assert.Equal("SECRET", new BradaToViewModel(theDataFolder).theDevices.Single(x => x.IpAddress == "SN200").SecretKey);
            theOffice.Play(IntPtr.Zero, 0, false, true);
            // After playing with the saved key, the EZVIZ SDK reports error code 0.
            Assert.Equal(0, HKNetSDKCS.HKNetSDKCS.OpenSDK_GetLastErrorCode());
        }
    }
}
