/*
 * Holds one set of six video channel settings as public fields. The parameterless constructor sets
 * the four int fields to -1 and the two uint fields to 0, since a uint cannot hold -1.
 */
namespace DeviceLib
{
  public class ChannelConfiguration
  {
    public int StreamType;
    public int Resolution;
    public int BitrateType;
    public int PicQuality;
    public uint VideoBitrate;
    public uint VideoFrameRate;

    public ChannelConfiguration()
    {
      StreamType = -1;
      Resolution = -1;
      BitrateType = -1;
      PicQuality = -1;
      VideoBitrate = 0;
      VideoFrameRate = 0;
    }

    public ChannelConfiguration(int aStream, int aResolution, int aBitrateType, int aQuality, uint aVideoBitrate, uint aFrameRate)
    {
      StreamType = aStream;
      Resolution = aResolution;
      BitrateType = aBitrateType;
      PicQuality = aQuality;
      VideoBitrate = aVideoBitrate;
      VideoFrameRate = aFrameRate;
    }
  }
}
