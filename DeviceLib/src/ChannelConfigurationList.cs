/*
 * Holds a list of value and text pairs for each of the six settings in ChannelConfiguration, with
 * the same int or uint value type as the matching field there. The parameterless constructor gives
 * every list a new empty instance, so no field starts out null.
 */
using System;
using System.Collections.Generic;

namespace DeviceLib
{
  public class ChannelConfigurationList
  {
    public System.Collections.Generic.List<Tuple<int, string>> StreamType;
    public System.Collections.Generic.List<Tuple<int, string>> Resolution;
    public System.Collections.Generic.List<Tuple<int, string>> BitrateType;
    public System.Collections.Generic.List<Tuple<int, string>> PicQuality;
    public System.Collections.Generic.List<Tuple<uint, string>> VideoBitrate;
    public System.Collections.Generic.List<Tuple<uint, string>> VideoFrameRate;

    public ChannelConfigurationList()
    {
      StreamType = new List<Tuple<int, string>>();
      Resolution = new List<Tuple<int, string>>();
      BitrateType = new List<Tuple<int, string>>();
      PicQuality = new List<Tuple<int, string>>();
      VideoBitrate = new List<Tuple<uint, string>>();
      VideoFrameRate = new List<Tuple<uint, string>>();
    }

    public ChannelConfigurationList(List<Tuple<int, string>> aStreamType, List<Tuple<int, string>> aResolution, List<Tuple<int, string>> aBitrateType,
      List<Tuple<int, string>> aPicQuality, List<Tuple<uint, string>> aVideoBitrate, List<Tuple<uint, string>> aVideoFrameRate)
    {
      // Stores the caller's list references rather than copies, so later changes made through
      // either the caller's variables or these fields are seen by both. A null argument leaves
      // that field null, unlike the parameterless constructor.
      StreamType = aStreamType;
      Resolution = aResolution;
      BitrateType = aBitrateType;
      PicQuality = aPicQuality;
      VideoBitrate = aVideoBitrate;
      VideoFrameRate = aVideoFrameRate;
    }
  }
}
