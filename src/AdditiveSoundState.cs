/// <summary>
/// Names two sound states, Wind as 0 and Seaguls as 1.
/// </summary>
public enum AdditiveSoundState
{
    Wind,
    Seaguls
}
