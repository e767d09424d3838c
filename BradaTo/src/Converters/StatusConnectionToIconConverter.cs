/*
 * Builds an icon path in the Images folder next to the entry assembly and returns it as a
 * BitmapImage. A null status counts as OK, and any status other than OK gives unknown_error.png.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace BradaTo.Converters
{
    public class StatusConnectionToIconConverter : IMultiValueConverter
    {
        /// <summary>
        /// Expects five values: status, connection, channel count, an Fendator flag, and a
        /// shared-mode int.
        /// </summary>
        public object Convert(object[] aValues, Type aTargetType, object aParameter, System.Globalization.CultureInfo aCulture)
        {
            ViewModel.DeviceStatus theDeviceStatus = aValues[0] as ViewModel.DeviceStatus;		// Status
            bool? theConnection = aValues[1] as bool?;
            string theNumChannels = aValues[2].ToString();
            bool? theIsEzviz = aValues[3] as bool?;
            // The fifth value must be a boxed int; anything else throws.
            int theSharedMode = (int)aValues[4];
            string theImageUrl = new FileInfo(Assembly.GetEntryAssembly().Location).Directory.ToString() + @"\Images\unknown_error";

            if(theDeviceStatus == null)
            {
                theDeviceStatus = ViewModel.DeviceStatus.EVERYTHING_OK;
            }
            // Name parts are added in a fixed order. Connected, four channels, shared mode 1 and
            // the flag true give online_multiple_shared_ez.png; not connected, one channel, mode 0
            // and false give offline_single.png.
            if ( theDeviceStatus == ViewModel.DeviceStatus.EVERYTHING_OK)
            {
                if (theConnection == true)
                {
                    theImageUrl = new FileInfo(Assembly.GetEntryAssembly().Location).Directory.ToString() + @"\Images\online";
                }
                else
                {
                    theImageUrl = new FileInfo(Assembly.GetEntryAssembly().Location).Directory.ToString() + @"\Images\offline";
                }
                // The count is compared as text, so only a value printing as "1" counts as single;
                // a null third value already threw when ToString was called.
                if(theNumChannels == "1")
                {
                    theImageUrl += "_single";
                }
                else
                {
                    theImageUrl += "_multiple";
                }
                if(theSharedMode ==1)
                {
                    theImageUrl += "_shared";
                }
                // The fourth value must be a bool; a null one throws here.
                if(theIsEzviz.Value)
                {
                    theImageUrl += "_ez";
                }
            }
            theImageUrl += ".png";
            return new BitmapImage(new Uri(theImageUrl, UriKind.Absolute));
        }

        public object[] ConvertBack(object aValue, Type[] aTargetTypes, object aParameter, System.Globalization.CultureInfo aCulture)
        {
            return null;
        }
    }
}
