/*
 * Returns the int 1 when the status is OK and 0 otherwise. When a third value is bound, anything
 * but false there (true, null or a non-bool) forces 0. The second value is not read.
 */
using System;
using System.Windows.Data;

namespace BradaTo.Converters
{
    public class StatusConnectionToShadowDepth : IMultiValueConverter
    {
        public object Convert(object[] aValues, Type aTargetType, object aParameter, System.Globalization.CultureInfo aCulture)
        {
            int thePlayState;

            ViewModel.DeviceStatus theDeviceStatus = aValues[0] as ViewModel.DeviceStatus;		// Status

            if (theDeviceStatus != null && theDeviceStatus == ViewModel.DeviceStatus.EVERYTHING_OK)
            {
                thePlayState = 1;
            }
            else
            {
                thePlayState = 0;
            }
            if (aValues.Length == 3)				// In case Fullscreen device was included
                if ((aValues[2] as bool?) != false)
                    thePlayState = 0;
            return thePlayState;
        }

        public object[] ConvertBack(object aValue, Type[] aTargetTypes, object aParameter, System.Globalization.CultureInfo aCulture)
        {
            return null;
        }
        
    }
}
