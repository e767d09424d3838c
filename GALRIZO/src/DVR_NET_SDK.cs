/*
 * Declares the managed side of a native DVR/NVR network SDK: P/Invoke entry points into a DLL
 * loaded from a relative path, the NET_SDK_* error code values, the delegate types native code
 * calls back into, and the structs and enums that cross the boundary. The imports work through a
 * chain of handles: a login returns an int user ID, and later calls take that ID to open live,
 * playback, search, disk, alarm and download handles, each released by a matching Stop or Close
 * call. Every import uses StdCall and ANSI strings. No struct carries a StructLayout attribute, so
 * each relies on C#'s default sequential layout, and field order, types and SizeConst values must
 * match the native side byte for byte. Delegates handed to native code must stay referenced for as
 * long as native code may call them.
 */
using System;
using System.Runtime.InteropServices;


namespace GALRIZO
{
    /// <summary>
    /// Holds no instance state: every member is a constant, a static extern import or a nested
    /// type, so it is used through the type name and never needs constructing.
    /// </summary>
    public class DVR_NET_SDK
    {
        /// <summary>
        /// Every DllImport in this class names this constant, so all imports load from the same
        /// relative, backslash-separated path under a subfolder; renaming the folder or moving the
        /// DLL means changing it here.
        /// </summary>
        private const string ROUTE_DVR_NET_SDK = "fendatorSmart\\DVR_NET_SDK.dll";
        /// <summary>
        /// Second native library path, in the same relative, backslash-separated form and the same
        /// subfolder as the first.
        /// </summary>
        private const string ROUTE_VIDEO_DISPLAY_SDK = "fendatorSmart\\VideoDisplaySDK.dll";
        #region 宏定义

        //////////////////////////////////////////////////////////////////////////
        // 最大数目定义
        //////////////////////////////////////////////////////////////////////////

        //系统中最大通道
        private const uint DD_MAX_CAMERA_NUM = 128;
        //系统支持最大通道字段的字节长度
        private const uint DD_MAX_CAMERA_NUM_BYTE_LEN = 16;
        // 序列号字符串长度
        private const uint DD_MAX_SERIAL_NUMBER_LEN = 64;
        // 产品说明长度
        private const uint DD_MAX_VERSION_BUF_LEN = 64;
        // 目前软硬件的名称长度
        private const uint DD_MAX_NAME_LEN = 64;
        // 目前软硬件的名称缓冲区长度
        private const uint DD_MAX_NAME_BUF_LEN = (132);
        // 通道名称长度
        private const uint DD_MAX_CAMERA_NAME_LEN = 64;
        // 通道名称缓冲区长度
        private const uint DD_MAX_CAMERA_NAME_BUF_LEN = (132);
        // URL长度
        private const uint DD_MAX_URL_LEN = 256;
        // URL缓冲区长度
        private const uint DD_MAX_URL_BUF_LEN = (260);
        // 支持的图像色彩配置的数目
        private const uint DD_MAX_COLOR_CFG_NUM = 3;
        // 支持的屏显、OSD叠加最大字符长度
        private const uint DD_MAX_TEXT_LEN = 64;
        // 视频遮挡块数目
        private const uint DD_MAX_VIDEO_COVER_NUM = 3;

        // 用户名、密码字段长度
        private const uint DD_MAX_USER_NAME_LEN = 64;
        // 用户名、密码字段缓冲区长度
        private const uint DD_MAX_USER_NAME_BUF_LEN = (132);
        // 密码数据字符长度
        private const uint DD_MAX_PASSWORD_LEN = 128;
        // 密码数据缓冲区长度
        private const uint DD_MAX_PASSWORD_BUF_LEN = (132);

        // PPPoE网络参数中帐户ID长度
        private const uint DD_MAX_PPPOE_ACCOUNT_LEN = 128;
        // PPPoE网络参数中帐户ID缓冲区长度
        private const uint DD_MAX_PPPOE_ACCOUNT_BUF_LEN = (132);

        // 域名服务地址参数中DDNS ID长度
        private const uint DD_MAX_DDNS_ACCOUNT_LEN = 128;
        // 域名服务地址参数中账户ID缓冲区长度
        private const uint DD_MAX_DDNS_ACCOUNT_BUF_LEN = (132);

        // 最大支持邮件接收者
        private const uint DD_MAX_EMAIL_RECEIVE_ADDR_NUM = 3;

        // 智能参数相关
        //宽度最大区域个数
        private const uint DD_MAX_MOTION_AREA_WIDTH_NUM = 120;

        //高度最大区域个数
        private const uint DD_MAX_MOTION_AREA_HIGHT_NUM = 68;


        //预置位最大个数
        private const uint DD_MAX_PRESET_NUM = 128;

        //用户最大个数
        private const uint DD_MAX_ACCOUNT_NUM = 64;

        //组最大个数
        private const uint DD_MAX_USERGROUP_NUM = 64;

        //客户端支持码流信息数目
        private const uint DD_MAX_SUPPORT_RESOLUTION = 7;

        ///////////////////////////////////////////////////////////////////////////////
        ///////////面部/////////
        /////////////////////////////////////////////////////////////////////////////////
        // 最大布控组
        private const uint DD_MAX_FACE_INFO_GROUPS = 16;
        // 布控组最大支持的图片个数
        private const uint DD_MAX_FACE_INFO_IMG = 5;

        #endregion
        
        // 常量定义区域
        public const int NET_SDK_SUCCESS = 0;
        /// <summary>
        /// Failure codes start at 1 and rise by one with no gaps up to 103, so a code can be
        /// checked against a range. NET_SDK_GetLastError returns uint, so comparing its result with
        /// these int constants needs a cast, e.g. (int)NET_SDK_GetLastError() ==
        /// NET_SDK_PASSWORD_ERROR.
        /// </summary>
        public const int NET_SDK_PASSWORD_ERROR = 1;
        public const int NET_SDK_NOENOUGH_AUTH = 2;
        public const int NET_SDK_NOINIT = 3;
        public const int NET_SDK_CHANNEL_ERROR = 4;
        public const int NET_SDK_OVER_MAXLINK = 5;
        public const int NET_SDK_LOGIN_REFUSED = 6;
        public const int NET_SDK_VERSION_NOMATCH = 7;
        /// <summary>
        /// Codes 8 to 13 form one contiguous block of network connect, send and receive conditions,
        /// which a caller can test as a range.
        /// </summary>
        public const int NET_SDK_NETWORK_FAIL_CONNECT = 8;
        public const int NET_SDK_NETWORK_NOT_CONNECT = 9;
        public const int NET_SDK_NETWORK_SEND_ERROR = 10;
        public const int NET_SDK_NETWORK_RECV_ERROR = 11;
        public const int NET_SDK_NETWORK_RECV_TIMEOUT = 12;
        public const int NET_SDK_NETWORK_ERRORDATA = 13;
        public const int NET_SDK_ORDER_ERROR = 14;
        public const int NET_SDK_OPER_BY_OTHER = 15;
        public const int NET_SDK_OPER_NOPERMIT = 16;
        public const int NET_SDK_COMMAND_TIMEOUT = 17;
        public const int NET_SDK_ERROR_SERIALPORT = 18;
        public const int NET_SDK_ERROR_ALARMPORT = 19;
        public const int NET_SDK_PARAMETER_ERROR = 20;
        public const int NET_SDK_CHAN_EXCEPTION = 21;
        public const int NET_SDK_NODISK = 22;
        public const int NET_SDK_ERROR_DISKNUM = 23;
        public const int NET_SDK_DISK_FULL = 24;
        public const int NET_SDK_DISK_ERROR = 25;
        public const int NET_SDK_NOSUPPORT = 26;
        public const int NET_SDK_BUSY = 27;
        public const int NET_SDK_MODIFY_FAIL = 28;
        public const int NET_SDK_PASSWORD_FORMAT_ERROR = 29;
        public const int NET_SDK_DISK_FORMATING = 30;
        public const int NET_SDK_DVR_NORESOURCE = 31;
        public const int NET_SDK_DVR_OPRATE_FAILED = 32;
        public const int NET_SDK_OPEN_HOSTSOUND_FAIL = 33;
        public const int NET_SDK_DVR_VOICEOPENED = 34;
        public const int NET_SDK_TIME_INPUTERROR = 35;
        public const int NET_SDK_NOSPECFILE = 36;
        public const int NET_SDK_CREATEFILE_ERROR = 37;
        public const int NET_SDK_FILEOPENFAIL = 38;
        public const int NET_SDK_OPERNOTFINISH = 39;
        public const int NET_SDK_GETPLAYTIMEFAIL = 40;
        public const int NET_SDK_PLAYFAIL = 41;
        public const int NET_SDK_FILEFORMAT_ERROR = 42;
        public const int NET_SDK_DIR_ERROR = 43;
        public const int NET_SDK_ALLOC_RESOURCE_ERROR = 44;
        public const int NET_SDK_AUDIO_MODE_ERROR = 45;
        public const int NET_SDK_NOENOUGH_BUF = 46;
        public const int NET_SDK_CREATESOCKET_ERROR = 47;
        public const int NET_SDK_SETSOCKET_ERROR = 48;
        public const int NET_SDK_MAX_NUM = 49;
        public const int NET_SDK_USERNOTEXIST = 50;
        public const int NET_SDK_WRITEFLASHERROR = 51;
        public const int NET_SDK_UPGRADEFAIL = 52;
        public const int NET_SDK_CARDHAVEINIT = 53;
        public const int NET_SDK_PLAYERFAILED = 54;
        public const int NET_SDK_MAX_USERNUM = 55;
        public const int NET_SDK_GETLOCALIPANDMACFAIL = 56;
        public const int NET_SDK_NOENCODEING = 57;
        public const int NET_SDK_IPMISMATCH = 58;
        public const int NET_SDK_MACMISMATCH = 59;
        public const int NET_SDK_UPGRADELANGMISMATCH = 60;
        public const int NET_SDK_MAX_PLAYERPORT = 61;
        public const int NET_SDK_NOSPACEBACKUP = 62;
        public const int NET_SDK_NODEVICEBACKUP = 63;
        public const int NET_SDK_PICTURE_BITS_ERROR = 64;
        public const int NET_SDK_PICTURE_DIMENSION_ERROR = 65;
        public const int NET_SDK_PICTURE_SIZ_ERROR = 66;
        public const int NET_SDK_LOADPLAYERSDKFAILED = 67;
        public const int NET_SDK_LOADPLAYERSDKPROC_ERROR = 68;
        public const int NET_SDK_LOADDSSDKFAILED = 69;
        public const int NET_SDK_LOADDSSDKPROC_ERROR = 70;
        public const int NET_SDK_DSSDK_ERROR = 71;
        public const int NET_SDK_VOICEMONOPOLIZE = 72;
        public const int NET_SDK_JOINMULTICASTFAILED = 73;
        public const int NET_SDK_CREATEDIR_ERROR = 74;
        public const int NET_SDK_BINDSOCKET_ERROR = 75;
        public const int NET_SDK_SOCKETCLOSE_ERROR = 76;
        public const int NET_SDK_USERID_ISUSING = 77;
        public const int NET_SDK_PROGRAM_EXCEPTION = 78;
        public const int NET_SDK_WRITEFILE_FAILED = 79;
        public const int NET_SDK_FORMAT_READONLY = 80;
        public const int NET_SDK_WITHSAMEUSERNAME = 81;
        public const int NET_SDK_DEVICETYPE_ERROR = 82;
        public const int NET_SDK_LANGUAGE_ERROR = 83;
        public const int NET_SDK_PARAVERSION_ERROR = 84;
        /// <summary>
        /// Despite its name this is a nonzero code, 85, distinct from NET_SDK_SUCCESS (0), so a
        /// test for "no error" against zero does not count it as success.
        /// </summary>
        public const int NET_SDK_FILE_SUCCESS = 85;
        public const int NET_SDK_FILE_NOFIND = 86;
        public const int NET_SDK_NOMOREFILE = 87;
        public const int NET_SDK_FILE_EXCEPTION = 88;
        public const int NET_SDK_TRY_LATER = 89;
        public const int NET_SDK_DEVICE_OFFLINE = 90;
        public const int NET_SDK_CREATEJPEGSTREAM_FAIL = 91;
        public const int NET_SDK_USER_ERROR_NO_USER = 92;
        public const int NET_SDK_USER_ERROR_USER_OR_PASSWORD_IS_NULL = 93;
        public const int NET_SDK_USER_ERROR_ALREDAY_LOGIN = 94;
        public const int NET_SDK_USER_ERROR_SYSTEM_BUSY = 95;
        public const int NET_SDK_DEVICE_NOT_SUPPROT = 96;
        public const int NET_SDK_USER_ERROR_SYSTEM_NO_READY = 97;
        public const int NET_SDK_CHANNEL_OFFLINE = 98;
        public const int NET_SDK_GETREADYINFO_FAIL = 99;
        public const int NET_SDK_NORESOURCE = 100;
        public const int NET_SDK_DEVICE_QUERYSYSTEMCAPS_FAIL = 101;
        public const int NET_SDK_INBUFFER_TOSMALL = 102;
        /// <summary>
        /// The highest code named here is 103; a value from NET_SDK_GetLastError above it has no
        /// constant in this class and can only be reported as a raw number.
        /// </summary>
        public const int NET_SDK_NO_PASSWORD_STRENGTH = 103;

