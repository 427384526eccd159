// Stand-in for Stan's Assets' Texture2D.ToSprite extension: a sprite covering the whole texture.
using UnityEngine;

public static class SA_Texture2DExtensions
{
    public static Sprite ToSprite(this Texture2D texture)
    {
        if (texture == null)
        {
            return null;
        }
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
