/// <summary>
/// Lists five ambient sound states, numbered 0 for Ocean through 4 for Underwater.
/// </summary>
public enum AmbientSoundState
{
    Ocean,
    Beach,
    Jungle,
    Meadow,
    Underwater
}