        /// <summary>
        /// 36 equals the SizeConst on the deviceName, firmwareVersion, hardwareVersion and
        /// MCUVersion strings in NET_SDK_DEVICEINFO; with ByValTStr such a buffer holds at most 35
        /// characters plus the terminator.
        /// </summary>
        public const int MAX_NAMELEN = 36;
        public const int MAX_CONTENTLEN = 512;

        #region 接口函数

        // 初始化与清理
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_Init", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_Init();

        /// <summary>
        /// Counterpart of NET_SDK_Init. The bool return has no MarshalAs, so it is marshalled as a
        /// 4-byte Win32 BOOL and any nonzero native result reads as true.
        /// </summary>
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_Cleanup", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_Cleanup();

        // 登录与注销
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_Login", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int NET_SDK_Login(string sDVRIP, int wDVRPort, string sUserName, string sPassword, ref NET_SDK_DEVICEINFO lpDeviceInfo);

        /// <summary>
        /// Same as NET_SDK_Login plus a connection type and a device serial string. The int result
        /// is the user ID later calls take as lUserID. lpDeviceInfo is passed by ref, so the
        /// marshaller copies the struct to native memory and back, and the fixed-size strings and
        /// arrays in NET_SDK_DEVICEINFO must keep their SizeConst values for that copy to line up.
        /// The enum crosses as its underlying int.
        /// </summary>
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_LoginEx", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int NET_SDK_LoginEx(string sDVRIP, int wDVRPort, string sUserName, string sPassword, ref NET_SDK_DEVICEINFO lpDeviceInfo, NET_SDK_CONNECT_TYPE eConnectType, string sDevSN);

        /// <summary>
        /// Address and port go across as plain values; the string is converted to ANSI, so
        /// characters outside the system code page are not kept.
        /// </summary>
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_SetNat2Addr", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_SetNat2Addr(string sDVRIP, int wDVRPort);

        /// <summary>
        /// Takes the same int user ID returned by NET_SDK_Login or NET_SDK_LoginEx.
        /// </summary>
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_Logout", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_Logout(int lUserID);

        // 设备时间
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_GetDeviceTime", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_GetDeviceTime(int lUserID, ref DD_TIME pTime);

        // 错误码
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_GetLastError", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern uint NET_SDK_GetLastError();

        // 回放控制
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_PlayBackControl", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_PlayBackControl(int lPlayHandle, NET_SDK_PLAYCTRL_TYPE dwControlCode, uint dwInValue, ref uint lpOutValue);

        // 下载
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_StopGetFile", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_StopGetFile(int lFileHandle);

        /// <summary>
        /// Reads progress for the int handle returned by NET_SDK_GetFileByTimeEx, the same handle
        /// NET_SDK_StopGetFile takes; the result is a plain int whose scale this signature does not
        /// fix.
        /// </summary>
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_GetDownloadPos", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int NET_SDK_GetDownloadPos(int lFileHandle);

        // 报警通道
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_SetupAlarmChan", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int NET_SDK_SetupAlarmChan(int lUserID);

        /// <summary>
        /// Closes the int handle returned by NET_SDK_SetupAlarmChan, which is opened per user ID.
        /// </summary>
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_CloseAlarmChan", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_CloseAlarmChan(int lAlarmHandle);

        // 录像文件搜索
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_FindFile", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr NET_SDK_FindFile(int lUserID, int lChannel, ref DD_TIME lpStartTime, ref DD_TIME lpStopTime);

        /// <summary>
        /// Search handles are IntPtr, unlike the int user and download handles: NET_SDK_FindFile
        /// opens one for a channel and time span, each NET_SDK_FindNextFile call copies one
        /// NET_SDK_REC_FILE into lpFindData through the by-ref parameter, and NET_SDK_FindClose
        /// releases the handle. The result comes back as a C# long, which is 64 bits wide.
        /// </summary>
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_FindNextFile", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern long NET_SDK_FindNextFile(IntPtr lFindHandle, ref NET_SDK_REC_FILE lpFindData);

        /// <summary>
        /// Releases the IntPtr search handle opened by NET_SDK_FindFile.
        /// </summary>
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_FindClose", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_FindClose(IntPtr lFindHandle);

        // 实时预览
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_LivePlay", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr NET_SDK_LivePlay(int lUserID, ref NET_SDK_CLIENTINFO lpClientInfo, LIVE_DATA_CALLBACK fLiveDataCallBack, IntPtr pUser);

        /// <summary>
        /// Ends the session opened by NET_SDK_LivePlay. The LIVE_DATA_CALLBACK passed to LivePlay
        /// becomes a native function pointer that stays valid only while the delegate is reachable,
        /// so the caller has to keep a reference to it, for example in a field, at least until this
        /// call; otherwise the garbage collector may reclaim it while native code still calls it.
        /// </summary>
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_StopLivePlay", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_StopLivePlay(IntPtr lLiveHandle);

        /// <summary>
        /// Takes the same kind of IntPtr live handle as NET_SDK_StopLivePlay.
        /// </summary>
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_RefreshPlay", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_RefreshPlay(IntPtr lLiveHandle);

        /// <summary>
        /// Starts writing live data to the named file; the path is converted to ANSI, so characters
        /// outside the system code page may be replaced.
        /// </summary>
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_SaveLiveData", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_SaveLiveData(int lLiveHandle, string sFileName);

        /// <summary>
        /// Counterpart of NET_SDK_SaveLiveData, taking the same int handle.
        /// </summary>
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_StopSaveLiveData", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_StopSaveLiveData(int lLiveHandle);

        // 磁盘信息
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_FindDisk", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr NET_SDK_FindDisk(int lUserID);

        /// <summary>
        /// Disk listing follows the same pattern as the file search: NET_SDK_FindDisk opens an
        /// IntPtr handle for a user ID, each call here copies one NET_SDK_DISK_INFO into pDiskInfo,
        /// and NET_SDK_FindDiskClose releases the handle.
        /// </summary>
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_GetNextDiskInfo", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_GetNextDiskInfo(IntPtr lDiskHandle, ref NET_SDK_DISK_INFO pDiskInfo);

        /// <summary>
        /// Releases the IntPtr handle from NET_SDK_FindDisk.
        /// </summary>
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_FindDiskClose", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_FindDiskClose(IntPtr lDiskHandle);

        // 按时间下载录像
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_GetFileByTimeEx", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int NET_SDK_GetFileByTimeEx(int lUserID, int lChannel, ref DD_TIME lpStartTime, ref DD_TIME lpStopTime, string sSavedFileName, bool bCustomFormat, bool bUseCallBack, BACKUP_DATA_CALLBACK fBackupDataCallBack, IntPtr pUser);

        // 日志
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_SetLogToFile", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_SetLogToFile(bool bLogEnable, string strLogDir, bool bAutoDel, int logLevel);

        // 音频
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_CloseSound", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_CloseSound();

        /// <summary>
        /// Takes a live handle as int and returns a 4-byte BOOL read as bool; NET_SDK_CloseSound
        /// takes no handle at all.
        /// </summary>
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_OpenSound", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_OpenSound(int lLiveHandle);

        /// <summary>
        /// wVolume is an unsigned 16-bit value, so the type alone allows 0 to 65535; the handle is
        /// a plain int.
        /// </summary>
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_SetVoiceComClientVolume", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_SetVoiceComClientVolume(int lVoiceComHandle, ushort wVolume);

        // 抓图
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_CaptureJPEGFile_V2", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_CaptureJPEGFile_V2(int lUserID, int lChannel, string sPicFileName);

        // 云台控制
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_PTZControl", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_PTZControl(IntPtr lLiveHandle, int dwPTZCommand, int dwSpeed);

        /// <summary>
        /// Preset commands on an IntPtr live handle, the same kind NET_SDK_PTZControl takes; both
        /// pass the command and the speed or index as plain ints.
        /// </summary>
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_PTZPreset", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_PTZPreset(IntPtr lLiveHandle, int dwPTZPresetCmd, int dwPresetIndex);

        /// <summary>
        /// Names the camera by user ID and channel instead of a live handle, so it needs a login
        /// but not an open live session.
        /// </summary>
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_PTZPreset_Other", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_PTZPreset_Other(int lUserID, int lChannel, int dwPTZPresetCmd, int dwPresetIndex);

