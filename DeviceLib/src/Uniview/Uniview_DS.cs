/*
 * Holds state for Uniview devices: login details and handles with per-device channel lists,
 * playback search results and selection, and progress for a playback or download. UniviewRecord
 * turns an SDK recording-type code into the generic Record's numeric record type. The classes only
 * store data; other code fills them and reads them.
 */
using System;
using NetSDKCS;
using System.Collections.Generic;
using HiK.base_cs_demo;
using UNVSDK;
using DeviceLib.src.Enum;
using DeviceLib.src.Uniview;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UNVSDK.UNNetSDKCS;



using DeviceBean;
using DeviceDataBase;



using System.Timers;
using System.Threading;
using DeviceManager;
using LogDebug;
using HiK;
using System.Security.Cryptography;
namespace DeviceLib.src.Uniview
{
    /// <summary>
    /// 设备登录信息
    /// </summary>
    class EzDeviceInfo
    {
        public string m_ip;
        public short m_port ;
        public string m_userName;
        public string m_password;
        public string m_cloudUrl;
        public string m_cloudUserName;
        public string m_cloudPassword;
        public NETDEV_CLOUD_DEV_BASIC_INFO_S m_stCloudDevInfo;
        public IntPtr m_lpCloudDevHandle = System.IntPtr.Zero; 
        public IntPtr m_lpDevHandle = System.IntPtr.Zero;
        public int m_channelNumber ;
        public List<EzChannelInfo> m_channelInfoList = new List<EzChannelInfo>();
        public NETDEV_DEVICE_INFO_S m_stDevInfo;
        /// <summary>
        /// 重置设备信息
        /// </summary>
        public void initDeviceInfo()
        {
            // Only the handles, the channel count and the channel list are reset, so the address,
            // credentials and SDK info structs stay for the next login.
            m_lpCloudDevHandle = System.IntPtr.Zero;
            m_lpDevHandle = System.IntPtr.Zero;
            m_channelNumber = 0;
            m_channelInfoList.Clear();
        }
    }
    /// <summary>
    /// 设备回放信息
    /// </summary>
    public class PlayBackInfo
    {
        public IntPtr m_devHandle = System.IntPtr.Zero;
        public List<NETDEV_FINDDATA_S> m_findPlayBackDataList = new List<NETDEV_FINDDATA_S>();
        /// <summary>
        /// Both selections start at -1, which is not a valid list index, so they read as nothing
        /// selected until set.
        /// </summary>
        public int m_curSelectedChannelID = -1;
        public int m_curSelectedDeviceIndex = -1;
        public int m_nextPlayBackPanelIndex = 0;//下一个放像窗格在界面的顺序
        /// <summary>
        /// The timer's interval is 500 ms; it is created here but not started or subscribed.
        /// </summary>
        public System.Timers.Timer m_timer = new System.Timers.Timer(500); //需要timers.timer   then需要引用system.timer 不引用会与winform组件的timer重名 冲突
    }

    /// <summary>
    /// 回放时记录的进度信息
    /// </summary>
    public class NETDEMO_UPDATE_TIME_INFO
    {
        public IntPtr lpHandle;
        public long tBeginTime;
        public long tEndTime;
        public long tCurTime;
        public int dwCount;
        public long lTimeStamp;
        public string strFilePath;
        public bool downLoad_status;
    }

    class UniviewRecord : Record
    {
        public enum RecordFileType
        {
            //按设备类型录像。
            NETDEV_TYPE_STORE_TYPE_ALL = 0,
            //设备按事件类型录像。
            NETDEV_EVENT_STORE_TYPE_MOTIONDETECTION = 4, //移动侦测录像。
            NETDEV_EVENT_STORE_TYPE_DIGITALINPUT = 5,	//报警录像。
            NETDEV_EVENT_STORE_TYPE_VIDEOLOSS = 6,	//视频丢失录像。
            NETDEV_TYPE_STORE_TYPE_INVALID = 0xff, //无效的录像类型。
        };

        public int theIsLocked = 0; //0解锁 1锁定。
        public int theUseCard = 0; //0未使用智能卡，1表示使用。
        /// <summary>
        /// A fixed 32-byte buffer that can hold the card number.
        /// </summary>
        public byte[] theCardNumber = new byte[32]; //智能卡号。


        public UniviewRecord(int aRecordId,RecordFileType aRecordFileType,DateTime aStartTime,DateTime anEndTime)
        {
            // Maps the type into three buckets: NETDEV_TYPE_STORE_TYPE_ALL (0) becomes 0 and
            // MOTIONDETECTION (4) becomes 1. Any other value becomes 2, including DIGITALINPUT
            // (5), VIDEOLOSS (6), INVALID (0xff) or an unnamed value.
            int recordType = 0;
            switch (aRecordFileType)
            {
                case RecordFileType.NETDEV_TYPE_STORE_TYPE_ALL:
                    recordType = 0;
                    break;
                case RecordFileType.NETDEV_EVENT_STORE_TYPE_MOTIONDETECTION:
                    recordType = 1;
                    break;
                default:
                    recordType = 2;
                    break;
            }
            // These fields come from the base Record; the lock and smart-card fields keep their
            // defaults of 0 and an empty buffer.
            theRecordId = aRecordId;
            theRecordType = recordType;
            theStartTime = aStartTime;
            theEndTime = anEndTime;
        }

    }
} 
