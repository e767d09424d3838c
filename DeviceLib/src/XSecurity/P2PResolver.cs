/*
 * Opens a local port that tunnels to a remote device through a native proxy client library, with
 * the device named by an id. Each resolver creates one proxy client handle on construction and
 * releases it in its finalizer. createChannel first asks a web service for the device's port over
 * SOAP, then checks the device is online through the proxy, maps a local port and waits for the
 * channel to turn active. The last device id and mapped port are kept in fields, so IsDeviceOnline
 * acts on the channel made by the most recent createChannel call.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Xml;

namespace DeviceLib.XSecurity
{
    class P2PResolver
    {
        /// <summary>
        /// Native entry points; with no CharSet given, string arguments are marshaled as ANSI, and
        /// the callers below treat a 0 return as success.
        /// </summary>
        private class DahuaP2PProxyClient
        {
            [DllImport("TouProxy.dll", EntryPoint = "DHProxyClientInit", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr Init(String svrip, Int32 svrport, String passwd);

            [DllImport("TouProxy.dll", EntryPoint = "DHProxyClientRelease", CallingConvention = CallingConvention.Cdecl)]
            public static extern void Release(IntPtr handler);

            [DllImport("TouProxy.dll", EntryPoint = "DHProxyClientAddPort", CallingConvention = CallingConvention.Cdecl)]
            public static extern Int32 AddPort(IntPtr handler, String deviceId, Int32 targetPort, ref Int32 localPort);

            [DllImport("TouProxy.dll", EntryPoint = "DHProxyClientDelPort", CallingConvention = CallingConvention.Cdecl)]
            public static extern Int32 DelPort(IntPtr handler, Int32 port);

            [DllImport("TouProxy.dll", EntryPoint = "DHProxyClientQueryRate", CallingConvention = CallingConvention.Cdecl)]
            public static extern Int32 QueryRate(IntPtr handler, Int32 port, ref MappedPortRate rate);

            [DllImport("TouProxy.dll", EntryPoint = "DHProxyClientChannelstate", CallingConvention = CallingConvention.Cdecl)]
            public static extern Int32 GetChannelState(IntPtr handler, Int32 port, ref ChannelState state);

            [DllImport("TouProxy.dll", EntryPoint = "DHProxyClientState", CallingConvention = CallingConvention.Cdecl)]
            public static extern Int32 GetLocalProxyState(IntPtr handler, ref ProxyState state);

            [DllImport("TouProxy.dll", EntryPoint = "DHProxyClientServerState", CallingConvention = CallingConvention.Cdecl)]
            public static extern Int32 GetRemoteProxyState(IntPtr handler, String deviceId, ref ProxyState state);

            [DllImport("TouProxy.dll", EntryPoint = "DHProxyClientQueryRemoetInfo", CallingConvention = CallingConvention.Cdecl)]
            public static extern Int32 QueryRemoteInfo(IntPtr handler, Int32 port, ref RemotePortInfo info);

            public enum ChannelState
            {
                Initializing = 0,
                Active = 1,
                NonExistent = 2
            }

            /// <summary>
            /// Filled by the native library through a ref argument, so field order must match the
            /// native layout; C# structs get sequential layout by default. Its fields are private
            /// and never read here.
            /// </summary>
            public struct MappedPortRate
            {
                Int64 recvBytes;
                Int64 sendBytes;
                double curRecvRate;
                double curSendRate;
                double lostRate;
                double liveTime;
            }

            public enum ProxyState
            {
                Unauthorized        = 0,
                Forbidden           = 1,
                Offline             = 2,
                Online              = 3                
            }

            public struct RemotePortInfo
            {
                String remoteID;
                String remoteIP;
                Int32 remotePort;
            }
        }

        /// <summary>
        /// Connection settings for the proxy client and the device-info web service; the SOAP
        /// prefix and suffix wrap the escaped device id to form the request body.
        /// </summary>
        private static readonly String P2P_SERVER_ADDRESS = "www.easy4ipcloud.com";
        private static readonly Int32 P2P_SERVER_PORT = 8800;
        private static readonly String P2P_SERVER_SECRET = "<P2P_SERVER_SECRET>";
        private static readonly String INFO_SERVER_ADDR = "http://www.easy4ip.com";
        private static readonly Int32 INFO_SERVER_PORT = 80;
        private static readonly String INFO_SERVER_URL = "/webservice/GetDeviceInterface";
        private static readonly String INFO_REQUEST_PREFIX = "<v:Envelope xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:d=\"http://www.w3.org/2001/XMLSchema\" xmlns:c=\"http://schemas.xmlsoap.org/soap/encoding/\" xmlns:v=\"http://schemas.xmlsoap.org/soap/envelope/\"><v:Header /><v:Body><n0:getDeviceByDevSequence id=\"o0\" c:root=\"1\" xmlns:n0=\"http://webservice.ddns.dahua.com/\"><devSequence i:type=\"d:string\">";
        private static readonly String INFO_REQUEST_SUFFIX = "</devSequence><userName i:null=\"true\" /></n0:getDeviceByDevSequence></v:Body></v:Envelope>";
        /// <summary>
        /// The reply carries the port inside entity-escaped text, so the search marker uses
        /// &amp;quot; entities instead of plain quotes.
        /// </summary>
        private static readonly String JSON_PORT_PROPERTY_STRING = "&quot;port&quot;:";
        /// <summary>
        /// Together with the 2000 ms sleep in createChannel this bounds the wait for an active
        /// channel to about 20 seconds.
        /// </summary>
        private static readonly Int32 MAX_CHANNEL_CHECK_RETRIES = 10;

        /// <summary>
        /// Native handle from Init, shared by every method and released only by the finalizer, so
        /// it lives as long as this object.
        /// </summary>
        private IntPtr proxyClient = IntPtr.Zero;
        private String theDeviceID = String.Empty;
        /// <summary>
        /// -1 means no mapped channel; set to the local port when createChannel succeeds and reset
        /// by deleteChannel.
        /// </summary>
        private Int32 thePort = -1;

        internal P2PResolver()
        {
            proxyClient = DahuaP2PProxyClient.Init(P2P_SERVER_ADDRESS, P2P_SERVER_PORT, P2P_SERVER_SECRET);
        }

        /// <summary>
        /// Release runs on the finalizer thread at some point after the object becomes unreachable,
        /// so the native client stays open until garbage collection gets to it.
        /// </summary>
        ~P2PResolver()
        {
            DahuaP2PProxyClient.Release(proxyClient);
        }

        /// <summary>
        /// True only when the state query returns 0 and reports Online; a failed query yields false
        /// rather than an exception.
        /// </summary>
        internal Boolean serverOnline()
        {
            DahuaP2PProxyClient.ProxyState proxyState = DahuaP2PProxyClient.ProxyState.Offline;
            return (DahuaP2PProxyClient.GetLocalProxyState(proxyClient, ref proxyState) == 0 && proxyState == DahuaP2PProxyClient.ProxyState.Online);
        }

        /// <summary>
        /// Returns the mapped local port, or 0 when the device port is unknown, the device is not
        /// online through the proxy, mapping fails or the channel stays inactive. The id is stored
        /// first, even on failure, so IsDeviceOnline retries the same device.
        /// </summary>
        internal Int32 createChannel(String deviceID)
        {
            theDeviceID = deviceID;

            Int32 result = 0;
            DahuaP2PProxyClient.ProxyState proxyState = DahuaP2PProxyClient.ProxyState.Offline;
            DahuaP2PProxyClient.ChannelState channelState = DahuaP2PProxyClient.ChannelState.NonExistent;

            Int32 devicePort = getDevicePort(deviceID);
            if (devicePort != 0 && DahuaP2PProxyClient.GetRemoteProxyState(proxyClient, deviceID, ref proxyState) == 0 && proxyState == DahuaP2PProxyClient.ProxyState.Online)
            {
                Int32 localPort = 0;
                if (DahuaP2PProxyClient.AddPort(proxyClient, deviceID, devicePort, ref localPort) == 0)
                {
                    Int32 channelCheckCount = 0;
                    // The loop ends when the channel turns active and result is set, when a state
                    // query fails, or after ten inactive checks, each of which sleeps 2 s on the
                    // calling thread.
                    while (DahuaP2PProxyClient.GetChannelState(proxyClient, localPort, ref channelState) == 0 && result == 0 && channelCheckCount < MAX_CHANNEL_CHECK_RETRIES)
                    {
                        if (channelState == DahuaP2PProxyClient.ChannelState.Active)
                        {
                            result = localPort;
                            thePort = localPort;
                        }
                        else
                        {
                            channelCheckCount += 1;
                            Thread.Sleep(2000);
                        }
                    }

                    // A port whose channel never became active is not kept mapped.
                    if (result == 0)
                    {
                        DahuaP2PProxyClient.DelPort(proxyClient, localPort);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Re-creates the channel when the device is online but its channel is not active, then
        /// queries the channel state again and returns true only if it is Active. If re-creation
        /// fails, thePort stays at -1 from deleteChannel and the final query runs on port -1.
        /// </summary>
        internal Boolean IsDeviceOnline()
        {
            DahuaP2PProxyClient.ProxyState proxyState = DahuaP2PProxyClient.ProxyState.Offline;
            DahuaP2PProxyClient.ChannelState channelState = DahuaP2PProxyClient.ChannelState.NonExistent;
            
            if (DahuaP2PProxyClient.GetRemoteProxyState(proxyClient, this.theDeviceID, ref proxyState) == 0 && proxyState == DahuaP2PProxyClient.ProxyState.Online)
            {
                DahuaP2PProxyClient.GetChannelState(proxyClient, thePort, ref channelState);
                if (channelState != DahuaP2PProxyClient.ChannelState.Active)
                {
                    deleteChannel(thePort);
                    createChannel(theDeviceID);
                }
            }

            DahuaP2PProxyClient.GetChannelState(proxyClient, thePort, ref channelState);
            return channelState == DahuaP2PProxyClient.ChannelState.Active;
        }

        internal Boolean deleteChannel(Int32 channelPort)
        {
            // The field is cleared before the native call, so it reads -1 even when DelPort fails.
            thePort = -1;
            return DahuaP2PProxyClient.DelPort(proxyClient, channelPort) == 0;
        }

        /// <summary>
        /// Posts a SOAP request to the info service and pulls the port number out of the reply
        /// text, returning 0 when the marker is absent. Web errors from GetResponse and a
        /// non-numeric port from Int32.Parse surface as exceptions to whoever called createChannel.
        /// </summary>
        private Int32 getDevicePort(String deviceID)
        {
            Int32 result = 0;

            var webRequest = (HttpWebRequest)HttpWebRequest.Create(String.Format("{0}:{1}{2}", INFO_SERVER_ADDR, INFO_SERVER_PORT, INFO_SERVER_URL));
            webRequest.ContentType = "application/soap+xml;charset=\"utf-8\"";
            webRequest.Accept = "text/xml";
            webRequest.Method = "POST";

            XmlDocument theDoc = new XmlDocument();
            // Escaping the id keeps characters such as < or & from breaking LoadXml or altering
            // the request body.
            theDoc.LoadXml(String.Format("{0}{1}{2}", INFO_REQUEST_PREFIX, SecurityElement.Escape(deviceID), INFO_REQUEST_SUFFIX));
            using (Stream requestStream = webRequest.GetRequestStream())
            {
                theDoc.Save(requestStream);
            }

            using (WebResponse webResponse = webRequest.GetResponse())
            {
                using (StreamReader rd = new StreamReader(webResponse.GetResponseStream()))
                {
                    String response = rd.ReadToEnd();
                    if (response.IndexOf(JSON_PORT_PROPERTY_STRING) != -1)
                    {
                        // Reads the digits from after the marker up to the next comma, or the closing
                        // brace of a last property; for example ...&quot;port&quot;:37777,...
                        // yields 37777.
                        Int32 jsonIndexPosition = response.IndexOf(JSON_PORT_PROPERTY_STRING) + JSON_PORT_PROPERTY_STRING.Length;
                        // If neither a comma nor a brace follows the marker, IndexOfAny returns -1
                        // and the negative length makes Substring throw.
                        Int32 jsonIndexLen      = response.IndexOfAny(new[] { ',', '}' }, jsonIndexPosition) - jsonIndexPosition;
                        result                  = Int32.Parse(response.Substring(jsonIndexPosition, jsonIndexLen));
                    }
                }
            }    
            
            return result;
        }
    }
}