        // 按时间回放
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_PlayBackByTime", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr NET_SDK_PlayBackByTime(int lUserID, int[] pChannels, int channelNum, ref DD_TIME lpStartTime, ref DD_TIME lpStopTime, ref IntPtr hWnd);

        /// <summary>
        /// Stops the session from NET_SDK_PlayBackByTime. That import takes int[] pChannels, which
        /// the marshaller passes as a pointer to the first element, so the count travels separately
        /// in channelNum; hWnd is passed by ref, so native code receives the address of the
        /// caller's IntPtr variable rather than its value.
        /// </summary>
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_StopPlayBack", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_StopPlayBack(IntPtr lLiveHandle);

        // 透传配置
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_TransparentConfig", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_TransparentConfig(int lUserID, string sendXML, string strUrl, IntPtr lpOutBuffer, uint dwOutBufferSize, ref uint lpBytesReturned);

        // 鱼眼校正
        [DllImport(ROUTE_DVR_NET_SDK, EntryPoint = "NET_SDK_SetFishEyeAdjust", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool NET_SDK_SetFishEyeAdjust(IntPtr lPlayHandle, FISHEYE_MODE fishEyeMode);

        #endregion

        #region 回调定义

        /// <summary>
        /// Delegate type taken by NET_SDK_GetFileByTimeEx. pBuffer points at native memory, so the
        /// bytes have to be copied out, e.g. with Marshal.Copy into a byte[] of dataLen, before
        /// managed code keeps them. With no UnmanagedFunctionPointer attribute the delegate uses
        /// the platform default convention, StdCall on Windows, matching the imports.
        /// </summary>
        public delegate void BACKUP_DATA_CALLBACK(IntPtr lFileHandle, uint dataType, IntPtr pBuffer, uint dataLen, IntPtr pUser);

        /// <summary>
        /// Callback type for NET_SDK_LivePlay. frameInfo arrives by value, so the marshaller copies
        /// the whole NET_SDK_FRAME_INFO, 56 bytes under default layout, on every call, and changes
        /// made to it are not seen by native code; the frame bytes themselves stay behind pBuffer.
        /// </summary>
        public delegate void LIVE_DATA_CALLBACK(IntPtr lLiveHandle, NET_SDK_FRAME_INFO frameInfo, IntPtr pBuffer, IntPtr pUser);

        /// <summary>
        /// Same shape as BACKUP_DATA_CALLBACK: it reports a raw data type and length instead of a
        /// NET_SDK_FRAME_INFO, so the receiver has to interpret the buffer itself.
        /// </summary>
        public delegate void LIVE_DATA_CALLBACKEX(IntPtr lLiveHandle, uint dataType, IntPtr pBuffer, uint dataLen, IntPtr pUser);

        /// <summary>
        /// lCommand selects the message and pBuf with dwBufLen carries its payload in native
        /// memory; the user ID is an int like the one the login calls return.
        /// </summary>
        public delegate void NET_MESSAGE_CALLBACK(int lCommand, int lUserID, IntPtr pBuf, uint dwBufLen, IntPtr pUser);

        /// <summary>
        /// Has exactly the same parameters as NET_MESSAGE_CALLBACK, yet C# treats the two as
        /// distinct types, so an instance of one cannot be passed where the other is expected
        /// without creating a new delegate from the same method.
        /// </summary>
        public delegate void NET_MESSAGE_CALLBACK_EX(int lCommand, int lUserID, IntPtr pBuf, uint dwBufLen, IntPtr pUser);

        /// <summary>
        /// Same signature as LIVE_DATA_CALLBACK, declared as its own delegate type; the same rules
        /// on by-value frame info and keeping the delegate referenced apply.
        /// </summary>
        public delegate void PLAY_DATA_CALLBACK(IntPtr lLiveHandle, NET_SDK_FRAME_INFO frameInfo, IntPtr pBuffer, IntPtr pUser);

        #endregion
        
        // 结构体定义区域
        public struct tagRECT
        {
            /// <summary>
            /// Four ints, 16 bytes under sequential layout; width is right - left and height bottom
            /// - top, e.g. left 10 and right 330 give a width of 320.
            /// </summary>
            public int left;
            public int top;
            public int right;
            public int bottom;

            /// <summary>
            /// Sets all four edges to zero. A new struct is already zeroed, so this matters when
            /// reusing one; calling it on a copy, such as a value returned by a property, leaves
            /// the original unchanged.
            /// </summary>
            public void Init()
            {
                left = 0;
                top = 0;
                right = 0;
                bottom = 0;
            }
        }

        /// <summary>
        /// Three 4-byte fields, 12 bytes under sequential layout, so
        /// (uint)Marshal.SizeOf(typeof(DD_ALARM_STATUS_INFO)) gives 12 for iSize; chanl is the only
        /// signed field.
        /// </summary>
        public struct DD_ALARM_STATUS_INFO
        {
            // 结构体大小（由调用方设置）
            public uint iSize;
            // 报警传感器或者视频丢失通道，
            // 如果没有报警传感器或视频丢失
            // 则置为DD_INVALID_PARAM
            public int chanl;
            // 具体的报警类型或者视频时间状态
            // 定义见hik_alarm_type_def
            public uint alarmType;
        };

        // 报警扩展信息
        public struct DD_ALARM_STATUS_INFO_EX
        {
            // 结构体大小（由调用方设置）
            public UInt32 iSize;
            // 报警传感器通道，
            // 如果没有报警传感器
            // 则置为DD_INVALID_PARAM
            public int chanl;
            // 具体的报警类型
            public UInt32 alarmType;
            // 报警发源节点
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] alarmNode;
            // 预留
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] recv;
        };

        /// <summary>
        /// IPC前端配置
        /// DD_CONFIG_ITEM_BASIC_BASIC
        /// </summary>
        public struct DD_BASIC_CONFIG
        {
            // 结构体大小（由调用方设置）
            public uint iSize;
            // 系统使用的视频制式，取值：0-自适应，1-NTSC，2-PAL
            public uint videoFormat;
            // 视频输出接口，取值：0-默认，1-CVBS，2-VGA
            public uint videoOut;
            // 屏幕输出接口的分辨率
            public uint videoOutResolution;
            // 屏幕的刷新率（单位：Hz）
            public uint VGARefresh;
            // 屏幕保护，0：禁用，1：1分钟，2：3分钟，3：5分钟
            public uint screensaver;
            // 设备语言
            public uint deviceLanguage;
            // 使能锁定密码
            public uint passwordCheck;
            // 盘满后回写，目前等同于盘满停录
            public uint RecycleRecord;
            // 制式能力
            public uint videoFormatMask;
            // 视频输出能力
            public uint videoOutMask;
            // 分辨率能力
            public uint videoOutResolutionMask;
            // 设备语言能力
            public uint languageMask;
        };

        /// <summary>
        /// CONFIG_ITEM_CHNN_CONFIG
        /// </summary>
        public struct DD_CHANNEL_CONFIG
        {
            // 结构体大小（由调用方设置）
            public uint iSize;
            // 隐藏，0-显示，1-不显示
            public int hide;

            // 通道名称
            public string name;
        };

        /// <summary>
        /// Channel kinds as ints, numbered 0 to 4 without gaps, with 0 meaning no type.
        /// </summary>
        public enum CHANNEL_TYPE
        {
            E_NULL_CHL_TYPE = 0,
            E_DIGITAL_CHL_TYPE = 1,	//数字通道
            E_ANALOG_CHL_TYPE = 2,	//模拟通道
            E_ALARMOUT_CHL_TYPE = 3,//报警输出通道;For N9000
            E_SENSOR_CHL_TYPE = 4,	//传感器通道;For epp3000
        };

        /******** 网络SDK配置命令 start 只定义9K，10K.3.5K后面的KDVR不定义 ********/
        public enum DD_CONFIG_ITEM
        {
            /// <summary>
            /// Config IDs are grouped by high byte: each group sets a base such as 0x0100 and the
            /// members after it count up by one, so DEVICE_INFO is 0x0101, SYSTEM_BASIC 0x0102,
            /// DATE_TIME 0x0103, DAYLIGHT_INFO 0x0104 and SYSTEM_END 0x0105. Inserting a member
            /// inside a group shifts the value of every later member in that group.
            /// </summary>
            DD_CONFIG_ITEM_SYSTEM_BASE = 0x0100,      // 设备配置基类
            DD_CONFIG_ITEM_DEVICE_INFO,               // 解码器相关参数

            DD_CONFIG_ITEM_SYSTEM_BASIC,              // 显示相关参数
            DD_CONFIG_ITEM_DATE_TIME,                 // 日期时间相关参数
            DD_CONFIG_ITEM_DAYLIGHT_INFO,             // 夏令时相关参数

            /// <summary>
            /// Each END marker is one past the group's last item, so the items of a group are the
            /// values strictly between BASE and END, here 0x0101 to 0x0104.
            /// </summary>
            DD_CONFIG_ITEM_SYSTEM_END,                // 设备配置结束
            /******** 本地配置命令 ********/

            DD_CONFIG_ITEM_LIVE_BASE = 0x0200,        // 本地配置基类
            /// <summary>
            /// Live group items run 0x0201 to 0x0204, with LIVE_END at 0x0205.
            /// </summary>
            DD_CONFIG_ITEM_LIVE_MAIN_CAMERA,          // 主监视器显示属性
            DD_CONFIG_ITEM_LIVE_SPOT_CAMERA,          // 辅口显示属性
            DD_CONFIG_ITEM_LIVE_AUDIO,                // 本地音频配置
            DD_CONFIG_ITEM_LIVE_DISPLAY,              // 本地配置界面显示参数

            DD_CONFIG_ITEM_LIVE_END,                  // 本地配置结束

            /******** 通道参数 ********/
            DD_CONFIG_ITEM_CHNN_BASE = 0x300,         // 通道配置基类

            /// <summary>
            /// The base written as 0x300 is the same value as 0x0300; CHNN_CONFIG is 0x0301,
            /// VIDEO_COLOR 0x0302, VIDEO_OSD 0x0303 and CHNN_END 0x0304.
            /// </summary>
            DD_CONFIG_ITEM_CHNN_CONFIG,               // 通道配置（通道名称，是否隐藏）
            DD_CONFIG_ITEM_VIDEO_COLOR,               // 亮度、色度、对比度、饱和度配置
            DD_CONFIG_ITEM_VIDEO_OSD,                 // OSD叠加配置

            DD_CONFIG_ITEM_CHNN_END,                  // 通道配置结束

            /******** 码流写盘参数 ********/
            DD_CONFIG_ITEM_ENCODE_BASE = 0x0400,      // 编码配置基类

