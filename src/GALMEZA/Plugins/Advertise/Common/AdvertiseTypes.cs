using System;

namespace GALMEZA.Plugins.Advertise.Common
{
    /// <summary>
    /// Ad formats as bit flags, so a caller can combine the formats it offers.
    /// </summary>
    [Flags]
    public enum AdvertiseTypes
    {
        NONE = 0,
        INTERSTITIAL = 1,
        BANNER = 2,
        BANNER_BOTTOM = 4,
        BANNER_TOP = 8,
        REWARDED_VIDEO = 16
    }
}
