using UnityEngine;

namespace GALMEZA.Reusable.Scriptable.Powerups
{
    /// <summary>
    /// An effect shown in the effects list, with localization keys for its texts.
    /// </summary>
    public interface IEffectDescription
    {
        string Name { get; }

        string Description { get; }

        Sprite Icon { get; }
    }
}
