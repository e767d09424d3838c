// Stand-in for the type DHNetSDK.NET_RECORDFILE_INFO of a recorder SDK that is not among the
// files: XSecurityRecord holds one, and nothing else of that SDK is used.
namespace DHNetSDK
{
    /// <summary>
    /// Stand-in for the record-file description XSecurityRecord keeps.
    /// </summary>
    public struct NET_RECORDFILE_INFO
    {
    }
}
