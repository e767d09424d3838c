/*
 * Defines the shapes that Newtonsoft.Json fills from a server reply: a root object with a code, a
 * message and a nested data object holding an access token, its expire time and an area domain.
 * The data class has copy, empty and field-by-field constructors.
 */
using Newtonsoft.Json;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace DeviceLib.Fendator
{
	/// <summary>
	/// Response about from the Server for Hikvision device open API.
	/// </summary>
	/// <remarks>
	/// <see href="https://open.ys7.com/help/734"/>
	/// </remarks>
	public static class EntrustedDeviceServerResponse
	{
		/// <summary>
		/// Root of the reply; Code and Msg are kept as strings, so any check on them compares text.
		/// </summary>
		public class EntrustedDeviceServerResponseRootObject
		{
			[JsonProperty("data")]
			public EzvizDataInfo Data { get; set; }

			[JsonProperty(PropertyName = "code")]
			public string Code { get; set; }

			[JsonProperty(PropertyName = "msg")]
			public string Msg { get; set; }
		}

		[SuppressMessage("ReSharper", "MemberCanBePrivate.Global", Justification = "This is JSON Interface structure, we need all elements public" )]
		public class EzvizDataInfo
		{
			[JsonProperty(PropertyName = "accessToken")]
			public string AccessToken { get; set; }

			/// <summary>
			/// Held as text, unparsed; callers must convert it themselves.
			/// </summary>
			[JsonProperty(PropertyName = "expireTime")]
			public string ExpireTime { get; set; }

			[JsonProperty(PropertyName = "areaDomain")]
			public string AreaDomain { get; set; }

			/// <summary>
			/// Copies each of the three strings from the given instance; a null argument throws.
			/// </summary>
			public EzvizDataInfo(EzvizDataInfo anEzvizDataInfo)
			{
				AccessToken = anEzvizDataInfo.AccessToken;
				ExpireTime = anEzvizDataInfo.ExpireTime;
				AreaDomain = anEzvizDataInfo.AreaDomain;
			}

			/// <summary>
			/// Sets all three fields to empty strings rather than null, so a property missing from
			/// the JSON stays empty.
			/// </summary>
			public EzvizDataInfo()
			{
				AccessToken = String.Empty;
				ExpireTime = String.Empty;
				AreaDomain = String.Empty;
			}

			public EzvizDataInfo( string anAccessToken, string anExpireTime, string anAreaDomain )
			{
				AccessToken = anAccessToken;
				ExpireTime = anExpireTime;
				AreaDomain = anAreaDomain;
			}
		}
	}
}
