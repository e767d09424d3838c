/*
 * Holds one saved favourite device channel: address, ports, credentials, channel number and an XVR
 * flag, each exposed as a property that raises PropertyChanged only when its value actually
 * changes. Fields are tagged for protobuf-net so the favourites can be stored and read back,
 * except the unchecked flag, which is never serialized. Equals treats two favourites as the same
 * when address, port, channel and friendly name match, and IsChannelFromDevice matches a favourite
 * to a DeviceViewModel by address, port and name.
 */
using ProtoBuf;
using System;
using System.ComponentModel;

namespace BradaTo.ViewModel
{
    [ProtoContract]
    public class FavouriteDeviceViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The tag numbers, not field names or declaration order, identify each value in stored
        /// data; changing a number makes previously saved favourites lose that value on load.
        /// </summary>
        [ProtoMember(1)]
        private string theFavouriteFriendyName;

        [ProtoMember(2)]
        public string theFavouriteAddress;

        [ProtoMember(6)]
        private int theFavouritePort;

        [ProtoMember(7)]
        private int theFavouritePortEx;

        [ProtoMember(8)]
        private string theFavouriteUsername;

        [ProtoMember(9)]
        private string theFavouritePassword;

        [ProtoMember(3)]
        private int theFavouriteChannelNumber;

        [ProtoMember(4)]
        private bool theFavouriteIsXvr;

        /// <summary>
        /// Has no ProtoMember, so it is not stored and starts as false on every loaded favourite.
        /// </summary>
        private bool theFavouriteUnchecked;

        public string FavouriteFriendyName
        {
            get { return theFavouriteFriendyName; }
            set
            {
                // String != compares by value, so assigning an equal string raises no event.
                if (value != theFavouriteFriendyName)
                {
                    theFavouriteFriendyName = value;
                    OnPropertyChanged("FavouriteFriendyName");
                }
            }
        }

        public string FavouriteAddress
        {
            get { return theFavouriteAddress; }
            set
            {
                if (value != theFavouriteAddress)
                {
                    theFavouriteAddress = value;
                    OnPropertyChanged("FavouriteAddress");
                }
            }
        }

        public int FavouritePort
        {
            get { return theFavouritePort; }
            set
            {
                if (value != theFavouritePort)
                {
                    theFavouritePort = value;
                    OnPropertyChanged("FavouritePort");
                }
            }
        }

        public int FavouritePortEx
        {
            get { return theFavouritePortEx; }
            set
            {
                if (value != theFavouritePortEx)
                {
                    theFavouritePortEx = value;
                    OnPropertyChanged("FavouritePortEx");
                }
            }
        }

        public string FavouriteUsername
        {
            get { return theFavouriteUsername; }
            set
            {
                if (value != theFavouriteUsername)
                {
                    theFavouriteUsername = value;
                    OnPropertyChanged("FavouriteUsername");
                }
            }
        }

        public string FavouritePassword
        {
            get { return theFavouritePassword; }
            set
            {
                if (value != theFavouritePassword)
                {
                    theFavouritePassword = value;
                    OnPropertyChanged("FavouritePassword");
                }
            }
        }

        public int FavouriteChannelNumber
        {
            get { return theFavouriteChannelNumber; }
            set
            {
                if (value != theFavouriteChannelNumber)
                {
                    theFavouriteChannelNumber = value;
                    OnPropertyChanged("FavouriteChannelNumber");
                }
            }
        }

        public bool FavouriteIsXvr
        {
            get { return theFavouriteIsXvr; }
            set
            {
                if (value != theFavouriteIsXvr)
                {
                    theFavouriteIsXvr = value;
                    OnPropertyChanged("FavouriteIsXvr");
                }
            }
        }

        public bool FavouriteUnchecked
        {
            get { return theFavouriteUnchecked; }
            set
            {
                if (value != theFavouriteUnchecked)
                {
                    theFavouriteUnchecked = value;
                    OnPropertyChanged("FavouriteUnchecked");
                }
            }
        }

        /// <summary>
        /// From outside the class, new FavouriteDeviceViewModel() resolves here with o as null,
        /// because the parameterless overload is private. Null strings become empty, after which
        /// Equals and IsChannelFromDevice can call Equals on them; setting the ints and bools to 0
        /// and false raises nothing, as the fields already hold those values.
        /// </summary>
        public FavouriteDeviceViewModel(object o = null) : this()
        {
            this.FavouriteFriendyName = string.Empty;
            this.FavouriteAddress = string.Empty;
            this.FavouritePort = 0;
            this.FavouritePortEx = 0;
            this.FavouriteChannelNumber = 0;
            this.FavouriteUsername = string.Empty;
            this.FavouritePassword = string.Empty;
            this.FavouriteIsXvr = false;
            this.FavouriteUnchecked = false;
        }

        /// <summary>
        /// Does nothing beyond default initialization, so an instance built through it, as
        /// protobuf-net can, keeps null in any string missing from the stored data.
        /// </summary>
        private FavouriteDeviceViewModel()
        {

        }

        /// <summary>
        /// Port extension, credentials, IsXvr and the unchecked flag are ignored, so two favourites
        /// differing only in password compare equal. String Equals is called on this instance's
        /// values, so a null address or name here throws NullReferenceException, while a null on
        /// the other side just gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is FavouriteDeviceViewModel other)
            {
                if (FavouriteAddress.Equals(other.FavouriteAddress) && FavouritePort.Equals(other.FavouritePort) && FavouriteChannelNumber.Equals(other.FavouriteChannelNumber) && FavouriteFriendyName.Equals(other.FavouriteFriendyName))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The channel number is not compared, so every saved channel of one device matches it:
        /// channels 1 and 2 saved with the same address, port and name both return true. Any
        /// argument that is not a DeviceViewModel gives false.
        /// </summary>
        public bool IsChannelFromDevice(object obj)
        {
            if (obj is DeviceViewModel other)
            {
                if (FavouriteAddress.Equals(other.IpAddress) && FavouritePort.Equals(other .Port) && FavouriteFriendyName.Equals(other .FriendlyName))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Every instance hashes to 0, which keeps equal objects at equal hashes; hash-based
        /// collections then fall back to Equals on every lookup.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        /// Does not chain to another constructor, so every value comes straight from the arguments,
        /// nulls included, and the unchecked flag starts false.
        /// </summary>
        public FavouriteDeviceViewModel(string aFavouriteFriendlyName, string aFavouriteAddress, int aFavouritePort, int aFavouritePortEx, string aFavouriteUsername, string aFavouritePassword, int aFavouriteChannelNumber, bool aFavouriteIsXvr)
        {
            FavouriteFriendyName = aFavouriteFriendlyName;
            FavouriteAddress = aFavouriteAddress;
            FavouritePort = aFavouritePort;
            FavouritePortEx = aFavouritePortEx;
            FavouriteUsername = aFavouriteUsername;
            FavouritePassword = aFavouritePassword;
            FavouriteChannelNumber = aFavouriteChannelNumber;
            FavouriteIsXvr = aFavouriteIsXvr;
            FavouriteUnchecked = false;
        }
    }
}
