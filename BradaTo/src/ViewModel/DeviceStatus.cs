using System;
using System.Collections.Generic;


namespace BradaTo.ViewModel {
   /// <summary>
   /// Wraps the status enum with a description that can be displayed on UI.
   /// </summary>
   public sealed class DeviceStatus {
      /// <summary>
      /// Gets the description.
      /// </summary>
      /// <value>The description.</value>
      public string theDescription { get; private set; }

      /// <summary>
      /// Gets the device status code.
      /// </summary>
      /// <value>The status.</value>
      public DeviceLib.Device.DeviceStatus theCode { get; private set; }

      /// <summary>
      /// No error state.
      /// </summary>
      public static readonly DeviceStatus EVERYTHING_OK =
         new DeviceStatus(DeviceLib.Device.DeviceStatus.EVERYTHING_OK, "");

      /// <summary>
      /// The wrong credentials state.
      /// </summary>
      public static readonly DeviceStatus WRONG_CREDENTIALS =
         new DeviceStatus(DeviceLib.Device.DeviceStatus.WRONG_CREDENTIALS, Properties.Resources.DeviceStatusWrongCredentials);

      /// <summary>
      /// The account blocked state.
      /// </summary>
      public static readonly DeviceStatus ACCOUNT_BLOCKED =
         new DeviceStatus(DeviceLib.Device.DeviceStatus.ACCOUNT_BLOCKED, Properties.Resources.DeviceStatusAccountBlocked);

      /// <summary>
      /// The device offline state.
      /// </summary>
      public static readonly DeviceStatus DEVICE_OFFLINE =
         new DeviceStatus(DeviceLib.Device.DeviceStatus.DEVICE_OFFLINE, Properties.Resources.DeviceStatusOffline);

      /// <summary>
      /// The max users state.
      /// </summary>
      public static readonly DeviceStatus MAX_USERS =
         new DeviceStatus(DeviceLib.Device.DeviceStatus.MAX_USERS, Properties.Resources.DeviceStatusMaxUsers);

      /// <summary>
      /// The unknown state.
      /// </summary>
      public static readonly DeviceStatus UNKNOWN_DEVICE =
         new DeviceStatus(DeviceLib.Device.DeviceStatus.UNKNOWN_DEVICE, Properties.Resources.DeviceStatusUnknown);

      /// <summary>
      /// The device not connected state.
      /// </summary>
      public static readonly DeviceStatus DEVICE_NOT_CONNECTED =
         new DeviceStatus(DeviceLib.Device.DeviceStatus.DEVICE_NOT_CONNECTED, Properties.Resources.DeviceStatusUnresponsive);

      /// <summary>
      /// The operation failed state.
      /// </summary>
      public static readonly DeviceStatus OPERATION_FAILED =
         new DeviceStatus(DeviceLib.Device.DeviceStatus.OPERATION_FAILED, Properties.Resources.DeviceStatusUnresponsive);

      /// <summary>
      /// The refused token state.
      /// </summary>
      public static readonly DeviceStatus DEVICE_TOKEN_INVALID =
         new DeviceStatus(DeviceLib.Device.DeviceStatus.DEVICE_TOKEN_INVALID, Properties.Resources.DeviceStatusWrongCredentials);

      /// <summary>
      /// All the possible statuses, in the order of DeviceLib.Device.DeviceStatus.
      /// </summary>
      public static readonly List<DeviceStatus> Statuses =
         new List<DeviceStatus> { EVERYTHING_OK, WRONG_CREDENTIALS, ACCOUNT_BLOCKED, DEVICE_OFFLINE, MAX_USERS, UNKNOWN_DEVICE, DEVICE_NOT_CONNECTED, OPERATION_FAILED, DEVICE_TOKEN_INVALID };


      /// <summary>
      /// Initializes a new instance of the <see cref="DeviceStatus"/> class.
      /// </summary>
      /// <param name="aDevStatus">A device status.</param>
      /// <param name="aDescription">The corresponding description.</param>
      private DeviceStatus(DeviceLib.Device.DeviceStatus aDevStatus, String aDescription) {
         // Properties are assigned only here and have private setters, so each shared static
         // instance keeps its code and description for the life of the program.
         theCode = aDevStatus;
         theDescription = aDescription;
      }


      #region Operators
      /// <summary>
      /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
      /// </summary>
      /// <param name="anObject">An object to be compared.</param>
      /// <returns>True if the status objects represent the same device status</returns>
      public override Boolean Equals(Object anObject) {
         // The class is sealed, so the "as" cast can only match this exact type and equality stays
         // symmetric.
         DeviceStatus aStatus = anObject as DeviceStatus;
         // Equality compares only the status code, so two instances with the same code but
         // different descriptions are equal. A null argument or a value of any other type returns
         // false instead of throwing.
         return aStatus != null && theCode == aStatus.theCode;
      }

      /// <summary>
      /// Returns a <see cref="System.String"/> that represents this instance.
      /// </summary>
      /// <returns>The description of the status.</returns>
      public override String ToString() {
         // Returning the description lets UI bindings that show the object display the text
         // directly. For EVERYTHING_OK this is the empty string, so the no-error state shows as
         // blank.
         return this.theDescription;
      }

      /// <summary>
      /// Serves as a hash function for this type.
      /// </summary>
      /// <returns>
      /// A hash code for the current <see cref="T:System.Object"></see>.
      /// </returns>
      public override int GetHashCode() {
         // Hashes on the enum value so that objects equal by code hash alike, keeping Dictionary
         // and HashSet lookups consistent with Equals. Any description change must leave this and
         // Equals agreeing.
         return (Int32)theCode;
      }
      #endregion


   }
}
