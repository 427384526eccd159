// Stand-in for UnityEngine.U2D's SpriteAtlas and SpriteAtlasManager: a blank atlas packs no sprites.
using System;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        private readonly Sprite[] _packed = new Sprite[0];

        public int spriteCount
        {
            get { return _packed.Length; }
        }

        /// <summary>Fills the array with copies of the packed sprites, named "(Clone)" as Unity does.</summary>
        public int GetSprites(Sprite[] sprites)
        {
            int count = Math.Min(sprites.Length, _packed.Length);
            for (int i = 0; i < count; i++)
            {
                sprites[i] = Object.Instantiate(_packed[i]);
            }
            return count;
        }
    }

    public static class SpriteAtlasManager
    {
        public static event Action<string, Action<SpriteAtlas>> atlasRequested;
    }
}
