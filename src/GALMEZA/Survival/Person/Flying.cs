using System;

namespace GALMEZA.Survival.Person
{
    /// <summary>
    /// Admin fly mode: the player moves along the view without gravity.
    /// </summary>
    [Serializable]
    public class Flying
    {
        public bool Enabled;
    }
}
