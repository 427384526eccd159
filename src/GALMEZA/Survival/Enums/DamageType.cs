namespace GALMEZA.Survival.Enums
{
    /// <summary>
    /// What a hit object is made of; picks the hit particles and whether it sinks as it weakens.
    /// </summary>
    public enum DamageType
    {
        Tree,
        Rock,
        Animal
    }
}
