using System;
using System.Runtime.InteropServices;

namespace HKNetSDKCS
{
    /// <summary>
    /// Every method here is a P/Invoke into the native library at ROUTE_ONS, a path relative to the
    /// process's DLL search location. No CallingConvention is set, so the default Winapi (stdcall
    /// on x86) applies; if the native exports use cdecl, calls will unbalance the stack on 32-bit
    /// builds.
    /// </summary>
    public class HKNetSDKCS
    {
        // 带路径的DLL
        private const string ROUTE_ONS = "ezviz\\OpenNetStream.dll";

        /// <summary>
        /// 设置消息回调(报警消息)
        /// </summary>
        /// <param name="CallBack"></param>
        /// <param name="pUser"></param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_Push_SetAlarmCallBack(OpenSDK_Push_MessageHandler CallBack, IntPtr pUser);

        /// <summary>
        /// 设置消息回调(系统消息)
        /// </summary>
        /// <param name="CallBack"></param>
        /// <param name="pUser"></param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_Push_SetDeviceStatusCallBack(OpenSDK_Push_MessageHandler CallBack, IntPtr pUser);

        /// <summary>
        /// 设置消息回调(print透传)
        /// </summary>
        /// <param name="CallBack"></param>
        /// <param name="pUser"></param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_Push_SetTransparentChannelCallBack(OpenSDK_Push_MessageHandler CallBack, IntPtr pUser);

        /// <summary>
        /// 开启消息推送通道
        /// </summary>
        /// <param name="szPushSecret"></param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_Push_StartRecvEx(string szPushSecret);

        /// <summary>
        /// 关闭消息推送通道
        /// </summary>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_Push_StopRecv();

        /// <summary>
        /// sdk初始化
        /// </summary>
        /// <param name="AuthAddr">授权获取token的地址</param>
        /// <param name="Platform">AS:海外云，IE:国内云</param>
        /// <param name="AppId">appid授权码</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_InitLib(string AuthAddr, string Platform, string AppId);

        /// <summary>
        /// sdk反初始化
        /// </summary>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_FiniLib();

        /// <summary>
        /// net 登陆下获取token
        /// </summary>
        /// <param name="pToken">返回token 数据</param>
        /// <param name="TokenLth">返回token长度</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_Mid_Login(ref IntPtr pToken, ref int TokenLth);

        /// <summary>
        /// 登出
        /// </summary>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_Logout();

        /// <summary>
        /// 发送Http报文阻塞等待
        /// </summary>
        /// <param name="szUri">请求地址</param>
        /// <param name="szHeaderParam">请求报文头部参数</param>
        /// <param name="szBody">请求报文体</param>
        /// <param name="iMessage">返回报文数据</param>
        /// <param name="iLength">返回报文长度</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_HttpSendWithWait(string szUri, string szHeaderParam, string szBody, ref IntPtr iMessage, ref int iLength);

        /// <summary>
        /// 取流
        /// </summary>
        /// <param name="CallBack">消息回调</param>
        /// <param name="UserID">用户ID</param>
        /// <param name="pSID">sid数据</param>
        /// <param name="SIDLth">sid数据长度</param>
        /// <param name="bSync">是否同步</param>
        /// <param name="timeout">超时时间</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_AllocSession(OpenSDK_MessageHandler CallBack, IntPtr UserID, ref IntPtr pSID, ref int SIDLth, bool bSync, uint timeout);

        /// <summary>
        /// 取流/// </summary>
        /// <param name="pHandle">数据回调函数指针</param>
        /// <param name="pUser">用户ID</param>
        /// <param name="pSession">session数据指针</param>
        /// <param name="iSessionLen">session数据长度</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_AllocSessionEx(OpenSDK_MessageHandler pHandle, IntPtr pUser, out IntPtr pSession, out int iSessionLen);

        /// <summary>
        /// 释放sid的值
        /// </summary>
        /// <param name="SID"></param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_FreeSession(string SID);

        /// <summary>
        /// 设置AccessToken
        /// </summary>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_SetAccessToken(string accessToken);

        /// <summary>
        /// 客户端平台版开始直播
        /// </summary>
        /// <param name="SID">取流返回的SID</param>
        /// <param name="PlayWnd">窗口HWnd</param>
        /// <param name="CameraId">摄像头Id</param>
        /// <param name="Token">token数据,旧的鉴权方式，目前不建议使用此方式，建议使用OpenSDK_StartPlayEx</param>
        /// <param name="VideoLevel">视频质量</param>
        /// <param name="SafeKey">安全码，旧的鉴权方式，目前不建议使用此方式，建议使用OpenSDK_StartPlayEx</param>
        /// <param name="AppKey">消息key</param>
        /// <param name="pNSCBMsg">回调消息编号</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_StartRealPlay(string SID, IntPtr PlayWnd, string CameraId, string Token, VideoLevel VideoLevel, string SafeKey, string AppKey, uint pNSCBMsg);

