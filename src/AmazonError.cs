/// <summary>
/// Holds four strings for one error (code, message, request id, host id) and has no behavior.
/// </summary>
public struct AmazonError
{
  public string Code;
  public string Message;
  public string RequestId;
  public string HostId;
}
