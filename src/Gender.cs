/// <summary>
/// Maps None to -1, so the default value 0 is Male, not None.
/// </summary>
public enum Gender
{
  None = -1,
  Male = 0,
  Female = 1
}