        /// <summary>
        /// 开始直播
        /// </summary>
        /// <param name="SID">取流返回的SID</param>
        /// <param name="PlayWnd">播放HWND</param>
        /// <param name="szDevSerial">设备序列号</param>
        /// <param name="iChannelNo">通道</param>
        /// <param name="szSafeKey">安全校验码,旧的鉴权方式，目前推荐使用此方式，传入为设备校验码</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_StartRealPlayEx(string SID, IntPtr PlayWnd, string szDevSerial, int iChannelNo, string szSafeKey);
        /// <summary>
        /// 开始直播(设置码流类型)
        /// </summary>
        /// <param name="SID">取流返回的SID</param>
        /// <param name="hPlayWnd">播放句柄</param>
        /// <param name="szDevSerial">设备序列号</param>
        /// <param name="iChannelNo">通道号</param>
        /// <param name="szSafeKey">安全码</param>
        /// <param name="iStreamType">cs流类型：1-标准流 2-自适应流；as流类型： 3-主码流，4-子码流，5-三码流</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_StartPlayWithStreamType(string SID, IntPtr hPlayWnd, string szDevSerial, int iChannelNo, string szSafeKey, int iStreamType);

        /// <summary>
        /// 清晰度，SD/BD/HD
        /// </summary>
        public enum VideoLevel
        {
            /// <summary>
            /// Passed to OpenSDK_StartRealPlay as an int-sized value, so only 0, 1 and 2 are
            /// defined for the native side.
            /// </summary>
            VideoSmooth = 0,
            VideoBalanced = 1,
            VideoClear = 2,
        }

        /// <summary>
        /// 停止直播
        /// </summary>
        /// <param name="SID">取流返回的SID</param>
        /// <param name="pNSCBMsg">回调消息编号</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_StopRealPlay(string SID, uint pNSCBMsg);

        /// <summary>
        /// The enCommand and enAction values cross the boundary as plain integers, so the numbers
        /// in PTZCommand and PTZAction, not their names, must match what the native library
        /// expects. A PTZ move started with PTZAction.START keeps running until a matching STOP
        /// call is sent for the same command.
        /// </summary>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_PTZCtrl(string SID, string accessToken, string CameraId, PTZCommand enCommand, PTZAction enAction, int iSpeed, uint pNSCBMsg);

        /// <summary>
        /// 云台方向
        /// </summary>
        public enum PTZCommand
        {
            /// <summary>
            /// The numbers 0 to 16 are sent to the native side unchanged, so do not renumber or
            /// insert members.
            /// </summary>
            UP = 0,       //上
            DOWN = 1,     //下
            LEFT = 2,     //左
            RIGHT = 3,    //右
            UPLEFT = 4,   //左上
            DOWNLEFT = 5, //左下
            UPRIGHT = 6,  //右上
            DOWNRIGHT = 7,//右下
            /// <summary>
            /// ZOOMIN and ZOOMOUT share the same START and STOP action pattern as the direction
            /// commands.
            /// </summary>
            ZOOMIN = 8,   //焦距变大(倍率变大)
            ZOOMOUT = 9,  //焦距变小(倍率变小)
            FOCUSNEAR = 10, //焦点前移(focus decrease)
            FOCUSFAR = 11,  //焦点后移(focus increase)
            IRISSTARTUP = 12,//光圈扩大
            IRISSTOPDOWN = 13, //光圈缩小
            /// <summary>
            /// LIGHT and WIPER toggle a device feature instead of moving the head, yet they still
            /// go through the same PTZAction parameter.
            /// </summary>
            LIGHT = 14,       //开/关灯光照明
            WIPER = 15,       //开/关雨刷
            AUTO = 16,        //自动光圈
        }

        /// <summary>
        /// 云台控制动作
        /// </summary>
        public enum PTZAction
        {
            /// <summary>
            /// A STOP must follow every START, otherwise the camera keeps moving.
            /// </summary>
            START = 0, //开始操作
            STOP = 1   //停止操作
        }


        /// <summary>
        /// 开启声音
        /// </summary> 
        /// <param name="SID">取流返回的SID</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_OpenSound(string SID);

        /// <summary>
        /// 关闭声音
        /// </summary>
        /// <param name="SID">取流返回的SID</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_CloseSound(string SID);


        /// <summary>
        /// 设置SID的参数,调节音量
        /// </summary>
        /// <param name="SID">取流返回的SID</param>
        /// <param name="uVolume">音量</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_SetVolume(string SID, Int16 uVolume);

        /// <summary>
        /// GetSession参数,获取音量
        /// </summary>
        /// <param name="SID">取流返回的SID</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_GetVolume(string SID);


