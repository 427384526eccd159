namespace GALMEZA.Services.Push
{
    /// <summary>
    /// Schedules local notifications on the device.
    /// </summary>
    public interface ILocalPushService
    {
    }
}
