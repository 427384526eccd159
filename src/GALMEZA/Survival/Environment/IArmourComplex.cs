namespace GALMEZA.Survival.Environment
{
    /// <summary>
    /// Armour that turns incoming damage into the damage taken.
    /// </summary>
    public interface IArmourComplex
    {
        float ReduceDamage(float damage, float armourPenetration);
    }
}
