using System;

namespace DeviceLib
{
  /// <summary>
  /// Record's fields are set directly here, with no checks: a start time later than the end time,
  /// or a negative identifier, is stored as given.
  /// </summary>
  public class EzvizRecord: Record
  {
    // Type of record files
    public enum RecordFileType : int
    {
      SCHEDULE_RECORDING = 0x00,  // Schedule recording, full-time recording
      MOTION_DETECTION = 0x01,  // Motion detection
      ALARM_RECORDING = 0x02,  // Alarm recording
      MOTION_OR_ALARM_DETECTION = 0x03,  // Motion detection or alarm
      MOTION_AND_ALARM_DETECTION = 0x04,  // Motion detection and alarm
      COMMAND_TRIGGER = 0x05,  // Command trigger
      MANUAL_RECORDING = 0x06,  // Manual recording
      INTELLIGENT_RECORDING = 0x07,  // Intelligent analysis-based event recording
      PIR_ALARM = 0x0A,  // Infrared alarm
      WIRELESS_ALARM = 0x0B,  // Wireless alarm
      CALLING_FOR_HELP_ALARM = 0x0C,  // Calling-for-help alarm
      PIR_OR_WIRELESS_OR_CALLING_FOR_HELP_ALARM = 0x0D,  // Infrared alarm, wireless alarm or calling for help alarm
      /// <summary>
      /// ALL is a search filter value rather than a single event category.
      /// </summary>
      ALL = 0xFF  // All
    }

    #region Constructors, destructors

    public EzvizRecord(
        Int32 aRecordId,
        RecordFileType aRecordFileType,
        DateTime aStartTime,
        DateTime anEndTime
        )
    {
      theRecordId = aRecordId;
      // The enum is stored as its integer value, so gaps like 0x08, 0x09 and the ALL value 0xFF
      // pass through unchanged.
      theRecordType = (int)aRecordFileType;
      theStartTime = aStartTime;
      theEndTime = anEndTime;
    }
    #endregion
  }
}