        /// <summary>
        /// 本地对讲的开始
        /// </summary>
        /// <param name="SID">取流返回的SID</param>
        /// <param name="accessToken">json参数</param>
        /// <param name="CameraId">摄像头ID</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_StartVoiceTalk(string SID, string accessToken, string CameraId);

        /// <summary>
        /// 本地对讲的结束
        /// </summary>
        /// <param name="SID">取流返回的SID</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_StopVoiceTalk(string SID);


        /// <summary>
        /// pTime is filled by value into _STREAM_TIME, so that struct's field order and sizes must
        /// match the native layout exactly.
        /// </summary>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_GetOSDTime(string SID, out _STREAM_TIME pTime);

        /// <summary>
        /// szFileName is marshalled as an ANSI string by default, so characters outside the system
        /// code page can be lost before the native side sees the path.
        /// </summary>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_CapturePicture(string SID, string szFileName);

        /// <summary>
        /// 设置数据回调
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="pDataCallBack"></param>
        /// <param name="pUser"></param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_SetDataCallBack(IntPtr sessionId, OpenSDK_DataCallBack pDataCallBack,
            string pUser);


        /// <summary>
        /// 通过传入accesstoken获取获取普通设备列表
        /// </summary>
        /// <param name="accessToken">转换后的accesstoken</param>
        /// <param name="iPageStart">偏移位置</param>
        /// <param name="iPageSize">偏移大小</param>
        /// <param name="iMessage">返回报文</param>
        /// <param name="iLength">返回报文体的长度</param>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_Data_GetDevList([MarshalAs(UnmanagedType.LPStr)]string accessToken
            , int iPageStart, int iPageSize, out IntPtr iMessage, out int iLength);

        /// <summary>
        /// 通过传入accesstoken获取共享设备列表
        /// </summary>
        /// <param name="iPageStart">偏移量</param>
        /// <param name="iPageSize">偏移尺寸</param>
        /// <param name="pBuf">设备列表</param>
        /// <param name="iLength">列表长度</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_Data_GetSharedDevList(int iPageStart, int iPageSize, out IntPtr pBuf, out int iLength);

        /// <summary>
        /// 通过传入accesstoken获取获取家庭设备列表(带通道列表)
        /// </summary>
        /// <param name="iPageStart">偏移量</param>
        /// <param name="iPageSize">偏移尺寸</param>
        /// <param name="pBuf">设备列表</param>
        /// <param name="iLength">列表长度</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_Data_GetDevListEx(int iPageStart, int iPageSize, out IntPtr pBuf, out int iLength);

        /// <summary>
        /// 回放的启动
        /// </summary>
        /// <param name="SID">取流返回的SID</param>
        /// <param name="PlayWnd">播放段的Handle</param>
        /// <param name="CameraId">摄像头ID</param>
        /// <param name="Token">token数据，旧的鉴权方式，目前不推荐使用</param>
        /// <param name="SafeKey">安全校验码，旧的鉴权方式，目前不推荐使用</param>
        /// <param name="startTime">开始时间 yyyy-MM-dd HH:MM:SS</param>
        /// <param name="stopTime">结束时间 yyyy-MM-dd HH:MM:SS</param>
        /// <param name="AppKey">消息回调KEY</param>
        /// <param name="pNSCBMsg">消息编码</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_StartPlayBack(string SID, IntPtr PlayWnd, string CameraId, string Token, string SafeKey, string startTime, string stopTime,string AppKey, uint pNSCBMsg);

        /// <summary>
        /// 回放的关闭
        /// </summary>
        /// <param name="SID">取流返回的SID</param>
        /// <param name="pNSCBMsg">消息编码</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_StopPlayBack(string SID, uint pNSCBMsg);

        /// <summary>
        /// 录像回放继续播放
        /// </summary>
        /// <param name="SID">取流返回的SID</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_PlayBackResume(string SID);

        /// <summary>
        /// 录像回放暂停
        /// </summary>
        /// <param name="SID">取流返回的SID</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_PlayBackPause(string SID);

        /// <summary>
        /// 删除设备
        /// </summary>
        /// <param name="pToken">获取的Token(必填)</param>
        /// <param name="szDeviceSerial">代修改的设备序列号</param>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_Data_DeleteDevice(string pToken, string szDeviceSerial);

        /// <summary>
        /// 获取错误码
        /// </summary>
        /// <returns></returns>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_GetLastErrorCode();

        /// <summary>
        /// 获取错误描述信息
        /// </summary>
        /// <returns>The SDK's own text, read with Marshal.PtrToStringAnsi and not freed by the caller.</returns>
        [DllImport(ROUTE_ONS)]
        public static extern IntPtr OpenSDK_GetLastErrorDesc();

        /// <summary>
        /// This call takes only a token string and returns an int status code, like the other
        /// imports; the result can be checked with OpenSDK_GetLastErrorCode.
        /// </summary>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_Mid_Device_Add(string pToken);

        /// <summary>
        /// Results arrive through the message callback registered on the session, as
        /// INS_RECORD_FILE entries followed by INS_RECORD_SEARCH_END or INS_RECORD_SEARCH_FAILED,
        /// all keyed by pNSCBMsg.
        /// </summary>
        [DllImport(ROUTE_ONS)]
        public static extern int OpenSDK_StartSearch(string accessToken, string CameraId, string SID, string startTime, string stopTime, uint pNSCBMsg);

        /// <summary>
        /// 消息回调函数指针
        /// </summary>
        /// <param name="SID"></param>
        /// <param name="MsgType"></param>
        /// <param name="Error"></param>
        /// <param name="Info"></param>
        /// <param name="pUser"></param>
        public delegate void OpenSDK_MessageHandler(IntPtr SID, UInt32 MsgType, UInt32 Error, string Info, IntPtr pUser);

        /// <summary>
        /// 推送消息回调函数指针
        /// </summary>
        /// <param name="szDesc"></param>
        /// <param name="szContent"></param>
        /// <param name="szDetail"></param>
        public delegate void OpenSDK_Push_MessageHandler(string szDesc, string szContent, string szDetail, IntPtr pUser);

        /// <summary>
        /// 数据回调
        /// </summary>
        public enum CallBackDateType
        {
            /// <summary>
            /// These values are compared against the integer the native data callback passes as
            /// dateType, so they must stay 0, 1 and 2.
            /// </summary>
            NET_DVR_SYSHEAD = 0,
            NET_DVR_STREAMDATA = 1,
            NET_DVR_RECV_END = 2
        }

        /// <summary>
        /// The native side keeps only a function pointer, so the delegate instance passed to
        /// OpenSDK_SetDataCallBack must stay referenced in managed code until the session is freed.
        /// If the garbage collector reclaims it, the next callback jumps into freed memory.
        /// </summary>
        public delegate void OpenSDK_DataCallBack(CallBackDateType dateType, IntPtr dateContent, int dataLen, string pUser);

        /// <summary>
        /// 消息类型
        /// </summary>
        public enum MessageType
        {
            /// <summary>
            /// The MsgType argument of OpenSDK_MessageHandler arrives as a UInt32 and has to be
            /// cast to this enum. The numbering has gaps (6 to 15, 25 to 27, 29 to 45), so a raw
            /// value may match no named member; handlers should treat unknown values as a normal
            /// case.
            /// </summary>
            INS_PLAY_EXCEPTION = 0,				//到直播/录像结束，播放出错
            INS_PLAY_RECONNECT = 1,                 //自动重连
            INS_PLAY_RECONNECT_EXCEPTION = 2,		//恢复超时
            INS_PLAY_START = 3,					//开始直播/回放
            INS_PLAY_STOP = 4,                      //结束直播/回放
            INS_PLAY_ARCHIVE_END = 5,               //录像回放结束
            INS_VOICETALK_START = 16,				//开始语音对讲
            INS_VOICETALK_STOP = 17,				//结束语音对讲
            INS_VOICETALK_EXCEPTION = 18,			//语音对讲出错
            INS_PTZ_EXCEPTION = 19,				//云台操作出错
            INS_RECORD_FILE = 20,                   //录像检索
            INS_RECORD_SEARCH_END = 21,             //录像检索结束
            /// <summary>
            /// After this message the session has to be released and allocated again before another
            /// search is tried.
            /// </summary>
            INS_RECORD_SEARCH_FAILED = 22,          //检索录像失败，需要关闭该session，重新尝试
            INS_DEFENSE_SUCCESS = 23,               //设置布防成功
            INS_DEFENSE_FAILED = 24 ,               //设置布防失败
            INS_PLAY_ARCHIVE_EXCEPTION = 28,        //回放过程中遇到异常
            INS_PTZCTRL_SUCCESS = 46,               //云台控制成功
            /// <summary>
            /// This is the failure counterpart of INS_PTZCTRL_SUCCESS and is reported through the
            /// same message callback.
            /// </summary>
            INS_PTZCTRL_FAILED = 47
        }

        /// <summary>
        /// OSD时间
        /// </summary>
        public struct _STREAM_TIME
        {
            /// <summary>
            /// Sequential layout with six 32-bit unsigned fields gives 24 bytes. Reordering the
            /// fields or changing their types would make OpenSDK_GetOSDTime write the wrong values.
            /// </summary>
            public UInt32 iYear;
            public UInt32 iMonth;
            public UInt32 iDay;
            public UInt32 iHour;
            public UInt32 iMinute;
            public UInt32 iSecond;
        }
    }
}
