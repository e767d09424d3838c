/*
 * Models a recording found on a device: the abstract base keeps the type code, time span and id
 * common to every vendor, and each subclass adds its own record-type enum plus vendor-specific
 * search fields. The type is stored as a plain int so either enum fits one property. The subclass
 * constructors cast their enum into it, and the second one also swaps two codes.
 */
using System;

namespace DeviceLib
{
    public abstract class Record
    {
        /// <summary>
        /// The meaning of this number depends on which subclass created the record, since the two
        /// enums assign different types to the same values.
        /// </summary>
        public int theRecordType { get; set; }
        public DateTime theStartTime { get; set; }
        public DateTime theEndTime { get; set; }
        public int theRecordId { get; set; }
    }

    public class FendatorRecord : Record
    {
        public enum RecordFileType
        {
            SCHEDULE_RECORDING                              = 0,
            MOTION_DETECTION                                = 1,
            ALARM_RECORDING                                 = 2,
            MOTION_OR_ALARM_DETECTION                       = 3,
            MOTION_AND_ALARM_DETECTION                      = 4,
            COMMAND_TRIGGER                                 = 5,
            MANUAL_RECORDING                                = 6,
            INTELLIGENT_RECORDING                           = 7,
            PIR_ALARM                                       = 10,
            WIRELESS_ALARM                                  = 11,
            CALLING_FOR_HELP_ALARM                          = 12,
            PIR_OR_WIRELESS_OR_CALLING_FOR_HELP_ALARM       = 13,
            /// <summary>
            /// ALL sits at 0xff (255), well apart from the specific codes 0 to 13, which skip 8 and
            /// 9.
            /// </summary>
            ALL                                             = 0xff,
        }

        public int theIsLocked;
        public Int32 theUseCard;
        /// <summary>
        /// Allocated at 32 bytes for every record so the buffer exists before anything writes into
        /// it; theIsLocked and theUseCard are never set here and keep their default 0.
        /// </summary>
        public byte[] theCardNumber = new byte[32];

        /// <summary>
        /// Leaves the card fields at their defaults and stores the enum as its int value, for
        /// example MOTION_DETECTION becomes 1.
        /// </summary>
        public FendatorRecord(int aRecordId, RecordFileType aRecordFileType, DateTime aStartTime, DateTime anEndTime)
        {
            this.theRecordId = aRecordId;
            this.theRecordType = (int)aRecordFileType;
            this.theStartTime = aStartTime;
            this.theEndTime = anEndTime;
        }
    }

    public class XSecurityRecord : Record
    {
        public enum RecordFileType
        {
            ALL_RECORD_FILES                                    = 0,        //全部录像文件
            EXTERNAL_ALARM                                      = 1,        //外部报警
            DYNAMIC_DETECTION_ALARM                             = 2,        //动态检测报警
            ALL_ALARMS                                          = 3,        //所有报警
            CARD_N_SEARCH                                       = 4,        //卡号查询
            GROUP_CONDITION_SEARCH                              = 5,        //组合条件查询
            RECORD_LOCATION_AND_SHIFTING_LENGTH                 = 6,        //记录位置和偏移长度
            SEARCH_IMAGE_BY_CARD_N                              = 8,        //按卡号查询图象
            SEARCH_IMAGE                                        = 9,        //查询图象
            SEARCH_BY_TEXT                                      = 10,       //按文本查询
            RETURN_THE_NETWORK_STRCUTURE                        = 15,       //返回网络结构体
            SEARCH_ALL_TRANSPARENT_SERIAL_DATA_RECORD_FILE      = 16,       //查询所有DVR透明串口数据录像文件,参数
        }

        /// <summary>
        /// The constructor touches none of these fields, so every record starts with theBTime
        /// false, an empty card id, 1000 and 50000 until callers change them.
        /// </summary>
        public DHNetSDK.NET_RECORDFILE_INFO theNriFileinfo;
        public Boolean theBTime = false;
        public String thePchCardid = String.Empty;
        public Int32 theMaxlen = 1000;
        public Int32 theWaittime = 50000;

        /// <summary>
        /// Passing EXTERNAL_ALARM (1) stores 2 and DYNAMIC_DETECTION_ALARM (2) stores 1; every
        /// other value is stored unchanged. The swap happens only here, so assigning theRecordType
        /// later through the property skips it.
        /// </summary>
        public XSecurityRecord(int aRecordId, RecordFileType aRecordFileType, DateTime aStartTime, DateTime anEndTime)
        {
            this.theRecordId = aRecordId;
            this.theRecordType = (int) aRecordFileType;

            //the external alarm and the dynamic detection alarm types seem to be the other way round for Record Search and Record Playback.
            if (this.theRecordType == (int) RecordFileType.EXTERNAL_ALARM)
                this.theRecordType = (int) RecordFileType.DYNAMIC_DETECTION_ALARM;
            else if (this.theRecordType == (int) RecordFileType.DYNAMIC_DETECTION_ALARM)
                this.theRecordType = (int) RecordFileType.EXTERNAL_ALARM;

            this.theStartTime = aStartTime;
            this.theEndTime = anEndTime;
        }
    }
}
