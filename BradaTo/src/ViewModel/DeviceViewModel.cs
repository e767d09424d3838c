/*
 * Wraps one DeviceLib device, or a favourite group of devices, as a bindable view model that a WPF
 * view can show, edit and drive. Connection settings live in plain fields that protobuf-net
 * persists, and every change goes out through PropertyChanged. IEditableObject snapshots these
 * settings so an edit can be rolled back. Connect, ConnectToFavourite or RestartDevice create the
 * library device, and Disconnect or Destroy release it. In between, the playback, PTZ, recording
 * and download methods pass the stored device to the static DeviceManager. They catch and log
 * exceptions and return a sentinel instead of throwing. Connection events from the library update
 * IsOnline and are passed on to this object's own ConnectionEvent subscribers.
 */
namespace BradaTo.ViewModel
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Text.RegularExpressions;
    using System.Windows;
    using DeviceLib;
    using DeviceLib.Composite;
    using DeviceLib.Events;
    using BradaTo.Utils;
    using BradaTo.View;
    using ProtoBuf;
    using BradaTo;
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Only fields tagged ProtoMember are serialized. Runtime state such as the live device,
    /// Status, IsOnline and IsEncrypt is rebuilt after loading by calling Connect or RestartDevice.
    /// </summary>
    [ProtoContract]
    public class DeviceViewModel : INotifyPropertyChanged, IEditableObject, ICloneable
    {
        /// <summary>
        /// Read as a guard by Connect and RestartDevice; when it is true, both return without
        /// touching the device.
        /// </summary>
        private bool theIsDestroyed = false;
        /// <summary>
        /// The live library device. Connect, RestartDevice and ConnectToFavourite replace it, and
        /// most wrapper methods below do nothing and return their sentinel while it is null.
        /// </summary>
        private DeviceLib.Device theDevice;
        /// <summary>
        /// Shared sentinel for "not set or failed": used for the lazy connection type, failed play
        /// or download ids, an unknown login id, and the channel argument passed when creating a
        /// single device.
        /// </summary>
        private const int UNINITIALIZED = -1;
        private const bool DEF_EXTENSION = false;
        /// <summary>
        /// One delegate instance created in the constructor and reused, so Connect can unsubscribe
        /// exactly what it subscribed before adding it again.
        /// </summary>
        private DeviceLib.Device.ConnectionEventHandler connectionEventHandler;
        /// <summary>
        /// Source list for ConnectToFavourite; it is assigned only in the constructor that takes
        /// the favourite collection.
        /// </summary>
        private SynchronizedObservableCollection<FavouriteDeviceViewModel> theDeviceList;
        /// <summary>
        /// Tag numbers identify each field in stored data, so changing or reusing a number would
        /// make previously written data read into the wrong field.
        /// </summary>
        [ProtoMember(1)]
        private string theFriendlyName = string.Empty;
        [ProtoMember(2)]
        private string theIpAddress = string.Empty;
        [ProtoMember(3)]
        private int thePort;
        [ProtoMember(8)]
        private int thePortEx;
        [ProtoMember(4)]
        private string theUsername = string.Empty;
        [ProtoMember(5)]
        private string thePassword = string.Empty;
        [ProtoMember(6)]
        private string theVendor = string.Empty;
        [ProtoMember(7)]
        private int theNumChannels;

        [ProtoMember(10)]
        private string theSecretKey = string.Empty;

        /// <summary>
        /// Not persisted; it is derived from the library device's status each time the device
        /// connects or is checked.
        /// </summary>
        private DeviceStatus theStatus;

        private bool theIsEncrypt;
        private bool theConnectingDevice = false;

        /// <summary>
        /// Re-raised from ConnectionEventHandler with this view model as the sender, so listeners
        /// get the view model rather than the library device.
        /// </summary>
        public event DeviceLib.Device.ConnectionEventHandler ConnectionEvent;

        private bool theIsOnline = false;

        /// <summary>
        /// Every setter in this group compares first and raises PropertyChanged only on a real
        /// change, so assigning an equal value is silent.
        /// </summary>
        public string FriendlyName
        {
            get
            {
                return this.theFriendlyName;
            }

            set
            {
                if (value != this.theFriendlyName)
                {
                    this.theFriendlyName = value;
                    this.OnPropertyChanged("FriendlyName");
                }
            }
        }

        public string IpAddress
        {
            get
            {
                return this.theIpAddress;
            }

            set
            {
                if (value != this.theIpAddress)
                {
                    this.theIpAddress = value;
                    this.OnPropertyChanged("IpAddress");
                }
            }
        }

        /// <summary>
        /// The full-credentials constructor overwrites the backing field with the port the library
        /// device reports, bypassing this setter, so no change event fires for that correction.
        /// </summary>
        public int Port
        {
            get
            {
                return this.thePort;
            }

            set
            {
                if (value != this.thePort)
                {
                    this.thePort = value;
                    this.OnPropertyChanged("Port");
                }
            }
        }

        public int PortEx
        {
            get
            {
                return this.thePortEx;
            }

            set
            {
                if (value != this.thePortEx)
                {
                    this.thePortEx = value;
                    this.OnPropertyChanged("PortEx");
                }
            }
        }

        public string Username
        {
            get
            {
                return this.theUsername;
            }

            set
            {
                if (value != this.theUsername)
                {
                    this.theUsername = value;
                    this.OnPropertyChanged("Username");
                }
            }
        }

        public string Password
        {
            get
            {
                return this.thePassword;
            }

            set
            {
                if (value != this.thePassword)
                {
                    this.thePassword = value;
                    this.OnPropertyChanged("Password");
                }
            }
        }

        public string Vendor
        {
            get
            {
                return this.theVendor;
            }

            set
            {
                if (value != this.theVendor)
                {
                    this.theVendor = value;
                    this.OnPropertyChanged("Vendor");
                }
            }
        }

        public int NumChannels
        {
            get
            {
                return this.theNumChannels;
            }

            set
            {
                if (value != this.theNumChannels)
                {
                    this.theNumChannels = value;
                    this.OnPropertyChanged("NumChannels");
                }
            }
        }

        /// <summary>
        /// Passed to the device before every live Play, but only while IsEncrypt is true; otherwise
        /// Play sends an empty key.
        /// </summary>
        public string SecretKey
        {
            get { return this.theSecretKey; }
            set
            {
                if (value != this.theSecretKey)
                {
                    this.theSecretKey = value;
                    this.OnPropertyChanged("SecretKey");
                }
            }
        }

        /// <summary>
        /// Snapshot taken by BeginEdit and restored by CancelEdit. Vendor and NumChannels have no
        /// snapshot, so a cancelled edit leaves them as they are.
        /// </summary>
        private string theCachedFriendlyName = string.Empty;
        private string theCachedIpAddress = string.Empty;
        private int theCachedPort = 0;
        private int theCachedPortEx = 0;
        private string theCachedUsername = string.Empty;
        private string theCachedPassword = string.Empty;

        private string theCachedSecretKey = string.Empty;
        /// <summary>
        /// UNINITIALIZED here, when restored by CancelEdit, makes the ConnectionType getter work
        /// the type out again on its next read.
        /// </summary>
        private int theCachedConnectionType = UNINITIALIZED;

        /// <summary>
        /// Stored as an int of ConnectionTypes. A persisted -1 means the type was never decided and
        /// will be inferred from the address.
        /// </summary>
        [ProtoMember(11)]
        private int theConnectionType = UNINITIALIZED;
        public int ConnectionType
        {
            get
            {
                if (theConnectionType == UNINITIALIZED)
                {
                    theConnectionType = CheckIfAddressIsIP() ? (int)ConnectionTypes.ADDRESS_IP : (int)ConnectionTypes.ADDRESS_DNS;
                }

                return this.theConnectionType;
            }

            set
            {
                if (value != this.theConnectionType)
                {
                    this.theConnectionType = value;
                    this.OnPropertyChanged("ConnectionType");
                }
            }
        }

        private bool CheckIfAddressIsIP()
        {
            Regex ValidHostnameRegex = new Regex("^(([a-zA-Z]|[a-zA-Z][a-zA-Z0-9\\-]*[a-zA-Z0-9])\\.)*([A-Za-z]|[A-Za-z][A-Za-z0-9\\-]*[A-Za-z0-9])$");
            Regex ValidIpAddressRegex = new Regex("^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$");

            MatchCollection hostNameMatch = ValidHostnameRegex.Matches(this.IpAddress);
            MatchCollection ipAddressMatch = ValidIpAddressRegex.Matches(this.IpAddress);

            // Both patterns are anchored and need at least one character, so an empty or
            // whitespace-padded address matches neither; a host name is no IP address.
            return hostNameMatch.Count == 0 && ipAddressMatch.Count > 0;
        }

        public DeviceStatus Status
        {
            get
            {
                return this.theStatus;
            }

            // The setter is private: Status changes only through constructors, Connect,
            // RestartDevice, CheckConnectivity and AddDevice.
            private set
            {
                if (value != this.theStatus)
                {
                    this.theStatus = value;
                    this.OnPropertyChanged("Status");
                }
            }
        }

        public bool IsEncrypt
        {
            get
            {
                return this.theIsEncrypt;
            }

            private set
            {
                if (value != this.theIsEncrypt)
                {
                    this.theIsEncrypt = value;
                    this.OnPropertyChanged("IsEncrypt");
                }
            }
        }


        /// <summary>
        /// True only when the wrapped device is a CompositeDevice, as built by ConnectToFavourite.
        /// The private setter ignores its value and only raises a change notification for bindings.
        /// </summary>
        public bool IsFavouriteDevice
        {
            get
            {
                bool _res = false;
                if (this.theDevice != null)
                {
                    _res = this.theDevice is CompositeDevice;
                }

                return _res;
            }

            private set
            {
                this.OnPropertyChanged("IsFavouriteDevice");
            }
        }

        /// <summary>
        /// These vendor flags are computed from Vendor on each read. The Vendor setter does not
        /// raise their names, so a binding to them refreshes only when something assigns to their
        /// private setters.
        /// </summary>
        public bool IsEzvizDevice
        {
            get
            {
                return (this.Vendor == DeviceVendor.EZVIZ_STRING);
            }

            private set
            {
                this.OnPropertyChanged("IsEzvizDevice");
            }
        }
        public bool IsXSecDevice
        {
            get
            {
                return (this.Vendor == DeviceVendor.XSECURITY_STRING);
            }

            private set
            {
                this.OnPropertyChanged("IsXSecDevice");
            }
        }
        public bool IsUniviewDevice
        {
            get
            {
                return (this.Vendor == DeviceVendor.UNIVIEW_STRING);
            }

            private set
            {
                this.OnPropertyChanged("IsUniviewDevice");
            }
        }
        public bool IsFendatorDevice
        {
            get
            {
                return (this.Vendor == DeviceVendor.FENDATOR_STRING);
            }

            private set
            {
                this.OnPropertyChanged("IsFendatorDevice");
            }
        }
        public bool IsFendatorSmartDevice
        {
            get
            {
                return (this.Vendor == DeviceVendor.FENDATOR_SMART_STRING);
            }

            private set
            {
                this.OnPropertyChanged("IsFendatorSmartDevice");
            }
        }

        /// <summary>
        /// Set to true at the start of Connect and ConnectToFavourite and back to false when they
        /// finish or fail, so a view can show progress.
        /// </summary>
        public bool ConnectingDevice
        {
            get
            {
                return this.theConnectingDevice;
            }

            set
            {
                if (this.theConnectingDevice != value)
                {
                    this.theConnectingDevice = value;
                    this.OnPropertyChanged("ConnectingDevice");
                }
            }
        }

        /// <summary>
        /// Written from the device's connection events, from Connect and CheckConnectivity, and
        /// forced to false whenever the channel count is zero.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return this.theIsOnline;
            }

            private set
            {
                if (value != this.theIsOnline)
                {
                    this.theIsOnline = value;
                    this.OnPropertyChanged("IsOnline");
                }
            }
        }

        /// <summary>
        /// Private auto-property behind IsInEditMode. BeginEdit, CancelEdit and EndEdit test this
        /// directly.
        /// </summary>
        private bool theIsInEditMode { get; set; }
        public bool IsInEditMode
        {
            get
            {
                return this.theIsInEditMode;
            }

            set
            {
                if (this.theIsInEditMode != value)
                {
                    this.theIsInEditMode = value;
                    this.OnPropertyChanged("IsInEditMode");
                }
            }
        }

        /// <summary>
        /// A second BeginEdit while already editing is ignored, so the first snapshot is kept and a
        /// later CancelEdit restores the values from before the first call.
        /// </summary>
        public void BeginEdit()
        {
            if (!this.theIsInEditMode)
            {
                this.theCachedFriendlyName = this.theFriendlyName;
                this.theCachedIpAddress = this.theIpAddress;
                this.theCachedPassword = this.thePassword;
                this.theCachedPort = this.thePort;
                this.theCachedPortEx = this.thePortEx;
                this.theCachedUsername = this.theUsername;
                this.theCachedSecretKey = this.theSecretKey;
                this.theCachedConnectionType = this.theConnectionType;

                this.IsInEditMode = true;
            }
        }

        public void CancelEdit()
        {
            // Values are restored through the public setters, so each field that changed during
            // the edit raises its own PropertyChanged. The snapshot is then cleared so stale
            // values cannot be restored twice.
            if (this.theIsInEditMode)
            {
                this.FriendlyName = this.theCachedFriendlyName;
                this.IpAddress = this.theCachedIpAddress;
                this.Port = this.theCachedPort;
                this.PortEx = this.theCachedPortEx;
                this.Username = this.theCachedUsername;
                this.Password = this.theCachedPassword;
                this.SecretKey = this.theCachedSecretKey;
                this.ConnectionType = this.theCachedConnectionType;
                this.theCachedFriendlyName = string.Empty;
                this.theCachedIpAddress = string.Empty;
                this.theCachedPort = 0;
                this.theCachedPortEx = 0;
                this.theCachedUsername = string.Empty;
                this.theCachedPassword = string.Empty;
                this.theCachedSecretKey = string.Empty;
                this.theCachedConnectionType = UNINITIALIZED;
                this.IsInEditMode = false;
            }
        }
        /// <summary>
        /// Commits by keeping the current values and discarding the snapshot; nothing is written
        /// back here.
        /// </summary>
        public void EndEdit()
        {
            if (this.theIsInEditMode)
            {
                this.theCachedFriendlyName = string.Empty;
                this.theCachedIpAddress = string.Empty;
                this.theCachedPort = 0;
                this.theCachedPortEx = 0;
                this.theCachedUsername = string.Empty;
                this.theCachedPassword = string.Empty;
                this.theCachedSecretKey = string.Empty;
                this.theCachedConnectionType = UNINITIALIZED;
                this.IsInEditMode = false;
            }
        }

        /// <summary>
        /// A shallow copy. The clone shares the same library device, the same PropertyChanged and
        /// ConnectionEvent delegates, and the connection handler delegate, which is still bound to
        /// the original instance, so its events update the original's IsOnline.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// The attribute applies to the event's compiler-generated backing field, keeping the
        /// subscriber list out of field-based serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only wires the connection handler delegate. Every public constructor chains here,
        /// directly or through the object-parameter constructor.
        /// </summary>
        private DeviceViewModel()
        {
            this.connectionEventHandler = new DeviceLib.Device.ConnectionEventHandler(this.ConnectionEventHandler);
        }

        /// <summary>
        /// The object argument is not read. It only selects this overload, which resets every
        /// bindable property to an empty, offline, unknown-device state. The ConnectionType
        /// assignment is silent because the field already holds -1.
        /// </summary>
        public DeviceViewModel(object obj)
            : this()
        {
            this.Status = DeviceStatus.UNKNOWN_DEVICE;
            this.FriendlyName = string.Empty;
            this.IpAddress = string.Empty;
            this.Port = 0;
            this.Username = string.Empty;
            this.Password = string.Empty;
            this.Vendor = DeviceVendor.UNKNOWN.ToString();
            this.NumChannels = 0;
            this.IsOnline = false;
            this.IsInEditMode = false;
            this.SecretKey = string.Empty;
            this.ConnectionType = UNINITIALIZED;
        }

        /// <summary>
        /// Favourite-group constructor: the channel count starts as the number of favourites. Name
        /// and address are "FD_" followed by the current day, month and four-digit year with no
        /// separators, and the list is kept for ConnectToFavourite.
        /// </summary>
        public DeviceViewModel(SynchronizedObservableCollection<FavouriteDeviceViewModel> aDeviceList)
            : this(new object())
        {
            this.Status = DeviceStatus.EVERYTHING_OK;
            this.NumChannels = aDeviceList.Count;
            this.FriendlyName = "FD_" + System.DateTime.Now.ToString("ddMMyyyy");
            this.Port = 100000;
            this.IpAddress = "FD_" + System.DateTime.Now.ToString("ddMMyyyy");
            this.theDeviceList = aDeviceList;

            this.theDevice = DeviceManager.CreateDevice();
        }

        /// <summary>
        /// The second argument is passed through unchanged to the manager alongside the device.
        /// Nothing happens when no device exists.
        /// </summary>
        public void DeleteDevice(string aSelectedEzvizDev)
        {
            if (this.theDevice != null)
            {
                DeviceManager.DeleteDevice(this.theDevice, aSelectedEzvizDev);
            }
        }

        /// <summary>
        /// Logs in with a token and marks the model as an Ezviz account. Setting IsFavouriteDevice
        /// only raises a notification.
        /// </summary>
        public DeviceViewModel(string aTokenStr)
             : this(new object())
        {
            this.Vendor = DeviceVendor.EZVIZ_STRING;
            this.IsOnline = false;
            this.IsFavouriteDevice = false;

            this.theDevice = DeviceManager.Login(aTokenStr);

            // DeviceStatus.Statuses is indexed by the library's status value, so its order must
            // stay aligned with that enum. With a valid token, a LoginId of -1 still downgrades
            // the status to UNKNOWN_DEVICE.
            if (this.theDevice.Status != DeviceLib.Device.DeviceStatus.DEVICE_TOKEN_INVALID)
            {
                this.Status = (this.theDevice.LoginId != UNINITIALIZED) ? DeviceStatus.Statuses[(int)this.theDevice.Status] : DeviceStatus.UNKNOWN_DEVICE;
            }
            else
            {
                this.Status = DeviceStatus.Statuses[(int)this.theDevice.Status];
            }
        }

        public DeviceViewModel(string aFriendlyName, string anIpAddress, DeviceStatus aStatus)
            : this(new object())
        {
            this.FriendlyName = aFriendlyName;
            this.IpAddress = anIpAddress;
            this.Vendor = DeviceVendor.EZVIZ_STRING;
            this.Status = aStatus;
            this.IsOnline = true;
        }
        /// <summary>
        /// Builds one Ezviz camera entry for GetEzvizDevices. It chains to the private constructor,
        /// so only the properties set here move off their field initialisers; Status comes from the
        /// new device's status value.
        /// </summary>
        public DeviceViewModel(string anAccessTokenStr, string aFriendlyName, string aDeviceID, string aSerial, int aShared, string aSessionIdStr)
            : this()
        {
            this.FriendlyName = aFriendlyName;
            this.IpAddress = aSerial;
            this.Port = 0;
            this.theDevice = new DeviceLib.Ezviz.EzvizDevice(aSerial, anAccessTokenStr, aSessionIdStr);
            this.Username = string.Empty;
            this.Password = string.Empty;
            this.Status = DeviceStatus.Statuses[(int)this.theDevice.Status];
            this.Vendor = DeviceLib.DeviceVendor.EZVIZ_STRING;
        }

        /// <summary>
        /// Probes a device with full credentials. It creates a library device, copies back its port
        /// and status, registers it when it reports an address, and takes the channel count only if
        /// the status is EVERYTHING_OK. It ends by calling Destroy, so only the probed data
        /// remains, and Connect must later create a fresh device.
        /// </summary>
        public DeviceViewModel(string aFriendlyName, string anIpAddress, int aPort, string anUsername, string aPassword, string aVendor)
            : this(new object())
        {
            this.FriendlyName = aFriendlyName;
            this.IpAddress = anIpAddress;
            this.Port = aPort;
            this.Username = anUsername;
            this.Password = aPassword;
            this.Vendor = aVendor;
            this.theDevice = DeviceManager.CreateDevice(IpAddress, Port, Username, Password, UNINITIALIZED);

            this.thePort = theDevice.Port;
            this.IsOnline = false;
            this.Status = DeviceStatus.Statuses[(int)this.theDevice.Status];

            if (this.theDevice.Address != null && this.theDevice.Address != string.Empty)
            {
                DeviceManager.ManageDevice(this.theDevice);
            }

            if ((this.Status == DeviceStatus.EVERYTHING_OK))
            {
                this.NumChannels = this.theDevice.NumIPChannels + this.theDevice.NumAnalogChannels;
            }

            this.Destroy();
        }

        /// <summary>
        /// Returns the play id from the manager, or -1 when there is no device or the call throws.
        /// The secret key is set on every call because IsEncrypt may have changed since the last
        /// Connect.
        /// </summary>
        public int Play(IntPtr aHwndPtr, int aChannel, bool isHD, bool isEnabled)
        {
            int _res = UNINITIALIZED;
            if (this.theDevice != null)
            {
                try
                {
                    DeviceManager.SetSecretKey(this.theDevice, this.IsEncrypt ? this.SecretKey : "");
                    _res = DeviceManager.Play(this.theDevice, aChannel, aHwndPtr, isHD, isEnabled);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }

            return _res;
        }

        public void SetSessionIdChannelsEzviz(int numChannels)
        {
            if (this.theDevice != null)
            {
                try
                {
                    DeviceManager.SetSessionIdChannelsEzviz(this.theDevice, numChannels);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }
        }

        public bool Stop(int aPlayID)
        {
            bool _res = false;
            if (this.theDevice != null)
            {
                try
                {
                    _res = DeviceManager.Stop(this.theDevice, aPlayID);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }

            return _res;
        }

        /// <summary>
        /// Async void: the caller cannot await the stop or see its errors. Exceptions from the
        /// awaited task are caught and logged here. The other async void wrappers below follow the
        /// same pattern.
        /// </summary>
        public async void EndRecording(int aPlayHandleId)
        {
            if (this.theDevice != null)
            {
                try
                {
                    await DeviceManager.StopLiveVideoSave(this.theDevice, aPlayHandleId);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Returns (0, "") when there is no device or the call throws; otherwise it returns
        /// whatever pair the manager gives back.
        /// </summary>
        public Tuple<int, string> StartRecording(int aChannelId, string aFilePath)
        {
            Tuple<int, string> _res = new Tuple<int, string>(0, string.Empty);
            if (this.theDevice != null)
            {
                try
                {
                    _res = DeviceManager.StartLiveVideoSave(this.theDevice, aChannelId, aFilePath, false);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }

            return _res;
        }

        /// <summary>
        /// The trailing true is a fixed argument to the manager call; the result is the playback
        /// id, or -1 on failure.
        /// </summary>
        public int Playback(IntPtr aHwndPtr, int aChannel, DateTime aStartTime, DateTime aStopTime, bool anIsHD)
        {
            int _res = UNINITIALIZED;
            if (this.theDevice != null)
            {
                try
                {
                    _res = DeviceManager.Playback(theDevice, aChannel, aStartTime, aStopTime, aHwndPtr, anIsHD, true);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }

            return _res;
        }

        /// <summary>
        /// Results are written into the caller's list by reference; the return is the device's own
        /// result code, or -1 when there is no device or an exception occurs.
        /// </summary>
        public int FindFileByTime(int aChannel, DateTime aStartTime, DateTime anEndTime, ref List<Record> aRecRecordList)
        {
            int _res = UNINITIALIZED;
            if (this.theDevice != null)
            {
                try
                {
                    _res = this.theDevice.FindFileByTime(aChannel, aStartTime, anEndTime, ref aRecRecordList);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }

            return _res;
        }

        public string GetSnapshot(int aChannel, string aFilepath)
        {
            string _res = string.Empty;
            if (this.theDevice != null)
            {
                try
                {
                    _res = DeviceManager.GetSnapshot(this.theDevice, aChannel, aFilepath, false, false);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }

            return _res;
        }

        /// <summary>
        /// Uses the same manager call as GetSnapshot but with both boolean flags set to true
        /// instead of false.
        /// </summary>
        public string GetPicture(int aChannel, string aFilepath)
        {
            string _res = string.Empty;
            if (this.theDevice != null)
            {
                try
                {
                    _res = DeviceManager.GetSnapshot(this.theDevice, aChannel, aFilepath, true, true);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }

            return _res;
        }

        public async void IncreaseZoom(int aChannelId, bool aStop, int aPlayId)
        {
            if (this.theDevice != null)
            {
                try
                {
                    await DeviceManager.IncreaseZoom(this.theDevice, aChannelId, aStop, aPlayId);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }
        }

        public async void DecreaseZoom(int aChannelId, bool aStop, int aPlayId)
        {
            if (this.theDevice != null)
            {
                try
                {
                    await DeviceManager.DecreaseZoom(this.theDevice, aChannelId, aStop, aPlayId);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }
        }

        public async void DigitalZoom(int aPlayId, IntPtr aWHnd, int aLeft, int aBotton, int aRight, int aTop)
        {
            if (this.theDevice != null)
            {
                try
                {
                    await DeviceManager.DigitalZoom(this.theDevice, aLeft, aBotton, aRight, aTop, aPlayId, aWHnd);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }
        }

        public async void StopPlayback(int aPlayID)
        {
            if (this.theDevice != null)
            {
                try
                {
                    await DeviceManager.StopPlayback(this.theDevice, aPlayID);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }
        }

        public async void PausePlayback(int aPlayID, bool aResume)
        {
            if (this.theDevice != null)
            {
                try
                {
                    await DeviceManager.PausePlayback(this.theDevice, aPlayID, aResume);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// The four direction methods pass a fixed 1 as their last argument to the manager. The
        /// aStop flag is passed through, so each move needs a matching call with aStop set.
        /// </summary>
        public async void Up(int aChannelId, bool aStop, int aPlayId)
        {
            if (this.theDevice != null)
            {
                try
                {
                    await DeviceManager.Up(this.theDevice, aChannelId, aStop, aPlayId, 1);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }
        }

        public async void Down(int aChannelId, bool aStop, int aPlayId)
        {
            if (this.theDevice != null)
            {
                try
                {
                    await DeviceManager.Down(this.theDevice, aChannelId, aStop, aPlayId, 1);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }
        }

        public async void Left(int aChannelId, bool aStop, int aPlayId)
        {
            if (this.theDevice != null)
            {
                try
                {
                    await DeviceManager.Left(this.theDevice, aChannelId, aStop, aPlayId, 1);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }
        }

        public async void Right(int aChannelId, bool aStop, int aPlayId)
        {
            if (this.theDevice != null)
            {
                try
                {
                    await DeviceManager.Right(this.theDevice, aChannelId, aStop, aPlayId, 1);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Moves the channel to preset 1.
        /// </summary>
        public async void ResetPosition(int aChannelId, int aPlayId)
        {
            if (this.theDevice != null)
            {
                try
                {
                    await DeviceManager.MoveToPresetPosition(this.theDevice, aChannelId, 1, aPlayId);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }
        }

        public async void FocusIn(int aChannelId, bool aStop, int aPlayId)
        {
            if (this.theDevice != null)
            {
                try
                {
                    await DeviceManager.FocusNear(this.theDevice, aChannelId, aStop, aPlayId);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }
        }

        public async void FocusOut(int aChannelId, bool aStop, int aPlayId)
        {
            if (this.theDevice != null)
            {
                try
                {
                    await DeviceManager.FocusFar(this.theDevice, aChannelId, aStop, aPlayId);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Returns default(DateTime), the minimum value, when there is no device or the call fails;
        /// callers can test for that.
        /// </summary>
        public DateTime GetCurrentTime(int aChannel)
        {
            DateTime _res = new DateTime();
            if (this.theDevice != null)
            {
                try
                {
                    _res = DeviceManager.GetCurrentTime(this.theDevice, aChannel);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }

            return _res;
        }

        /// <summary>
        /// aBlock defaults to false and is passed straight to the manager. The default result (0,
        /// "") is what the caller sees when there is no device or the call throws.
        /// </summary>
        public Tuple<int, string> DownloadVideo(int aChannelNum, DateTime aStartTime, DateTime aStopTime, string aFilePath, bool anAddExtension, bool aBlock = false)
        {
            Tuple<int, string> _res = new Tuple<int, string>(0, string.Empty);
            if (this.theDevice != null)
            {
                try
                {
                    _res = DeviceManager.DownloadVideo(this.theDevice, aChannelNum, aStartTime, aStopTime, aFilePath, anAddExtension, aBlock);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }

            return _res;
        }

        public bool CancelDownloadVideo(int aFileHandled)
        {
            bool _res = false;
            if (this.theDevice != null)
            {
                try
                {
                    _res = DeviceManager.StopDownload(this.theDevice, aFileHandled);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }

            return _res;
        }

        public int GetDownloadProgress(int aDownloadID, int aChannel)
        {
            int _res = UNINITIALIZED;
            if (this.theDevice != null)
            {
                try
                {
                    _res = DeviceManager.GetDownloadProgress(this.theDevice, aDownloadID, aChannel);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }

            return _res;
        }

        /// <summary>
        /// Three outcomes: -1 when there is no device or the call throws, 0 when the play id is the
        /// -1 sentinel of a failed Play, and the library's width otherwise. GetChannelHeight
        /// follows the same rules.
        /// </summary>
        public double GetChannelWidth(int aChannel, bool anIsHD, int aPlayId)
        {
            double _res = UNINITIALIZED;
            if (this.theDevice != null)
            {
                try
                {
                    _res = (aPlayId != UNINITIALIZED) ? DeviceManager.GetChannelWidth(this.theDevice, aChannel, anIsHD, aPlayId) : 0d;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }

            return _res;
        }

        public double GetChannelHeight(int aChannel, bool anIsHD, int aPlayId)
        {
            double _res = UNINITIALIZED;
            if (this.theDevice != null)
            {
                try
                {
                    _res = (aPlayId != UNINITIALIZED) ? DeviceManager.GetChannelHeight(this.theDevice, aChannel, anIsHD, aPlayId) : 0d;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }

            return _res;
        }

        /// <summary>
        /// Disconnects and unregisters the device but keeps the reference, so later calls still
        /// reach the released object. Any exception is logged, and the flag assignment after the
        /// try still runs.
        /// </summary>
        public void Destroy()
        {
            if (this.theDevice != null)
            {
                try
                {
                    this.theDevice.Disconnect();
                    DeviceManager.DeleteDevice(this.theDevice);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
                this.theIsDestroyed = false;
            }
        }

        /// <summary>
        /// Copying the delegate to a local first keeps a handler removed on another thread between
        /// the null check and the call from causing a null invocation.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// IsOnline becomes true only for the ONLINE level; any other level sets it to false before
        /// the event is forwarded.
        /// </summary>
        private void ConnectionEventHandler(object sender, ConnectionEventArgs args)
        {
            this.IsOnline = args.ConnectivityLevel == Device.ConnectivityLevel.ONLINE;
            DeviceLib.Device.ConnectionEventHandler handler = this.ConnectionEvent;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// For non-Ezviz devices this rebuilds the library device from the stored settings and
        /// subscribes the handler to the new instance. Status is updated only when the new device
        /// reports a non-empty address. Ezviz devices are kept and only told the edited address and
        /// name.
        /// </summary>
        public void RestartDevice()
        {
            if (!this.theIsDestroyed)
            {
                if (!this.IsEzvizDevice)
                {
                    this.theDevice = DeviceManager.CreateDevice(this.theIpAddress, this.thePort, this.theUsername, this.thePassword, UNINITIALIZED);
                    this.theDevice.ConnectionEvent += this.connectionEventHandler;
                    // With no known channels the model stays offline whatever the device reports,
                    // so a device that never connected is not shown as online.
                    this.IsOnline = (this.NumChannels > 0) ? this.theDevice.IsOnline : false;

                    if (this.theDevice.Address != null && this.theDevice.Address != string.Empty)
                    {
                        DeviceManager.ManageDevice(this.theDevice);
                        this.Status = (this.NumChannels > 0) ? DeviceStatus.Statuses[(int)this.theDevice.Status] : DeviceStatus.DEVICE_OFFLINE;
                    }
                }
                else
                {
                    DeviceManager.EditDevice(this.theDevice, this.IpAddress, this.FriendlyName);
                }
            }
        }

        /// <summary>
        /// Asks the device to re-check, then maps the result: with zero channels the status is
        /// forced to DEVICE_OFFLINE and the method returns false. It returns true only when the
        /// status is EVERYTHING_OK and the device is online.
        /// </summary>
        public bool CheckConnectivity()
        {
            bool _res = false;

            if (this.theDevice != null)
            {
                this.theDevice.CheckConnectivity();

                this.Status = (this.NumChannels > 0) ? DeviceStatus.Statuses[(int)this.theDevice.Status] : DeviceStatus.DEVICE_OFFLINE;
                this.IsOnline = (this.NumChannels > 0) ? this.theDevice.IsOnline : false;

                _res = (this.Status == DeviceStatus.EVERYTHING_OK && this.IsOnline == true);
            }

            return _res;
        }

        /// <summary>
        /// Builds one library device per favourite that has a non-null address, user name and
        /// password, skipping any whose creation throws. It then combines them into a single
        /// device. IsOnline means at least one member was created, not that any member is
        /// reachable.
        /// </summary>
        public void ConnectToFavourite()
        {
            List<Device> _deviceList = new List<Device>();

            this.ConnectingDevice = true;
            // Needs theDeviceList; on instances built without the favourite collection the foreach
            // has no list to iterate.
            foreach (FavouriteDeviceViewModel _model in this.theDeviceList)
            {
                if (_model.FavouriteAddress != null && _model.FavouriteUsername != null && _model.FavouritePassword != null)
                {
                    try
                    {
                        Device _theNewDevice = DeviceManager.CreateDevice(_model.FavouriteAddress, _model.FavouritePort, _model.FavouriteUsername, _model.FavouritePassword, _model.FavouriteChannelNumber);
                        _deviceList.Add(_theNewDevice);
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.StackTrace);
                    }
                }
            }

            this.theDevice = DeviceManager.CreateDevice(_deviceList);
            this.IsOnline = (_deviceList.Count > 0);

            this.ConnectingDevice = false;
        }

        /// <summary>
        /// Plain devices get a new library device built from the stored settings. Ezviz devices
        /// keep theirs and select the given camera. Favourite groups reuse the composite built by
        /// ConnectToFavourite, so in those two cases theDevice must already exist. Every later
        /// field is then read back from the device.
        /// </summary>
        public void Connect(string anEzvizDevId)
        {
            if (!this.theIsDestroyed)
            {
                this.ConnectingDevice = true;
                if (!this.IsFavouriteDevice && !this.IsEzvizDevice)
                {
                    try
                    {
                        // If creation throws, the device shows offline and the steps below do not
                        // run.
                        this.theDevice = DeviceManager.CreateDevice(this.theIpAddress, this.thePort, this.theUsername, this.thePassword, UNINITIALIZED);
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.StackTrace);
                        this.Status = DeviceStatus.DEVICE_OFFLINE;
                        this.IsOnline = false;
                        this.ConnectingDevice = false;
                        return;
                    }
                }
                else if (this.IsEzvizDevice)
                {
                    DeviceManager.SetSelectedEvizDevice(this.theDevice, anEzvizDevId);
                }

                // Removing before adding keeps the handler subscribed once when Connect runs again
                // on the same device, as happens for Ezviz and favourite devices.
                this.theDevice.ConnectionEvent -= this.connectionEventHandler;
                this.theDevice.ConnectionEvent += this.connectionEventHandler;
                this.NumChannels = this.theDevice.NumAnalogChannels + this.theDevice.NumIPChannels;
                // Example: 0 analog + 4 IP channels gives 4, so the status is mapped from the
                // library value; 0 + 0 reports DEVICE_OFFLINE even if the library says otherwise.
                this.Status = (this.NumChannels > 0) ? DeviceStatus.Statuses[(int)this.theDevice.Status] : DeviceStatus.DEVICE_OFFLINE;
                this.IsOnline = this.theDevice.IsOnline;
                // Overwrites the stored vendor with the library's vendor name, which in turn
                // changes the IsEzvizDevice family of flags.
                this.Vendor = theDevice.DevVendor.ToString();
                this.IsEncrypt = this.theDevice.GetEncryptStatus();
                this.ConnectingDevice = false;
            }
        }

        public void Disconnect()
        {
            if (this.theDevice != null)
            {
                try
                {
                    // Flags are cleared before the library calls, so the view shows the device as
                    // offline even if disconnecting throws.
                    this.ConnectingDevice = false;
                    this.IsOnline = false;
                    theDevice.Disconnect();
                    DeviceManager.DeleteDevice(this.theDevice);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }
        }

        public async void EnableAudio(int aPlayHandle)
        {
            if (this.theDevice != null)
            {
                try
                {
                    await DeviceManager.EnableAudio(this.theDevice, aPlayHandle);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }
        }

        public async void DisableAudio(int aPlayHandle)
        {
            if (this.theDevice != null)
            {
                try
                {
                    await DeviceManager.DisableAudio(this.theDevice, aPlayHandle);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Calls the same manager methods as EnableAudio; only the access level differs.
        /// DisableAudioRec mirrors DisableAudio the same way.
        /// </summary>
        internal async void EnableAudioRec(int aPlayHandle)
        {
            if (this.theDevice != null)
            {
                try
                {
                    await DeviceManager.EnableAudio(this.theDevice, aPlayHandle);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }
        }

        internal async void DisableAudioRec(int aPlayHandle)
        {
            if (this.theDevice != null)
            {
                try
                {
                    await DeviceManager.DisableAudio(this.theDevice, aPlayHandle);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Has no null guard on theDevice, unlike the other wrappers. Anything the manager call
        /// throws is caught and logged.
        /// </summary>
        internal void SetFisheye(bool anEnabled, int aChannel, int aPlayId)
        {
            try
            {
                DeviceManager.SetFisheyeConfig(this.theDevice, aChannel, anEnabled, aPlayId);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// Collapses each run of consecutive entries with the same deviceId into one model built
        /// from the run's last entry. Example: ids A, A, B. At i=2, B differs from A, so entry 1
        /// (the second A) is added. After the loop, the final B is added, giving two models.
        /// Repeated ids that are not adjacent produce separate models. Each model reuses this
        /// account's access token and session id.
        /// </summary>
        public List<DeviceViewModel> GetEzvizDevices()
        {
            List<DeviceViewModel> _res = new List<DeviceViewModel>();
            try
            {
                List<DeviceLib.Ezviz.EzvizDeviceInfo> _devList = DeviceManager.GetEzvizDevices(this.theDevice);

                if (_devList.Count > 0)
                {
                    string _tempVal = _devList[0].deviceId;

                    for (int i = 0; i < _devList.Count; i++)
                    {
                        if (_devList[i].deviceId != _tempVal)
                        {
                            _res.Add(new DeviceViewModel(theDevice.AccessTokenStr, _devList[i - 1].deviceName, _devList[i - 1].deviceId, _devList[i - 1].deviceSerial, _devList[i - 1].isShared, theDevice.SessionIdStr));
                            _tempVal = _devList[i].deviceId;
                        }
                    }

                    _res.Add(new DeviceViewModel(theDevice.AccessTokenStr, _devList[_devList.Count - 1].deviceName, _devList[_devList.Count - 1].deviceId, _devList[_devList.Count - 1].deviceSerial, _devList[_devList.Count - 1].isShared, theDevice.SessionIdStr));
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
            }

            return _res;
        }

        /// <summary>
        /// Returns the manager's result. A result of -1 also sets Status to WRONG_CREDENTIALS; any
        /// other result leaves Status unchanged, and an exception leaves -1 without changing
        /// Status.
        /// </summary>
        public int AddDevice(string aSzSerial, string aSzSafeCode, string aFriendlyName)
        {
            int _res = UNINITIALIZED;

            if (this.theDevice != null)
            {
                try
                {
                    _res = DeviceManager.AddDevice(this.theDevice, aSzSerial, aSzSafeCode, aFriendlyName);
                    if (_res == UNINITIALIZED)
                    {
                        this.Status = DeviceStatus.WRONG_CREDENTIALS;
                    }
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.StackTrace);
                }
            }

            return _res;
        }
        /// <summary>
        /// Returns an empty string unless the wrapped device is an EzvizDevice, since only that
        /// kind was logged in with a token.
        /// </summary>
        public string GetToken()
        {
            string _res = string.Empty;
            if (this.theDevice != null && theDevice is DeviceLib.Ezviz.EzvizDevice)
            {
                _res = this.theDevice.AccessTokenStr;
            }

            return _res;
        }
    }
}