            /// <summary>
            /// Encode items run 0x0401 to 0x0407; the two _EX items sit after the older ones, so
            /// the older members keep their numbers.
            /// </summary>
            DD_CONFIG_ITEM_ENCODE_MASK_MAJOR,         // 主码流编码掩码配置
            DD_CONFIG_ITEM_ENCODE_MASK_MINOR,         // 次码流编码掩码配置
            DD_CONFIG_ITEM_ENCODE_SCHEDULE,           // 编码布放时间表配置
            DD_CONFIG_ITEM_ENCODE_ALARM,              // 编码报警条件配置
            DD_CONFIG_ITEM_ENCODE_NETWORK,            // 网络带宽自适应配置，现已不用，保持兼容保留
            DD_CONFIG_ITEM_ENCODE_SCHEDULE_EX,        // 编码布防时间表配置
            DD_CONFIG_ITEM_ENCODE_NETWORK_EX,         // 网络带宽自适应配置

            DD_CONFIG_ITEM_ENCODE_END,                // 编码配置结束

            /******** 回放参数 ********/
            DD_CONFIG_ITEM_RECORD_BASE = 0x0500,      // 回放配置基类

            /// <summary>
            /// Record items run 0x0501 to 0x0505, with RECORD_END at 0x0506.
            /// </summary>
            DD_CONFIG_ITEM_RECORD_MASK,               // 回放码流掩码配置
            DD_CONFIG_ITEM_RECORD_SETUP,              // 回放码流配置
            DD_CONFIG_ITEM_RECORD_SCHEDULE_SCHEDULE,  // 回放布放时间表配置，摄像头单独录像
            DD_CONFIG_ITEM_RECORD_SCHEDULE_MOTION,    // 回放布放时间表配置，动态录像
            DD_CONFIG_ITEM_RECORD_SCHEDULE_SENSOR,    // 回放布放时间表配置，传感器录像

            DD_CONFIG_ITEM_RECORD_END,                // 回放配置结束

            /******** 网络参数 ********/
            DD_CONFIG_ITEM_NETWORK_BASE = 0x0600,     // 网络配置基类

            /// <summary>
            /// Network items run 0x0601 to 0x0607, with NETWORK_END at 0x0608.
            /// </summary>
            DD_CONFIG_ITEM_NETWORK_IP,                // 本地网络配置
            DD_CONFIG_ITEM_NETWORK_ADVANCE,           // 网络服务地址（NTP、NFS服务器地址、路由器地址等），DLNA服务开关
            DD_CONFIG_ITEM_NETWORK_DDNS,              // (单个地址信息)
            DD_CONFIG_ITEM_DDNS_SERVER_INFO,          // DDNS服务地址信息
            DD_CONFIG_ITEM_NETWORK_SMTP,              // 邮件服务地址参数
            DD_CONFIG_ITEM_AUTO_REPORT,               // 自动上报参数
            DD_CONFIG_ITEM_NETWORK_PLATFORM,          // 网络平台配置

            DD_CONFIG_ITEM_NETWORK_END,               // 网络配置结束

            /******** 用户和用户组参数 ********/
            DD_CONFIG_ITEM_ACCOUNT_BASE = 0x0700,     //用户配置基类

            /// <summary>
            /// The only item in this group is 0x0701, so ACCOUNT_END is 0x0702.
            /// </summary>
            DD_CONFIG_ITEM_ACCOUNT,                   // 本地配置界面权限列表

            DD_CONFIG_ITEM_ACCOUNT_END,               // 用户配置结束

            /******** 传感器参数 ********/
            DD_CONFIG_ITEM_SENSOR_BASE = 0x0800,      // 传感器配置基类

            /// <summary>
            /// Sensor items run 0x0801 to 0x0805, with SENSOR_END at 0x0806.
            /// </summary>
            DD_CONFIG_ITEM_SENSOR_SETUP,              // 通道布撤防配置
            DD_CONFIG_ITEM_SENSOR_SCHEDULE,           // 通道布防时间表配置
            DD_CONFIG_ITEM_SENSOR_ALARM_OUT,          // 通道报警输出配置
            DD_CONFIG_ITEM_SENSOR_TO_RECORD,          // 通道触发录像输出配置
            DD_CONFIG_ITEM_SENSOR_TO_PTZ,             // 通道触发联动配置

            DD_CONFIG_ITEM_SENSOR_END,                // 传感器配置结束

            /******** 动态侦测参数 ********/
            DD_CONFIG_ITEM_MOTION_BASE = 0x900,       // 动态侦测配置基类

            /// <summary>
            /// The base written as 0x900 equals 0x0900; motion items run 0x0901 to 0x0905, with
            /// MOTION_END at 0x0906.
            /// </summary>
            DD_CONFIG_ITEM_MOTION_SETUP,              // 侦测布撤防配置
            DD_CONFIG_ITEM_MOTION_SCHEDULE,           // 侦测布防时间表配置
            DD_CONFIG_ITEM_MOTION_ALARM_OUT,          // 侦测报警输出配置
            DD_CONFIG_ITEM_MOTION_TO_RECORD,          // 侦测触发录像输出配置
            DD_CONFIG_ITEM_MOTION_TO_PTZ,             // 侦测触发联动配置

            DD_CONFIG_ITEM_MOTION_END,                // 动态侦测配置结束

            /******** 视频遮挡参数 ********/
            DD_CONFIG_ITEM_SHELTER_BASE = 0x0A00,     // 视频遮挡配置基类

            /// <summary>
            /// Shelter items run 0x0A01 to 0x0A05, with SHELTER_END at 0x0A06.
            /// </summary>
            DD_CONFIG_ITEM_SHELTER_SETUP,             // 遮挡布撤防配置
            DD_CONFIG_ITEM_SHELTER_SCHEDULE,          // 遮挡布防时间表配置
            DD_CONFIG_ITEM_SHELTER_ALARM_OUT,         // 遮挡报警输出配置
            DD_CONFIG_ITEM_SHELTER_TO_RECORD,         // 遮挡触发录像输出配置
            DD_CONFIG_ITEM_SHELTER_TO_PTZ,            // 遮挡触发联动配置

            DD_CONFIG_ITEM_SHELTER_END,               // 视频遮挡配置结束

            /******** 视频丢失参数 ********/
            DD_CONFIG_ITEM_VLOSS_BASE = 0x0B00,

            /// <summary>
            /// This group has four items, 0x0B01 to 0x0B04, with VLOSS_END at 0x0B05.
            /// </summary>
            DD_CONFIG_ITEM_VLOSS_SCHEDULE,            // 丢失布防时间表
            DD_CONFIG_ITEM_VLOSS_ALARM_OUT,           // 丢失报警输出配置
            DD_CONFIG_ITEM_VLOSS_TO_RECORD,           // 丢失触发录像配置
            DD_CONFIG_ITEM_VLOSS_TO_PTZ,              // 丢失触发联动配置
            DD_CONFIG_ITEM_VLOSS_END,                 // 视频丢失配置结束

            /******** 手动报警参数 ********/
            DD_CONFIG_ITEM_ALARM_OUT_BASE = 0x0C00,

            /// <summary>
            /// Manual alarm items run 0x0C01 to 0x0C04, with ALARM_OUT_END at 0x0C05.
            /// </summary>
            DD_CONFIG_ITEM_RELAY_SETUP,               // 手动报警输出设置配置
            DD_CONFIG_ITEM_RELAY_SCHEDULE,            // 手动报警启动时间表配置
            DD_CONFIG_ITEM_BUZZER_SETUP,              // 手动蜂鸣器输出设置配置
            DD_CONFIG_ITEM_BUZZER_SCHEDULE,           // 手动蜂鸣器工作时间表配置
            DD_CONFIG_ITEM_ALARM_OUT_END,             // 手动报警配置结束

            /******** 云台参数 ********/
            DD_CONFIG_ITEM_PTZ_BASE = 0x0D00,         // 云台参数配置基类

            /// <summary>
            /// PTZ items run 0x0D01 to 0x0D03, with PTZ_END at 0x0D04.
            /// </summary>
            DD_CONFIG_ITEM_PTZ_SETUP,                 // 云台参数设置配置
            DD_CONFIG_ITEM_PTZ_PRESET,                // 预置点列表
            DD_CONFIG_ITEM_PTZ_PROTOCOL_INFO,         // 本通道解码器协议

            DD_CONFIG_ITEM_PTZ_END,                   // 云台参数配置结束

            /********解码器********/
            DD_DECODER_CONFIG_ITEM_BASE = 0x0E00,     // 解码器配置基类
            /// <summary>
            /// Decoder items run 0x0E01 to 0x0E07; this group has no END marker, and the explicit
            /// 0x0F00 that follows restarts the count.
            /// </summary>
            DD_DECODER_CONFIG_DEVICE_INFO,            // 设备信息（设备型号，版本信息等）
            DD_DECODER_CONFIG_NETWORK_INFO,           //DD_CONFIG_ITEM_NETWORK_BASIC DD_CONFIG_ITEM_NETWORK_ADVANCE network info in $CONFIG_FILE
            DD_DECODER_CONFIG_NTP_INFO,               //DD_CONFIG_ITEM_NETWORK_BASIC_EX ip conflict PREFER_DNS ALTER_DNS NTPN_TP_INFO in $CONFIG_FILE
            DD_DECODER_CONFIG_DDNS_INFO,              //DD_CONFIG_ITEM_NETWORK_DDNS P2P ddns info in $CONFIG_FILE
            DD_DECODER_CONFIG_SENSOR_SETUP,           //DD_CONFIG_ITEM_SENSOR_SETUP DD_CONFIG_ITEM_SENSOR_SCHEDULE_ENABLE  relay alarm relay sensor
            DD_DECODER_CONFIG_SENSOR_SCHEDULE,        //DD_CONFIG_ITEM_SENSOR_SCHEDULE_EX   relay info time table
            DD_DECODER_CONFIG_OTHER_ALARMOUT,         //无 other alarm out

            /// <summary>
            /// A single value, 0x0F00, with no items after it before the next explicit base.
            /// </summary>
            DD_ITEM_ALARM_STATUS = 0x0F00,          // 上报的告警状态信息

            DD_CONFIG_ITEM_SMART_BASE = 0x1000,     //  智能配置基类
            /// <summary>
            /// SMART_VFD is 0x1001, the only item in the smart group.
            /// </summary>
            DD_CONFIG_ITEM_SMART_VFD,				//	人脸布控配置

            /// <summary>
            /// Follows SMART_VFD, so it is 0x1002, the largest value in the enum, bounding the
            /// whole range.
            /// </summary>
            DD_CONFIG_ITEM_END,
        };

