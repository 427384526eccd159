namespace GALMEZA.Plugins.Advertise.Common
{
    /// <summary>
    /// What a rewarded ad pays; the only reward, soft currency, is granted by AdvertiseCaller.
    /// </summary>
    public enum RewardTypes
    {
        SOFT
    }
}
