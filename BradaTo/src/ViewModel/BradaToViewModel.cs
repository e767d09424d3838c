namespace BradaTo.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using BradaTo.Controls;
    using BradaTo.Helpers;
    using BradaTo.Utils;
    using DeviceLib.Ezviz;
    using DeviceLib.Fendator;
    using DeviceLib.src.Ezviz;
    using ProtoBuf;

    /// <summary>
    /// The view model of the main window and its dialogs: the device list with the favourites and
    /// folders (kept in an encrypted file), the device being added, edited or connected, the P2P
    /// and EZVIZ sessions, live recording, playback and downloads.
    /// </summary>
    public class BradaToViewModel : INotifyPropertyChanged
    {
        private static readonly string DATA_FILE = "devices.dat";

        /// <summary> The data file's key; FileEncrypter takes its 16 bytes as the key and the IV. </summary>
        private static readonly string DATA_KEY = "BradaToDeviceKey";

        /// <summary> ms between two looks at the downloads' progress. </summary>
        private const int DOWNLOAD_POLL = 500;
        private const int DOWNLOAD_DONE = 100;
        private const int NOT_CHOSEN = -1;

        /// <summary> What the data file holds. </summary>
        [ProtoContract]
        public class SavedData
        {
            [ProtoMember(1)]
            public List<DeviceViewModel> Devices = new List<DeviceViewModel>();
            [ProtoMember(2)]
            public List<FavouriteDeviceViewModel> Favourites = new List<FavouriteDeviceViewModel>();
            [ProtoMember(3)]
            public string PictureFolder;
            [ProtoMember(4)]
            public string VideoFolder;
            [ProtoMember(5)]
            public string FilesFolder;
        }

        private readonly string theDataFile;
        private DeviceViewModel theNewDevice = new DeviceViewModel(new object());
        private DeviceViewModel theModifiedDevice;
        private DeviceViewModel theConnectedDevice;
        private int theAddDeviceType = NOT_CHOSEN;
        private string thePictureDefaultFolder;
        private string theVideoDefaultFolder;
        private string theFilesDefaultFolder;
        private bool theFendatorP2PSessionEnabled;
        private string theFendatorP2PToken = string.Empty;
        private string theFendatorP2PUsername = string.Empty;
        private string theFendatorP2PPassword = string.Empty;
        private string theSafeCode = string.Empty;
        private int theTabSelected;
        private DateTime theRecordingDateTime = DateTime.Now;
        private bool theIsRecPlaying;
        private int theTrackPosition;
        private int theTrackSecondPosition;
        private int theSelectedRecordingChannel = 1;
        private int theStartHour;
        private int theStartMinute;
        private int theEndHour;
        private int theEndMinute;
        private DateTime theStartDownloadDateTime = DateTime.Today;
        private DateTime theEndDownloadDateTime = DateTime.Today;
        private bool theIsRecording;
        private bool theIsDownloading;
        private int theDownloadProgress;
        private Tuple<int, string> theRecording;

        /// <summary> The channel and handle of each running download, and their device. </summary>
        private List<Tuple<int, int>> theDownloads = new List<Tuple<int, int>>();
        private DeviceViewModel theDownloadDevice;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary> Loads the device list from the program's data folder. </summary>
        public BradaToViewModel()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Globals.MANUFACTURER, Globals.PRODUCT_NAME))
        {
        }

        /// <summary> Loads the device list from the data file in the folder, if there is one. </summary>
        public BradaToViewModel(string aDataFolder)
        {
            this.theDataFile = Path.Combine(aDataFolder, DATA_FILE);
            this.theDevices = new SynchronizedObservableCollection<DeviceViewModel>();
            this.theFavouriteDevices = new SynchronizedObservableCollection<FavouriteDeviceViewModel>();
            this.NewDeviceCommand = new RelayCommand(this.AddNewDevice, () => this.NewDevice != null);
            this.EditDeviceCommand = new RelayCommand(this.EditDevice, () => this.ModifiedDevice != null && this.ModifiedDevice.IsInEditMode);
            this.CancelEditDeviceCommand = new RelayCommand(() => this.ModifiedDevice.CancelEdit(), () => this.ModifiedDevice != null && this.ModifiedDevice.IsInEditMode);
            this.CancelAddNewDeviceCommand = new RelayCommand(() => this.NewDevice = new DeviceViewModel(new object()));
            this.DeleteDeviceCommand = new RelayCommand(this.DeleteDevice, () => this.ModifiedDevice != null && this.theDevices.Contains(this.ModifiedDevice));
            this.PurgeFavouritesCommand = new RelayCommand(this.PurgeFavourites);

            SavedData theData = File.Exists(this.theDataFile) ? this.Load() : new SavedData();
            theData.Devices.ForEach(this.theDevices.Add);
            theData.Favourites.ForEach(this.theFavouriteDevices.Add);
            this.thePictureDefaultFolder = theData.PictureFolder ?? Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + Path.DirectorySeparatorChar;
            this.theVideoDefaultFolder = theData.VideoFolder ?? Environment.GetFolderPath(Environment.SpecialFolder.MyVideos) + Path.DirectorySeparatorChar;
            this.theFilesDefaultFolder = theData.FilesFolder ?? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + Path.DirectorySeparatorChar;
        }

        /// <summary> The devices the main window lists. </summary>
        public SynchronizedObservableCollection<DeviceViewModel> theDevices { get; private set; }

        /// <summary> The favourite channels, which connect as one device. </summary>
        public SynchronizedObservableCollection<FavouriteDeviceViewModel> theFavouriteDevices { get; private set; }

        public RelayCommand NewDeviceCommand { get; private set; }
        public RelayCommand EditDeviceCommand { get; private set; }
        public RelayCommand CancelEditDeviceCommand { get; private set; }
        public RelayCommand CancelAddNewDeviceCommand { get; private set; }
        public RelayCommand DeleteDeviceCommand { get; private set; }
        public RelayCommand PurgeFavouritesCommand { get; private set; }

        /// <summary> The device the add window fills in. </summary>
        public DeviceViewModel NewDevice
        {
            get { return this.theNewDevice; }
            set { this.Set(ref this.theNewDevice, value); }
        }

        /// <summary> The device selected in the list, which the edit and delete windows act on. </summary>
        public DeviceViewModel ModifiedDevice
        {
            get { return this.theModifiedDevice; }
            set
            {
                if (this.Set(ref this.theModifiedDevice, value))
                {
                    this.EditDeviceCommand.RaiseCanExecuteChanged();
                    this.DeleteDeviceCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// The device whose video is shown. The device it replaces is disconnected, and a
        /// favourites device is connected here.
        /// </summary>
        public DeviceViewModel ConnectedDevice
        {
            get { return this.theConnectedDevice; }
            set
            {
                if (!ReferenceEquals(value, this.theConnectedDevice))
                {
                    this.theConnectedDevice?.Disconnect();
                    if (value != null && value.IsFavouriteDevice)
                    {
                        value.ConnectToFavourite();
                        value.Connect(null);
                    }
                }

                this.Set(ref this.theConnectedDevice, value);
            }
        }

        /// <summary> The connection type chosen in the add window, or -1 to take it from the address. </summary>
        public int AddDeviceType
        {
            get { return this.theAddDeviceType; }
            set { this.Set(ref this.theAddDeviceType, value); }
        }

        public string PictureDefaultFolder
        {
            get { return this.thePictureDefaultFolder; }
            set { this.SetAndSave(ref this.thePictureDefaultFolder, value); }
        }

        public string VideoDefaultFolder
        {
            get { return this.theVideoDefaultFolder; }
            set { this.SetAndSave(ref this.theVideoDefaultFolder, value); }
        }

        public string FilesDefaultFolder
        {
            get { return this.theFilesDefaultFolder; }
            set { this.SetAndSave(ref this.theFilesDefaultFolder, value); }
        }

        public bool FendatorP2PSessionEnabled
        {
            get { return this.theFendatorP2PSessionEnabled; }
            private set { this.Set(ref this.theFendatorP2PSessionEnabled, value); }
        }

        /// <summary> The user name (the app key) the P2P login window takes. </summary>
        public string FendatorP2PUsername
        {
            get { return this.theFendatorP2PUsername; }
            set { this.Set(ref this.theFendatorP2PUsername, value); }
        }

        /// <summary> The password (the app secret) the P2P login window takes. </summary>
        public string FendatorP2PPassword
        {
            get { return this.theFendatorP2PPassword; }
            set { this.Set(ref this.theFendatorP2PPassword, value); }
        }

        /// <summary> The safe code typed in the safe code window. </summary>
        public string SafeCode
        {
            get { return this.theSafeCode; }
            set { this.Set(ref this.theSafeCode, value); }
        }

        /// <summary> The tab shown: 0 live, 1 playback. </summary>
        public int TabSelected
        {
            get { return this.theTabSelected; }
            set { this.Set(ref this.theTabSelected, value); }
        }

        /// <summary> The start of the recordings being searched and played back. </summary>
        public DateTime RecordingDateTime
        {
            get { return this.theRecordingDateTime; }
            set { this.Set(ref this.theRecordingDateTime, value); }
        }

        public bool IsRecPlaying
        {
            get { return this.theIsRecPlaying; }
            set { this.Set(ref this.theIsRecPlaying, value); }
        }

        /// <summary> The playback point, in minutes after RecordingDateTime. </summary>
        public int TrackPosition
        {
            get { return this.theTrackPosition; }
            set { this.Set(ref this.theTrackPosition, value); }
        }

        /// <summary> The seconds added to TrackPosition. </summary>
        public int TrackSecondPosition
        {
            get { return this.theTrackSecondPosition; }
            set { this.Set(ref this.theTrackSecondPosition, value); }
        }

        /// <summary> The channel played back, from 1. </summary>
        public int SelectedRecordingChannel
        {
            get { return this.theSelectedRecordingChannel; }
            set { this.Set(ref this.theSelectedRecordingChannel, value); }
        }

        public int StartHour
        {
            get { return this.theStartHour; }
            set { this.Set(ref this.theStartHour, Wrap(value, 24)); }
        }

        public int StartMinute
        {
            get { return this.theStartMinute; }
            set { this.Set(ref this.theStartMinute, Wrap(value, 60)); }
        }

        public int EndHour
        {
            get { return this.theEndHour; }
            set { this.Set(ref this.theEndHour, Wrap(value, 24)); }
        }

        public int EndMinute
        {
            get { return this.theEndMinute; }
            set { this.Set(ref this.theEndMinute, Wrap(value, 60)); }
        }

        /// <summary> The day the downloads start; StartHour and StartMinute give the time. </summary>
        public DateTime StartDownloadDateTime
        {
            get { return this.theStartDownloadDateTime; }
            set { this.Set(ref this.theStartDownloadDateTime, value); }
        }

        /// <summary> The day the downloads end; EndHour and EndMinute give the time. </summary>
        public DateTime EndDownloadDateTime
        {
            get { return this.theEndDownloadDateTime; }
            set { this.Set(ref this.theEndDownloadDateTime, value); }
        }

        public bool IsRecording
        {
            get { return this.theIsRecording; }
            private set { this.Set(ref this.theIsRecording, value); }
        }

        public bool IsDownloading
        {
            get { return this.theIsDownloading; }
            private set { this.Set(ref this.theIsDownloading, value); }
        }

        /// <summary> The progress (0-100) of the slowest running download. </summary>
        public int DownloadProgress
        {
            get { return this.theDownloadProgress; }
            private set { this.Set(ref this.theDownloadProgress, value); }
        }

        private static int Wrap(int aValue, int aCount)
        {
            return ((aValue % aCount) + aCount) % aCount;
        }

        private void OnPropertyChanged(string aPropertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(aPropertyName));
        }

        private bool Set<T>(ref T aField, T aValue, [CallerMemberName] string aPropertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(aField, aValue))
            {
                return false;
            }

            aField = aValue;
            this.OnPropertyChanged(aPropertyName);
            return true;
        }

        private void SetAndSave(ref string aField, string aValue, [CallerMemberName] string aPropertyName = null)
        {
            if (this.Set(ref aField, aValue, aPropertyName))
            {
                this.Save();
            }
        }

        /// <summary> Reads the encrypted data file; an empty list when it cannot be read. </summary>
        private SavedData Load()
        {
            string thePlainFile = this.theDataFile + ".tmp";
            try
            {
                FileEncrypter.DecryptFile(this.theDataFile, thePlainFile, DATA_KEY);
                using (FileStream theStream = File.OpenRead(thePlainFile))
                {
                    return Serializer.Deserialize<SavedData>(theStream);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                return new SavedData();
            }
            finally
            {
                if (File.Exists(thePlainFile))
                {
                    File.Delete(thePlainFile);
                }
            }
        }

        /// <summary> Writes the devices, favourites and folders to the encrypted data file. </summary>
        private void Save()
        {
            string thePlainFile = this.theDataFile + ".tmp";
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(this.theDataFile));
                SavedData theData = new SavedData();
                theData.Devices = this.theDevices.ToList();
                theData.Favourites = this.theFavouriteDevices.ToList();
                theData.PictureFolder = this.PictureDefaultFolder;
                theData.VideoFolder = this.VideoDefaultFolder;
                theData.FilesFolder = this.FilesDefaultFolder;
                using (FileStream theStream = File.Create(thePlainFile))
                {
                    Serializer.Serialize(theStream, theData);
                }

                FileEncrypter.EncryptFile(thePlainFile, this.theDataFile, DATA_KEY);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                if (File.Exists(thePlainFile))
                {
                    File.Delete(thePlainFile);
                }
            }
        }

        /// <summary>
        /// Probes NewDevice; one that answers joins the list ("NewDeviceAdded"), else the probe, with
        /// its status, becomes NewDevice ("NewDeviceFailed").
        /// </summary>
        private void AddNewDevice()
        {
            DeviceViewModel theProbe = new DeviceViewModel(this.NewDevice.FriendlyName, this.NewDevice.IpAddress, this.NewDevice.Port, this.NewDevice.Username, this.NewDevice.Password, this.NewDevice.Vendor);
            if (theProbe.Status == DeviceStatus.EVERYTHING_OK)
            {
                theProbe.ConnectionType = this.AddDeviceType;
                this.theDevices.Add(theProbe);
                this.Save();
                this.NewDevice = new DeviceViewModel(new object());
                this.OnPropertyChanged("NewDeviceAdded");
            }
            else
            {
                this.NewDevice = theProbe;
                this.OnPropertyChanged("NewDeviceFailed");
            }
        }

        /// <summary>
        /// Applies the edit of ModifiedDevice when the device answers with its new settings
        /// ("EditDeviceAdded", else "EditDeviceFailed"); the connected device is disconnected and
        /// made anew ("EditDeviceReconnect", else "EditConnectedDeviceFailed"). An EZVIZ device is
        /// renamed on its account.
        /// </summary>
        private void EditDevice()
        {
            DeviceViewModel theEdited = this.ModifiedDevice;
            if (this.AddDeviceType != NOT_CHOSEN)
            {
                theEdited.ConnectionType = this.AddDeviceType;
            }

            if (theEdited.IsEzvizDevice)
            {
                theEdited.RestartDevice();
                theEdited.EndEdit();
                this.Save();
                this.OnPropertyChanged("EditDeviceAdded");
                return;
            }

            DeviceViewModel theProbe = new DeviceViewModel(theEdited.FriendlyName, theEdited.IpAddress, theEdited.Port, theEdited.Username, theEdited.Password, theEdited.Vendor);
            bool theAnswers = theProbe.Status == DeviceStatus.EVERYTHING_OK;
            if (theAnswers)
            {
                theEdited.Port = theProbe.Port;
                theEdited.NumChannels = theProbe.NumChannels;
            }

            if (ReferenceEquals(theEdited, this.ConnectedDevice))
            {
                theEdited.Disconnect();
                if (theAnswers)
                {
                    theEdited.RestartDevice();
                }

                this.Save();
                this.OnPropertyChanged(theAnswers ? "EditDeviceReconnect" : "EditConnectedDeviceFailed");
            }
            else if (theAnswers)
            {
                theEdited.EndEdit();
                this.Save();
                this.OnPropertyChanged("EditDeviceAdded");
            }
            else
            {
                this.OnPropertyChanged("EditDeviceFailed");
            }
        }

        /// <summary>
        /// Removes ModifiedDevice and its favourite channels, disconnecting it when connected; an
        /// EZVIZ device also leaves its account.
        /// </summary>
        private void DeleteDevice()
        {
            DeviceViewModel theDevice = this.ModifiedDevice;
            if (ReferenceEquals(theDevice, this.ConnectedDevice))
            {
                this.ConnectedDevice = null;
            }

            if (theDevice.IsEzvizDevice)
            {
                theDevice.DeleteDevice(theDevice.IpAddress);
            }

            foreach (FavouriteDeviceViewModel theFavourite in this.theFavouriteDevices.Where(x => x.IsChannelFromDevice(theDevice)).ToList())
            {
                this.theFavouriteDevices.Remove(theFavourite);
            }

            this.theDevices.Remove(theDevice);
            this.Save();
        }

        /// <summary>
        /// Shows a device's video from now on, disconnecting the one shown; gives whether its safe
        /// code must be asked for (an encrypted EZVIZ device without one).
        /// </summary>
        public bool ConnectDevice(DeviceViewModel aDevice)
        {
            this.ConnectedDevice = null;
            aDevice.Connect(aDevice.IpAddress);
            this.ConnectedDevice = aDevice;
            return aDevice.IsEzvizDevice && aDevice.IsEncrypt && string.IsNullOrEmpty(aDevice.SecretKey);
        }

        /// <summary> Adds a channel of the connected recorder to the favourites. </summary>
        public void AddFavourite(int aChannel)
        {
            DeviceViewModel theDevice = this.ConnectedDevice;
            if (theDevice == null || theDevice.IsFavouriteDevice || theDevice.IsEzvizDevice)
            {
                return;
            }

            FavouriteDeviceViewModel theFavourite = new FavouriteDeviceViewModel(theDevice.FriendlyName, theDevice.IpAddress, theDevice.Port, theDevice.PortEx, theDevice.Username, theDevice.Password, aChannel, false);
            if (!this.theFavouriteDevices.Contains(theFavourite))
            {
                this.theFavouriteDevices.Add(theFavourite);
                this.Save();
            }
        }

        /// <summary> Connects to the favourite channels as one device. </summary>
        public void ConnectToFavourites()
        {
            this.ConnectedDevice = new DeviceViewModel(this.theFavouriteDevices);
        }

        private void PurgeFavourites()
        {
            foreach (FavouriteDeviceViewModel theFavourite in this.theFavouriteDevices.Where(x => x.FavouriteUnchecked).ToList())
            {
                this.theFavouriteDevices.Remove(theFavourite);
            }

            this.Save();
        }

        /// <summary>
        /// Adds the devices of each XML file (&lt;Devices&gt; of &lt;Device name address port user
        /// password /&gt;), skipping those with an address and port already in the list.
        /// </summary>
        public void ImportFromFile(string[] aFiles)
        {
            foreach (string theFile in aFiles)
            {
                try
                {
                    foreach (XElement theElement in XDocument.Load(theFile).Root.Elements("Device"))
                    {
                        DeviceViewModel theDevice = new DeviceViewModel((string)theElement.Attribute("name"), (string)theElement.Attribute("address"), (int?)theElement.Attribute("port") ?? 0, (string)theElement.Attribute("user"), (string)theElement.Attribute("password"), DeviceLib.DeviceVendor.UNKNOWN.ToString());
                        if (!this.theDevices.Any(x => x.IpAddress == theDevice.IpAddress && x.Port == theDevice.Port))
                        {
                            this.theDevices.Add(theDevice);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                }
            }

            this.Save();
        }

        /// <summary>
        /// Asks for an access token with the user name and password of the login window; on success
        /// keeps it and turns the session on.
        /// </summary>
        public bool FendatorP2PConnect()
        {
            EntrustedDeviceServerResponse.EntrustedDeviceServerResponseRootObject theReply = EzvizSDKAddon.GetAccessTokenByHttp(EzvizDevice.AUTH_ADDRESS, this.FendatorP2PUsername, this.FendatorP2PPassword);
            if (theReply == null || theReply.Code != "200" || theReply.Data == null || string.IsNullOrEmpty(theReply.Data.AccessToken))
            {
                return false;
            }

            this.theFendatorP2PToken = theReply.Data.AccessToken;
            this.FendatorP2PSessionEnabled = true;
            return true;
        }

        public void FendatorP2PDisconnect()
        {
            this.theFendatorP2PToken = string.Empty;
            this.FendatorP2PSessionEnabled = false;
        }

        /// <summary>
        /// Logs into the EZVIZ account with the session's token and puts its devices into the list,
        /// in place of the ones already there (keeping their safe codes).
        /// </summary>
        public void EzvizConnect()
        {
            DeviceViewModel theAccount = new DeviceViewModel(this.theFendatorP2PToken);
            if (theAccount.Status != DeviceStatus.EVERYTHING_OK)
            {
                return;
            }

            foreach (DeviceViewModel theCloudDevice in theAccount.GetEzvizDevices())
            {
                DeviceViewModel theOld = this.theDevices.FirstOrDefault(x => x.IsEzvizDevice && x.IpAddress == theCloudDevice.IpAddress);
                if (theOld == null)
                {
                    this.theDevices.Add(theCloudDevice);
                }
                else
                {
                    theCloudDevice.SecretKey = theOld.SecretKey;
                    this.theDevices[this.theDevices.IndexOf(theOld)] = theCloudDevice;
                }
            }

            this.Save();
        }

        /// <summary> Keeps the typed safe code as the connected device's secret key. </summary>
        public void SaveDeviceConfig()
        {
            if (this.ConnectedDevice != null)
            {
                this.ConnectedDevice.SecretKey = this.SafeCode;
            }

            this.SafeCode = string.Empty;
            this.Save();
        }

        /// <summary> A file name in a folder for a channel of a device, made from its name and the time. </summary>
        public static string FileName(string aFolder, DeviceViewModel aDevice, int aChannel)
        {
            string theName = $"{aDevice.FriendlyName}_{aChannel + 1}_{DateTime.Now:yyyyMMdd_HHmmss}";
            return aFolder + string.Concat(theName.Select(x => Path.GetInvalidFileNameChars().Contains(x) ? '_' : x));
        }

        /// <summary> Records a channel of the connected device to the video folder. </summary>
        public void StartRecording(int aChannel)
        {
            if (this.ConnectedDevice != null && !this.IsRecording)
            {
                this.theRecording = this.ConnectedDevice.StartRecording(aChannel, FileName(this.VideoDefaultFolder, this.ConnectedDevice, aChannel) + ".avi");
                this.IsRecording = !string.IsNullOrEmpty(this.theRecording.Item2);
            }
        }

        public void EndRecording()
        {
            if (this.IsRecording)
            {
                this.ConnectedDevice.EndRecording(this.theRecording.Item1);
                this.IsRecording = false;
            }
        }

        /// <summary>
        /// Downloads the span from StartDownloadDateTime at StartHour:StartMinute to
        /// EndDownloadDateTime at EndHour:EndMinute of each selected channel into the video folder,
        /// following their progress until done or cancelled; when aBlock, returns only then.
        /// </summary>
        public void StartDownloads(bool aBlock, SelectionList<RecordingChannel> aChannels)
        {
            DeviceViewModel theDevice = this.ConnectedDevice;
            DateTime theStart = this.StartDownloadDateTime.Date + new TimeSpan(this.StartHour, this.StartMinute, 0);
            DateTime theEnd = this.EndDownloadDateTime.Date + new TimeSpan(this.EndHour, this.EndMinute, 0);
            List<Tuple<int, int>> theDownloads = new List<Tuple<int, int>>();
            foreach (SelectionItem<RecordingChannel> theChannel in aChannels.Where(x => x.IsItemSelected))
            {
                Tuple<int, string> theDownload = theDevice.DownloadVideo(theChannel.Item.Id, theStart, theEnd, FileName(this.VideoDefaultFolder, theDevice, theChannel.Item.Id), true);
                if (theDownload != null && !string.IsNullOrEmpty(theDownload.Item2))
                {
                    theDownloads.Add(new Tuple<int, int>(theChannel.Item.Id, theDownload.Item1));
                }
            }

            this.theDownloads = theDownloads;
            this.theDownloadDevice = theDevice;
            this.DownloadProgress = 0;
            this.IsDownloading = theDownloads.Count > 0;
            Task theFollowing = Task.Run(() => this.FollowDownloads(theDevice, theDownloads));
            if (aBlock)
            {
                theFollowing.Wait();
            }
        }

        private void FollowDownloads(DeviceViewModel aDevice, List<Tuple<int, int>> aDownloads)
        {
            while (this.IsDownloading && aDownloads == this.theDownloads)
            {
                List<int> theProgress = aDownloads.Select(x => aDevice.GetDownloadProgress(x.Item2, x.Item1)).ToList();
                this.DownloadProgress = theProgress.Min();
                if (theProgress.All(x => x < 0 || x >= DOWNLOAD_DONE))
                {
                    aDownloads.ForEach(x => aDevice.CancelDownloadVideo(x.Item2));
                    this.DownloadProgress = DOWNLOAD_DONE;
                    this.IsDownloading = false;
                    return;
                }

                Thread.Sleep(DOWNLOAD_POLL);
            }
        }

        public void CancelDownloadRecordings()
        {
            if (this.IsDownloading)
            {
                this.IsDownloading = false;
                this.theDownloads.ForEach(x => this.theDownloadDevice.CancelDownloadVideo(x.Item2));
            }
        }
    }
}