        /// <summary>
        /// Each string uses ByValTStr with SizeConst 64, and a struct's default CharSet is Ansi, so
        /// each takes 64 bytes inline and holds at most 63 characters plus a terminator. The twelve
        /// byte-sized counts at the end each range from 0 to 255. iSize comes first, so its value
        /// has to match the marshalled size of the whole struct.
        /// </summary>
        public struct DD_DEVICE_INFO
        {
            // 结构体大小（由调用方设置）
            public uint iSize;
            // 设备ID
            public uint deviceID;
            // 设备序列号
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string deviceNo;
            // 设备名称
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string deviceName;
            // 设备固件（软件）版本号
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string firmwareVersion;
            // 镜像文件时间
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string firmwareBuildDate;
            // 硬件版本
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string hardwareVersion;
            // 内核版本
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string kernelVersion;
            // MCU固件版本
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string mcuVersion;
            // 模拟音频输入通道数
            public byte audioNum;
            // 本地模拟视频输入通道数
            public byte localVideoInNum;
            // 网络视频输入通道数
            public byte netVideoInNum;
            // 本地报警输入通道数
            public byte sensorInNum;
            // 报警输出通道数
            public byte relayOutNum;
            // 232口数目
            public byte rs232Num;
            // 485口数目
            public byte rs485Num;
            // 网口数目
            public byte networkPortNum;
            // 磁盘控制器数量
            public byte diskCtrlNum;
            // 硬盘个数
            public byte DiskNum;
            // VGA接口个数
            public byte vgaNum;
            // USB口个数
            public byte usbNum;
        };

        /// <summary>
        /// TIME 结构体，用时间结构体来替换原来的参数，同时目前与DD_TIME_EX结构体兼容
        /// </summary>
        public struct DD_TIME
        {
            //second
            public byte second;
            //minute
            public byte minute;
            //hour
            public byte hour;
            //day of week
            public byte wday;
            //month per day
            public byte mday;
            //month， 即1－JAN， 2－FEB
            public byte month;
            //year, 从0时开始计时，单独写, 为了兼容之前的
            public ushort year;
            //总的秒数
            public int nTotalseconds;
            /// <summary>
            /// Under sequential layout the six byte fields occupy offsets 0 to 5, year sits at 6,
            /// nTotalseconds at 8 and nMicrosecond at 12, for 16 bytes in all; NET_SDK_REC_FILE
            /// embeds two of these, so any change here also moves that struct's layout.
            /// </summary>
            public int nMicrosecond;
        };

        /// <summary>
        /// 支持VGA分辨率宏定义
        /// </summary>
        public enum DD_VGA_RESOLUTION
        {
            /// <summary>
            /// Each resolution is a single bit, so several can be OR-ed into a mask: 640X480 |
            /// 1920X1080 is 0x81, and a mask is tested with (mask &amp;
            /// (uint)DD_VGA_RESOLUTION.DD_VGA_1920X1080) != 0.
            /// </summary>
            DD_VGA_640X480 = 0x00000001,
            DD_VGA_720X480 = 0x00000002,
            DD_VGA_720X576 = 0x00000004,
            DD_VGA_800X600 = 0x00000008,
            DD_VGA_1024X768 = 0x00000010,
            DD_VGA_1280X960 = 0x00000020,
            DD_VGA_1280X1024 = 0x00000040,
            DD_VGA_1920X1080 = 0x00000080,
            DD_VGA_320X240 = 0x00000100,  //DVS解码设备不支持
            DD_VGA_352X240 = 0x00000200,
            DD_VGA_480X240 = 0x00000400,
            DD_VGA_704X480 = 0x00000800,
            DD_VGA_704X576 = 0x00001000,
            DD_VGA_960X480 = 0x00002000,
            DD_VGA_960X576 = 0x00004000,
            DD_VGA_960X1080 = 0x00008000,
            DD_VGA_1280X720 = 0x00010000,
            DD_VGA_1600X1200 = 0x00020000,
            DD_VGA_1920X1536 = 0x00040000,
            DD_VGA_2048X1536 = 0x00080000,
            DD_VGA_2304X1296 = 0x00100000,
            DD_VGA_2560X1440 = 0x00200000,
            DD_VGA_2592X1520 = 0x00400000,
            DD_VGA_2592X1944 = 0x00800000,
            /// <summary>
            /// The highest bit used is 0x01000000, bit 24, so all 25 flags fit in a 32-bit mask.
            /// </summary>
            DD_VGA_3840X2160 = 0x01000000,
        };

        /// <summary>
        /// 鱼眼校正模式
        /// </summary>
        public enum FISHEYE_MODE
        {
            /// <summary>
            /// Mount groups by high byte: ROOF at 0x0100, WALL at 0x0200 and DESKTOP at 0x0300,
            /// each followed by consecutive view modes, e.g. ROOF_360 is 0x0101 and ROOF_FISH_8PTZ
            /// 0x0106. (int)mode &gt;&gt; 8 therefore gives the mount group, 1 to 3, and 0 for
            /// FISHEYE_ORIGNAL. The value goes to NET_SDK_SetFishEyeAdjust as an int.
            /// </summary>
            FISHEYE_ORIGNAL = 0,
            FISHEYE_ROOF = 0x0100,
            FISHEYE_ROOF_360,
            FISHEYE_ROOF_2x180,
            FISHEYE_ROOF_FISH_3PTZ,
            FISHEYE_ROOF_FISH_4PTZ,
            FISHEYE_ROOF_360_6PTZ,
            FISHEYE_ROOF_FISH_8PTZ,
            /// <summary>
            /// WALL has four view modes, 0x0201 to 0x0204.
            /// </summary>
            FISHEYE_WALL = 0x0200,
            FISHEYE_WALL_180,
            FISHEYE_WALL_180_3PTZ,
            FISHEYE_WALL_180_4PTZ,
            FISHEYE_WALL_180_8PTZ,
            /// <summary>
            /// DESKTOP repeats the ROOF list in the same order, 0x0301 to 0x0306.
            /// </summary>
            FISHEYE_DESKTOP = 0x0300,
            FISHEYE_DESKTOP_360,
            FISHEYE_DESKTOP_2x180,
            FISHEYE_DESKTOP_FISH_3PTZ,
            FISHEYE_DESKTOP_FISH_4PTZ,
            FISHEYE_DESKTOP_360_6PTZ,
            FISHEYE_DESKTOP_FISH_8PTZ,
        };

        /// <summary>
        /// 录像类型定义
        /// </summary>
        public enum DD_RECORD_TYPE
        {
            /// <summary>
            /// Record types are single bits from 0x1 to 0x4000, so several types can be combined in
            /// one value with |.
            /// </summary>
            DD_RECORD_TYPE_NONE = 0x00000000,
            DD_RECORD_TYPE_MANUAL = 0x00000001,
            DD_RECORD_TYPE_SCHEDULE = 0x00000002,
            DD_RECORD_TYPE_MOTION = 0x00000004,
            DD_RECORD_TYPE_SENSOR = 0x00000008,
            DD_RECORD_TYPE_BEHAVIOR = 0x00000010,
            DD_RECORD_TYPE_SHELTER = 0x00000020,
            DD_RECORD_TYPE_OVERSPEED = 0x00000040,
            DD_RECORD_TYPE_OVERBOUND = 0x00000080,
            DD_RECORD_TYPE_OSC = 0x00000100,
            DD_RECORD_TYPE_AVD = 0x00000200,
            DD_RECORD_TYPE_TRIPWIRE = 0x00000400,
            DD_RECORD_TYPE_PERIMETER = 0x00000800,
            DD_RECORD_TYPE_VFD = 0x00001000,
            DD_RECORD_TYPE_POS = 0x00002000,
            DD_RECORD_TYPE_PIR = 0x00004000,
            /// <summary>
            /// INTELLIGENT ORs five flags: 0x0100 | 0x0200 | 0x0400 | 0x0800 | 0x1000 = 0x1F00, so
            /// (type &amp; DD_RECORD_TYPE_INTELLIGENT) != 0 is true if any of them is set.
            /// </summary>
            DD_RECORD_TYPE_INTELLIGENT = DD_RECORD_TYPE_OSC | DD_RECORD_TYPE_AVD |
                                         DD_RECORD_TYPE_TRIPWIRE | DD_RECORD_TYPE_PERIMETER |
                                         DD_RECORD_TYPE_VFD,
            /// <summary>
            /// ALL sets the low 28 bits, 0x0FFFFFFF, which covers every flag above and stays
            /// positive as an int.
            /// </summary>
            DD_RECORD_TYPE_ALL = 0x0FFFFFFF,
        };

        /// <summary>
        /// 升级文件类型
        /// </summary>
        public enum UPGRADE_FILE_TYPE
        {
            /// <summary>
            /// Explicit values 0 to 3.
            /// </summary>
            SOFTWARE = 0,
            KERNEL = 1,
            UBOOT = 2,
            AILIB = 3,
        };

        /// <summary>
        /// Implicit values: ONGOING 0 and COMPLETE 1.
        /// </summary>
        public enum USB_BACKUP_STATUS
        {
            ONGOING,
            COMPLETE,
        };

        /// <summary>
        /// Implicit values: AVI 0 and PRIVATE 1.
        /// </summary>
        public enum USB_BACKUP_FORMAT
        {
            AVI,
            PRIVATE,
        };

        /// <summary>
        /// 设备搜索类型
        /// </summary>
        public enum SEARCH_DEVICE_TYPE
        {
            /// <summary>
            /// Search kinds are single bits from 0x0001 to 0x0100, so they combine with |, e.g.
            /// _SEARCH_STANDARD | _SEARCH_ONVIF is 0x0003.
            /// </summary>
            _SEARCH_STANDARD = 0x0001,
            _SEARCH_ONVIF = 0x0002,
            _SEARCH_UPNP = 0x0004,
            _SEARCH_AIPSTAR = 0x0008,
            _SEARCH_DAHUA = 0x0010,
            _SEARCH_HIK = 0x0020,
            _SEARCH_UNIVIEW = 0x0040,
            _SEARCH_YCX = 0x0080,
            _SEARCH_SPECO = 0x0100,
            /// <summary>
            /// _SEARCH_ALL sets all 16 low bits, 0xFFFF, which includes every flag listed here.
            /// </summary>
            _SEARCH_ALL = 0xFFFF,
        };

        /// <summary>
        /// 日志级别
        /// </summary>
        public enum YLOG_LEVEL
        {
            /// <summary>
            /// Levels are numbered by position from FATAL at 0 to BUFF at 5, so they convert to a
            /// plain int level with a cast.
            /// </summary>
            YLOG_FATAL = 0,
            YLOG_ERROR,
            YLOG_WARN,
            YLOG_INFO,
            YLOG_DEBUG,
            YLOG_BUFF,
        };

        /// <summary>
        /// Numbered by position: JPG 0, PNG 1, BMP 2.
        /// </summary>
        public enum IMAGE_MODE
        {
            IMAGE_MODE_JPG,
            IMAGE_MODE_PNG,
            IMAGE_MODE_BMP
        };

