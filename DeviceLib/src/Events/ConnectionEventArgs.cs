using System;

namespace DeviceLib.Events
{
    /// <summary>
    /// Carries the connectivity level a device has just changed to.
    /// </summary>
    public class ConnectionEventArgs : EventArgs
    {
        public Device.ConnectivityLevel ConnectivityLevel { get; private set; }

        public ConnectionEventArgs(Device.ConnectivityLevel aConnectivityLevel)
        {
            this.ConnectivityLevel = aConnectivityLevel;
        }
    }
}
