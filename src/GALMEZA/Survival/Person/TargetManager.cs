using System;
using UnityEngine;

namespace GALMEZA.Survival.Person
{
    /// <summary>
    /// Holds the root that carries the player's facing; compass, boat and sound zones read it.
    /// </summary>
    [Serializable]
    public class TargetManager
    {
        public Transform _targetRoot;
    }
}
