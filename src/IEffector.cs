/// <summary>
/// Lets an implementer receive a float percentage; nothing here checks its range.
/// </summary>
public interface IEffector
{
    void ApplyEffector(float percents);
}