        /// <summary>
        /// Numbered by position: ALARM 0, MANUAL 1.
        /// </summary>
        public enum IMAGE_EVENT_TYPE
        {
            IMAGE_TYPE_ALARM,
            IMAGE_TYPE_MANUAL,
        };

        /// <summary>
        /// Numbered by position: ASC 0, DESC 1.
        /// </summary>
        public enum IMAGE_SORT_TYPE
        {
            IMAGE_SORT_ASC,
            IMAGE_SORT_DESC,
        };

        /// <summary>
        /// Explicit values 0 to 13 without gaps; the NET_DVR_ and NET_IPC_ prefixes share one
        /// numbering.
        /// </summary>
        public enum NET_DVR_SMART_TYPE
        {
            NET_DVR_SMART_AVD							= 0,
            NET_DVR_SMART_VFD							= 1,
            NET_DVR_SMART_VFD_MATCH						= 2,
            NET_DVR_SMART_PEA							= 3,
            NET_DVR_SMART_OSC							= 4,
            NET_DVR_SMART_CPC							= 5,
            NET_DVR_SMART_CDD							= 6,
            NET_DVR_SMART_IPD							= 7,
            NET_IPC_SMART_VIHICLE						= 8,
            NET_IPC_SMART_AOIENTRY						= 9,
            NET_IPC_SMART_AOILEAVE						= 10,
            NET_DVR_SMART_VFD_MATCH_FAILED              = 11,
            NET_IPC_SMART_PASSLINE                      = 12,
            NET_IPC_SMART_TRAFFIC                       = 13,
        };

        #region 设备信息

        /// <summary>
        /// 连接方式
        /// </summary>
        public enum NET_SDK_CONNECT_TYPE
        {
            /// <summary>
            /// TCP 0, NAT 1, NAT20 2; NET_SDK_CONNECT_END is 3, one past the last mode, so a valid
            /// mode is below it. NET_SDK_LoginEx takes this enum as an int.
            /// </summary>
            NET_SDK_CONNECT_TCP = 0,
            NET_SDK_CONNECT_NAT = 1,
            NET_SDK_CONNECT_NAT20 = 2,
            NET_SDK_CONNECT_END,
        };

