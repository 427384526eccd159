using System;

namespace SmartLocalization
{
    /// <summary>
    ///  The type of a localized asset object ,  usually <see cref="UnityEngine.Object"/> type.
    /// </summary>
    public enum LocalizedObjectType{ 
        /// <summary>
        /// STRING is 0, the default. INVALID is last and marks a type that is not recognised.
        /// </summary>
        STRING, 
        GAME_OBJECT, 
        AUDIO, 
        TEXTURE, 
        TEXT_ASSET,
        FONT,
        INVALID
    };
}