        /// <summary>
        /// 登录返回的设备信息
        /// </summary>
        public struct NET_SDK_DEVICEINFO
        {
            /// <summary>
            /// Passed by ref to NET_SDK_Login and NET_SDK_LoginEx. Under default sequential layout
            /// with Ansi strings it is 424 bytes: four leading bytes, displayResolutionMask at 4,
            /// twenty bytes at 8 to 27, two ushorts at 28 and 30, videoFormat at 32, function at
            /// 36, deviceIP at 68, deviceMAC at 72, devicePort at 78 and the strings from 88.
            /// Reordering or resizing any field moves everything after it.
            /// </summary>
            public byte localVideoInputNum;
            public byte audioInputNum;
            public byte sensorInputNum;
            public byte sensorOutputNum;
            /// <summary>
            /// A 4-byte field after four single bytes, so it lands on offset 4 with no padding.
            /// </summary>
            public uint displayResolutionMask;
            public byte videoOuputNum;
            public byte netVideoOutputNum;
            public byte netVideoInputNum;
            public byte IVSNum;
            public byte presetNumOneCH;
            public byte cruiseNumOneCH;
            public byte presetNumOneCruise;
            public byte trackNumOneCH;
            public byte userNum;
            public byte netClientNum;
            public byte netFirstStreamNum;
            public byte deviceType;
            public byte doblueStream;
            public byte audioStream;
            public byte talkAudio;
            public byte bPasswordCheck;
            public byte defBrightness;
            public byte defContrast;
            public byte defSaturation;
            public byte defHue;
            /// <summary>
            /// These two ushorts allow counts up to 65535, while the byte fields above stop at 255.
            /// </summary>
            public ushort videoInputNum;
            public ushort deviceID;
            public uint videoFormat;
            /// <summary>
            /// function is eight uints, 32 bytes stored inline in the struct rather than as a
            /// pointer.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public uint[] function;
            public uint deviceIP;
            /// <summary>
            /// deviceMAC is six bytes inline at offsets 72 to 77, so devicePort follows at 78 with
            /// no padding.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] deviceMAC;
            public ushort devicePort;
            public uint buildDate;
            public uint buildTime;
            /// <summary>
            /// deviceName starts at offset 88 and is followed by firmwareVersion at 124,
            /// kernelVersion at 160, hardwareVersion at 224, MCUVersion at 260 and
            /// firmwareVersionEx at 296.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)]
            public string deviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)]
            public string firmwareVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string kernelVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)]
            public string hardwareVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)]
            public string MCUVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string firmwareVersionEx;
            /// <summary>
            /// softwareVer follows the 64-byte firmwareVersionEx at offset 360, already a multiple
            /// of four, so no padding is inserted.
            /// </summary>
            public uint softwareVer;
            /// <summary>
            /// szSN takes 32 bytes and deviceProduct 28, ending the struct at byte 424.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szSN;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 28)]
            public string deviceProduct;
        }

        /// <summary>
        /// 设备固件类型
        /// </summary>
        public enum NET_SDK_DEVICE_FIRMWARE_TYPE
        {
            /// <summary>
            /// Numbered by position: V3 0, IPC 1, NVMS_V1 2, OTHER 3.
            /// </summary>
            NET_SDK_DEVICE_FIRMWARE_V3 = 0,
            NET_SDK_DEVICE_FIRMWARE_IPC,
            NET_SDK_DEVICE_FIRMWARE_NVMS_V1,
            NET_SDK_DEVICE_FIRMWARE_OTHER,
        };

        /// <summary>
        /// 设备消息类型
        /// </summary>
        public enum NET_SDK_DEVICE_MSG_TYPE
        {
            /// <summary>
            /// Message kinds numbered 0 to 4 by position.
            /// </summary>
            NET_SDK_ALARM = 0,
            NET_SDK_RECORD,
            NET_SDK_IVM_RULE,
            NET_SDK_TRADEINFO,
            NET_SDK_IPCCFG,
        };

        /// <summary>
        /// 设备类型
        /// </summary>
        public enum NET_SDK_DEVICE_TYPE
        {
            /// <summary>
            /// Device kinds numbered 0 to 6 by position; inserting one in the middle renumbers
            /// every member after it.
            /// </summary>
            NET_SDK_DVR = 0,
            NET_SDK_DVS,
            NET_SDK_IPCAMERA,
            NET_SDK_NVR,
            NET_SDK_SUPERDVR,
            NET_SDK_DECODER,
            NET_SDK_N_DVR,
        };

        #endregion

        #region 智能检索

        /// <summary>
        /// 检索图片事件类型V2(布控黑名单，相当于旧版的DD_FACE_MATCH_ALARM中的黑名单）
        /// </summary>
        public enum NET_SDK_SEARCH_IMAGE_BY_EVENT_TYPE_V2
        {    /// <summary>
             /// 所有事件告警, “黑”&“白”&“陌生”
             /// </summary>
            BY_ALL = 0,
            /// <summary>
            /// 白名单告警 
            /// </summary>
            BY_WHITELIST = 1,
            /// <summary>
            /// 陌生人告警 
            /// </summary>
            BY_STRANGERLIST = 2,
            /// <summary>
            /// 黑名单告警
            /// </summary>
            BY_BLACKLIST = 3,
        };

        /// <summary>
        /// 检索图片来源的分类V2
        /// </summary>
        public enum NET_SDK_SEARCH_IMAGE_SOURCE_V2
        {   /// <summary>
            /// 按照事件来源搜索，布防布控抓拍的图片
            /// </summary>
            FROM_ALBUM = 0,
            /// <summary>
            /// 按照snap_list搜索，人脸抓拍的图片
            /// </summary>
            FROM_SNAP = 1,
            /// <summary>
            /// 从人脸库搜索
            /// </summary>
            FROM_GROUP = 2,
            /// <summary>
            /// 从图片搜索，本次任务可携带图片（仅用于人脸检索图片）
            /// 没有数据库检索，用于查询后直接返回数据
            /// </summary>
            FROM_EXTERNAL = 3,
        };

        /// <summary>
        /// 检索图片方法V2（在Type为FROM_SNAP时生效）
        /// </summary>
        public enum NET_SDK_SEARCH_IMAGE_BY_IMAGE_TYPE_V2
        {
            /// <summary>
            /// 以一张图搜图。
            /// 需介绍法，以送出图片作为样本搜图
            /// </summary>
            SEARCH_IMAGE_BY_IMAGE = 0,
            /// <summary>
            /// 以已有图片搜图。
            /// 倒查法。以一次已有记录的事件，反查所有已保存的图片
            /// 例如：一次A陌生人告警，可以查询该陌生人的所有抓拍图片
            /// </summary>
            SEARCH_IMAGE_BY_EVENT = 1,
        }

        /// <summary>
        /// 智能事件类型
        /// </summary>
        public enum NET_SDK_SMART_EVENT_TYPE
        {
            /// <summary>
            /// Numbers match NET_SDK_N9000_ALARM_TYPE for the shared names, e.g. OSC 5, AVD 6, VFD
            /// 12 and TRAFFIC 24, and this enum adds PEA_TARGET 25 and DOOR_BELL 26 beyond that
            /// range; values 1 to 4 and 7 to 11 have no name here.
            /// </summary>
            NET_SDK_SMART_EVENT_TYPE_RANGE_BEGIN = 0,
            NET_SDK_SMART_EVENT_TYPE_OSC = 5,
            NET_SDK_SMART_EVENT_TYPE_AVD = 6,
            NET_SDK_SMART_EVENT_TYPE_VFD = 12,
            NET_SDK_SMART_EVENT_TYPE_CDD = 13,
            NET_SDK_SMART_EVENT_TYPE_IPD = 14,
            NET_SDK_SMART_EVENT_TYPE_CPC = 15,
            NET_SDK_SMART_EVENT_TYPE_FACE_MATCH = 16,
            NET_SDK_SMART_EVENT_TYPE_FACE_MATCH_FOR_IPC = 17,
            NET_SDK_SMART_EVENT_TYPE_PEA_FOR_IPC = 18,
            NET_SDK_SMART_EVENT_TYPE_TRAJECT = 19,
            NET_SDK_SMART_EVENT_TYPE_VEHICLE = 20,
            NET_SDK_SMART_EVENT_TYPE_AOIENTRY = 21,
            NET_SDK_SMART_EVENT_TYPE_AOILEAVE = 22,
            NET_SDK_SMART_EVENT_TYPE_PASSLINE = 23,
            NET_SDK_SMART_EVENT_TYPE_TRAFFIC = 24,
            NET_SDK_SMART_EVENT_TYPE_PEA_TARGET = 25,
            NET_SDK_SMART_EVENT_TYPE_DOOR_BELL = 26,
        };
        #endregion
        #region 报警定义和结构体

        /// <summary>
        /// NET_DEVICE_STATUS
        /// 设备状态，上线，下线
        /// </summary>
        public enum NET_DEVICE_STATUS
        {
            /// <summary>
            /// CONNECTED is 0 and DISCONNECT 1.
            /// </summary>
            NET_DEVICE_STATUS_CONNECTED = 0,
            NET_DEVICE_STATUS_DISCONNECT,
        };

        /// <summary>
        /// 告警类型包括：探测报警，传感器报警，视频丢失，前端摄像机断线，智能侦测（智能OSC，智能AVD，智能VFD，智能PEA等），
        /// 智能侦测扩展告警（逆行、遗留物、非法占道、徘徊、异常音频、人脸遮挡告警等），异常报警。
        /// 参考NET_SDK_N9000_ALARM_TYPE
        /// </summary>
        public enum NET_SDK_N9000_ALARM_TYPE
        {
            /// <summary>
            /// Values fall in blocks: 1 to 24 for detection and smart events, 33 to 38 for the GPS_
            /// alarms, 65 to 75 for exception alarms and 81 for ALARM_OUT; the gaps between blocks
            /// have no names, and RANGE_END 255 bounds the range.
            /// </summary>
            NET_SDK_N9000_ALARM_TYPE_RANGE_BEGIN = 0,
            NET_SDK_N9000_ALARM_TYPE_MOTION = 1,
            NET_SDK_N9000_ALARM_TYPE_SENSOR = 2,
            NET_SDK_N9000_ALARM_TYPE_VLOSS = 3,
            NET_SDK_N9000_ALARM_TYPE_FRONT_OFFLINE = 4,
            NET_SDK_N9000_ALARM_TYPE_OSC = 5,
            NET_SDK_N9000_ALARM_TYPE_AVD = 6,			/*智能AVD包含人群聚集,滞留，人员突入，徘徊*/
            NET_SDK_N9000_ALARM_TYPE_AVD_SCENE = 7,
            NET_SDK_N9000_ALARM_TYPE_AVD_CLARITY = 8,
            NET_SDK_N9000_ALARM_TYPE_AVD_COLOR = 9,
            NET_SDK_N9000_ALARM_TYPE_PEA_TRIPWIRE = 10,
            NET_SDK_N9000_ALARM_TYPE_PEA_PERIMETER = 11,
            NET_SDK_N9000_ALARM_TYPE_VFD = 12,
            NET_SDK_N9000_ALARM_TYPE_CDD = 13,
            NET_SDK_N9000_ALARM_TYPE_IPD = 14,
            NET_SDK_N9000_ALARM_TYPE_CPC = 15,
            NET_SDK_N9000_ALARM_TYPE_FACE_MATCH = 16,
            NET_SDK_N9000_ALARM_TYPE_FACE_MATCH_FOR_IPC = 17,
            NET_SDK_N9000_ALARM_TYPE_PEA_FOR_IPC = 18,
            NET_SDK_N9000_ALARM_TYPE_TRAJECT = 19,

            /// <summary>
            /// VEHICE is 20, the same number NET_SDK_SMART_EVENT_TYPE gives its VEHICLE member.
            /// </summary>
            NET_SDK_N9000_ALARM_TYPE_VEHICE = 20,
            NET_SDK_N9000_ALARM_TYPE_AOIENTRY = 21,
            NET_SDK_N9000_ALARM_TYPE_AOILEAVE = 22,
            NET_SDK_N9000_ALARM_TYPE_PASSLINE = 23,
            NET_SDK_N9000_ALARM_TYPE_TRAFFIC = 24,

            /// <summary>
            /// The GPS block starts at 33, leaving 25 to 32 unnamed.
            /// </summary>
            NET_SDK_N9000_ALARM_TYPE_GPS_SPEED_OVER = 33,
            NET_SDK_N9000_ALARM_TYPE_GPS_CROSS_BOADER = 34,
            NET_SDK_N9000_ALARM_TYPE_GPS_TEMPERATURE_OVER = 35,
            NET_SDK_N9000_ALARM_TYPE_GPS_GSENSOR_X = 36,
            NET_SDK_N9000_ALARM_TYPE_GPS_GSENSOR_Y = 37,
            NET_SDK_N9000_ALARM_TYPE_GPS_GSENSOR_Z = 38,

            /// <summary>
            /// The exception block starts at 65 and runs to 75 without gaps.
            /// </summary>
            NET_SDK_N9000_ALARM_TYPE_EXCEPTION = 65,
            NET_SDK_N9000_ALARM_TYPE_IP_CONFLICT = 66,
            NET_SDK_N9000_ALARM_TYPE_DISK_IO_ERROR = 67,
            NET_SDK_N9000_ALARM_TYPE_DISK_FULL = 68,
            NET_SDK_N9000_ALARM_TYPE_RAID_SUBHEALTH = 69,
            NET_SDK_N9000_ALARM_TYPE_RAID_UNAVAILABLE = 70,
            NET_SDK_N9000_ALARM_TYPE_ILLEIGAL_ACCESS = 71,
            NET_SDK_N9000_ALARM_TYPE_NET_DISCONNECT = 72,
            NET_SDK_N9000_ALARM_TYPE_NO_DISK = 73,
            NET_SDK_N9000_ALARM_TYPE_SIGNAL_SHELTER = 74,
            NET_SDK_N9000_ALARM_TYPE_HDD_PULL_OUT = 75,
            /// <summary>
            /// ALARM_OUT is 81, leaving 76 to 80 unnamed.
            /// </summary>
            NET_SDK_N9000_ALARM_TYPE_ALARM_OUT = 81,
            /// <summary>
            /// 255 is the largest value a byte can hold, so every value in this enum fits in one
            /// byte.
            /// </summary>
            NET_SDK_N9000_ALARM_TYPE_RANGE_END = 255
        };

        public enum NET_SDK_ALARM_TYPE
        {
            /// <summary>
            /// Implicit numbering from MOTION 0 makes PEA_PERIMETER 14, so the explicit 15 on
            /// FRONT_OFFLINE continues the sequence without a gap. These numbers differ from
            /// NET_SDK_N9000_ALARM_TYPE, where MOTION is 1 and FRONT_OFFLINE 4, so a raw value has
            /// to be read with the enum that matches its source.
            /// </summary>
            NET_SDK_ALARM_TYPE_MOTION = 0,                    // 移动侦测
            NET_SDK_ALARM_TYPE_SENSOR,                        // 传感器报警
            NET_SDK_ALARM_TYPE_VLOSS,                         // 视频信号丢失
            NET_SDK_ALARM_TYPE_SHELTER,                       // 视频遮挡
            NET_SDK_ALARM_TYPE_DISK_FULL,                     // 硬盘满
            NET_SDK_ALARM_TYPE_DISK_UNFORMATTED,             // 硬盘未格式化
            NET_SDK_ALARM_TYPE_DISK_WRITE_FAIL,                    // 硬盘视频写入失败
            NET_SDK_ALARM_TYPE_EXCEPTION,                     // 异常
            NET_SDK_ALARM_TYPE_OSC,                       // OSC遮挡
            NET_SDK_ALARM_TYPE_AVD,                      // avd总开关
            NET_SDK_ALARM_TYPE_AVD_SCENE, 			// 场景变更
            NET_SDK_ALARM_TYPE_AVD_CLARITY,
            NET_SDK_ALARM_TYPE_AVD_COLOR,
            NET_SDK_ALARM_TYPE_PEA_TRIPWIRE,                     // 绊线侦测
            NET_SDK_ALARM_TYPE_PEA_PERIMETER,                    //  周界防范
            NET_SDK_ALARM_TYPE_FRONT_OFFLINE = 15,                  //摄像机断线
        };

        /// <summary>
        /// 智能规则类型
        /// </summary>
        public enum NET_SDK_IVM_RULE_TYPE
        {
            /// <summary>
            /// VFD 0, then AVD_SCENE 1, AVD_CLARITY 2 and AVD_COLOR 3; these differ from the AVD
            /// numbers in NET_SDK_N9000_ALARM_TYPE, which are 7, 8 and 9.
            /// </summary>
            NET_SDK_IVM_RULE_TYPE_VFD = 0,
            NET_SDK_IVM_RULE_TYPE_AVD_SCENE,
            NET_SDK_IVM_RULE_TYPE_AVD_CLARITY,
            NET_SDK_IVM_RULE_TYPE_AVD_COLOR,
        };

        /// <summary>
        /// NET_SDK_CAMERA_TYPE
        /// 摄像机类型
        /// </summary>
        public enum NET_SDK_CAMERA_TYPE
        {
            /// <summary>
            /// Camera kinds 0 to 2; NET_SDK_PTZ_END is 3, one past the last, so a valid value is
            /// below it.
            /// </summary>
            NET_SDK_NOT_SUPPORT_PTZ = 0,
            NET_SDK_DOME_SUPPORT_PTZ,
            NET_SDK_SUPPORT_PTZ,
            NET_SDK_PTZ_END
        };

        /// <summary>
        /// 报警参数
        /// </summary>
        public struct NET_SDK_ALARMINFO
        {
            /// <summary>
            /// Four uints, 16 bytes, with no padding under sequential layout.
            /// </summary>
            public uint dwAlarmType;
            public uint dwSensorIn;
            public uint dwChannel;
            public uint dwDisk;
        }


        /// <summary>
        /// NET_SDK_EXCEPTION_TYPE
        /// 异常告警的枚举定义
        /// </summary>
        public enum NET_SDK_EXCEPTION_TYPE
        {
            /// <summary>
            /// Disconnect and reconnect alternate: the even values 0 and 2 are disconnects and the
            /// odd values 1 and 3 the matching reconnects, first for the network and then for a
            /// front channel.
            /// </summary>
            NETWORK_DISCONNECT = 0,                           // 网络断开
            NETWORK_RECONNECT,                                // 网络恢复连接
            NETWORK_CH_DISCONNECT,                            // 前端通道断开
            NETWORK_CH_RECONNECT,                             // 前端通道恢复连接
        };

        /// <summary>
        /// 人脸图片群属性定义
        /// </summary>
        public enum NET_SDK_FACE_INFO_GROUP_PROPERTY_TYPE
        {
            /// <summary>
            /// Group properties 0, 1 and 2, written in hex.
            /// </summary>
            NET_SDK_FACE_INFO_GROUP_PROPERTY_ALLOW = 0x00,
            NET_SDK_FACE_INFO_GROUP_PROPERTY_REJECT = 0x01,
            NET_SDK_FACE_INFO_GROUP_PROPERTY_LIMITED = 0x02,
        }
        #endregion
        #region 面部识别报警
        /// <summary>
        /// 面部布控操作类型定义
        /// </summary>
        public enum NET_SDK_FACE_MATCH_OPERATE_TYPE
        {
            /// <summary>
            /// Operation codes start at 1, not 0, and run without gaps to 25; 0 has no name in this
            /// enum.
            /// </summary>
            NET_SDK_GET_FACE_MATCH_SUPPORT = 1,
            NET_SDK_GET_FACE_INFO_GROUP_LIST = 2,
            NET_SDK_ADD_FACE_INFO_GROUP = 3,
            NET_SDK_SET_FACE_INFO_GROUP = 4,
            NET_SDK_DEL_FACE_INFO_GROUP = 5,
            NET_SDK_GET_FACE_INFO_LIST = 6,
            NET_SDK_ADD_FACE_INFO = 7,
            NET_SDK_SET_FACE_INFO = 8,
            NET_SDK_DEL_FACE_INFO = 9,
            NET_SDK_GET_FACE_MATCH_ALARM = 10,
            NET_SDK_SET_FACE_MATCH_ALARM = 11,
            NET_SDK_GET_FACE_INFO_IMG = 12,
            NET_SDK_SEARCH_IMAGE_BY_IMG = 13,		//	法定方案用
            NET_SDK_SEARCH_CH_SNAP_FACE_IMG_LIST = 14,   // 通道抓拍图索引
            NET_SDK_SEARCH_CH_SNAP_FACE_IMG = 15,       // 通道抓拍图片
            NET_SDK_ADD_FACE_IPC = 16,					//单个添加IPC
            NET_SDK_DEL_FACE_IPC = 17,					//单个删除IPC
            NET_SDK_EDIT_FACE_IPC = 18,					//单个设置IPC
            NET_SDK_GET_FACE_IPC_LIST = 19,				//获取IPC的过滤策略
            NET_SDK_COPY_FACE_INFO = 20,				//从文件夹复制图片到布控组
            NET_SDK_SEARCH_IMAGE_BY_IMG_V2 = 21,       // 全方案搜索图种方案（相当于老协议的NET_SDK_SEARCH_IMAGE_BY_IMG，可用作回退兼容）
            NET_SDK_SEARCH_SMART_TARGET_LIST = 22,
            NET_SDK_SEARCH_SMART_TARGET_IMG = 23,
            NET_SDK_GET_FACE_IMG_STATISTIC_V2 = 24,//根据布控组统计列表，回退兼容较低版本，如2.4版本
            /// <summary>
            /// GET_FACE_INFO is 25, the highest operation code here.
            /// </summary>
            NET_SDK_GET_FACE_INFO= 25,
        };
        #endregion
        #region 帧率和码流
        /// <summary>
        /// NET_SDK_STREAM_TYPE
        /// </summary>
        public enum NET_SDK_STREAM_TYPE
        {
            /// <summary>
            /// Stream numbers 0 to 3 by position.
            /// </summary>
            NET_SDK_MAIN_STREAM = 0,                          // 主码流
            NET_SDK_SUB_STREAM,                               // 子码流
            NET_SDK_THIRD_STREAM,                             // 第三码流
            NET_SDK_FOURTH_STREAM                            // 第四码流
        }

        /// <summary>
        /// Copied by value into every LIVE_DATA_CALLBACK and PLAY_DATA_CALLBACK call. Ten uints
        /// take offsets 0 to 39, and the two Int64 fields start at 40, already 8-aligned, so the
        /// struct is 56 bytes under sequential layout.
        /// </summary>
        public struct NET_SDK_FRAME_INFO
        {
            public uint deviceID;
            public uint channel;
            public uint frameType;
            public uint length;
            /// <summary>
            /// keyFrame is a uint rather than a bool, so it is tested against 0.
            /// </summary>
            public uint keyFrame;
            public uint width;
            public uint height;
            public uint frameIndex;
            /// <summary>
            /// 帧属性，1：口令用户视频，播放时要提示，其它值保留
            /// </summary>
            public uint frameAttrib;
            /// <summary>
            /// 音视频流编号
            /// </summary>
            public uint streamID;
            // 帧的绝对时间
            public Int64 time;
            // 帧的时间相对于通道启动的时间，以毫秒为单位
            public Int64 relativeTime;	//只在获取本地文件回放数据时有效
        };

        #endregion

        #region 关键帧

        /// <summary>
        /// NET_SDK_CLIENTINFO
        /// </summary>
        public struct NET_SDK_CLIENTINFO
        {
            /// <summary>
            /// Passed by ref to NET_SDK_LivePlay. hPlayWnd is an IntPtr, so the layout follows the
            /// process: in a 32-bit process it is 4 bytes and the struct 16 bytes; in a 64-bit one
            /// it is 8 bytes at offset 8 and padding brings the total to 24.
            /// </summary>
            public int lChannel;
            public int streamType;
            public IntPtr hPlayWnd;
            public int bNoDecode; // 0-网络解码；1-硬件解码
        }

        #endregion

        #region 图片结构体

        /// <summary>
        /// NET_SDK_PLAYCTRL_TYPE
        /// 远程回放控制命令
        /// </summary>
        public enum NET_SDK_PLAYCTRL_TYPE
        {
            /// <summary>
            /// Commands by position, from PAUSE 0 to SETPOS 10, e.g. AUDIOVOLUME is 9. They go to
            /// NET_SDK_PlayBackControl as dwControlCode, with the argument in dwInValue and a value
            /// written back through the ref lpOutValue.
            /// </summary>
            NET_SDK_PLAYCTRL_PAUSE = 0,
            NET_SDK_PLAYCTRL_FF,                              // 快进
            NET_SDK_PLAYCTRL_REW,                             // 后退
            NET_SDK_PLAYCTRL_RESUME,                          // 恢复
            NET_SDK_PLAYCTRL_STOP,                            // 停放
            NET_SDK_PLAYCTRL_FRAME,                           // 单帧
            NET_SDK_PLAYCTRL_NORMAL,                          // 正常速度
            NET_SDK_PLAYCTRL_STARTAUDIO,                          // 开启远程音频
            NET_SDK_PLAYCTRL_STOPAUDIO,                           // 关闭远程音频
            NET_SDK_PLAYCTRL_AUDIOVOLUME,                         // 音量调节,0到10000
            NET_SDK_PLAYCTRL_SETPOS,                              // 时间定位
        }

        #endregion

        #region 搜索搜索文件接口定义

        /// <summary>
        /// NET_SDK_REC_FILE
        /// 录像文件
        /// </summary>
        public struct NET_SDK_REC_FILE
        {
            /// <summary>
            /// Filled one at a time by NET_SDK_FindNextFile. Layout: two uints, then two inline
            /// DD_TIME values of 16 bytes each at offsets 8 and 24, then three uints from 40, for
            /// 52 bytes.
            /// </summary>
            public uint dwChannel;
            public uint bFileLocked;
            public DD_TIME startTime;
            public DD_TIME stopTime;
            public uint dwRecType;
            public uint dwPartition;
            public uint dwFileIndex;
        }
        #endregion
        #region 普通回放、远程回放

        /// <summary>
        /// NET_SDK_RPB_SPEED
        /// 远程回放速度
        /// </summary>
        public enum NET_SDK_RPB_SPEED
        {
            /// <summary>
            /// Speeds start at 1, not 0: 1_32X is 1, 1X is 6 and 32X is 11, so each step doubles
            /// the speed and 1X sits in the middle of the eleven values.
            /// </summary>
            NET_SDK_RPB_SPEED_1_32X = 1,
            NET_SDK_RPB_SPEED_1_16X,
            NET_SDK_RPB_SPEED_1_8X,
            NET_SDK_RPB_SPEED_1_4X,
            NET_SDK_RPB_SPEED_1_2X,
            NET_SDK_RPB_SPEED_1X,
            NET_SDK_RPB_SPEED_2X,
            NET_SDK_RPB_SPEED_4X,
            NET_SDK_RPB_SPEED_8X,
            NET_SDK_RPB_SPEED_16X,
            NET_SDK_RPB_SPEED_32X,
        };

        /// <summary>
        /// NET_DVR_BACKUP_STATUS
        /// 备份状态
        /// </summary>
        public enum NET_DVR_BACKUP_STATUS
        {
            /// <summary>
            /// STOP is 0 and END 1.
            /// </summary>
            NET_DVR_BACKUP_STOP = 0,
            NET_DVR_BACKUP_END,
        };

        #endregion
        #region 磁盘信息获取

        /// <summary>
        /// NET_SDK_DISK_STATUS
        /// 磁盘状态
        /// </summary>
        public enum NET_SDK_DISK_STATUS
        {
            /// <summary>
            /// Status codes 0 to 3; diskStatus in NET_SDK_DISK_INFO is declared short while this
            /// enum is int-based, so comparing the two needs a cast.
            /// </summary>
            NET_SDK_DISK_NORMAL = 0,
            NET_SDK_DISK_NO_FORMAT,
            NET_SDK_DISK_FORMATTING,
            NET_SDK_DISK_EXCEPTION,
        };
        /// <summary>
        ///NET_SDK_DISK_PROPERTY
        ///磁盘属性 
        /// </summary>
        public enum NET_SDK_DISK_PROPERTY
        {
            /// <summary>
            /// Explicit values 0 to 2; diskProperty in NET_SDK_DISK_INFO is also a short, so it
            /// needs the same cast as diskStatus.
            /// </summary>
            NET_SDK_DISK_READ_WRITE = 0,
            NET_SDK_DISK_ONLY_READ = 1,
            NET_SDK_DISK_REDUNDANCY = 2,
        };


        /// <summary>
        /// NET_SDK_DISK_INFO
        /// 磁盘信息
        /// </summary>
        public struct NET_SDK_DISK_INFO
        {
            /// <summary>
            /// Sixteen bytes: an int at 0, two shorts at 4 and 6, two uints at 8 and 12. The space
            /// fields are unsigned 32-bit, so they top out at 4294967295 in whatever unit the
            /// device reports.
            /// </summary>
            public int diskIndex;
            public short diskStatus;
            public short diskProperty;
            public UInt32 diskTotalSpace;
            public UInt32 diskFreeSpace;

        }
        #endregion
        #region 录像清单
        /// <summary>
        /// Eight bytes of counters followed by three inline ANSI strings of 16, 32 and 32 bytes, 88
        /// bytes in all.
        /// </summary>
        public struct NET_SDK_NVR_DISKREC_DATE_ITEM
        {
            /// <summary>
            /// diskCount and diskIndex have no access modifier, so they are private: the marshaller
            /// still fills them, but code outside the struct cannot read them.
            /// </summary>
            uint diskCount;     // 磁盘的数量
            uint diskIndex;         //磁盘的序号
            /// <summary>
            /// 磁盘总容量用GB显示
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string szDiskSizeGB;
            /// <summary>
            /// 录像文件最早录像时间
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szStartDate;
            /// <summary>
            /// 录像文件最近录像时间
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szEndDate;
        }
        #endregion
    }

}
