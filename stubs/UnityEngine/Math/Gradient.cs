// Stand-in for UnityEngine's Gradient: colour and alpha keys blended linearly; white by default, as in Unity.
using System;

namespace UnityEngine
{
    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        /// <summary>
        /// Keys are always blended linearly here; Unity's Gradient also has a fixed mode, in which
        /// each key's colour holds until the next key.
        /// </summary>
        public Color Evaluate(float time)
        {
            Color c = colorKeys[0].color;
            float alpha = alphaKeys[0].alpha;
            for (int i = 1; i < colorKeys.Length; i++)
            {
                GradientColorKey p = colorKeys[i - 1], k = colorKeys[i];
                if (time >= k.time)
                {
                    c = k.color;
                }
                else if (time > p.time)
                {
                    c = Color.Lerp(p.color, k.color, (time - p.time) / (k.time - p.time));
                }
            }
            for (int i = 1; i < alphaKeys.Length; i++)
            {
                GradientAlphaKey p = alphaKeys[i - 1], k = alphaKeys[i];
                if (time >= k.time)
                {
                    alpha = k.alpha;
                }
                else if (time > p.time)
                {
                    alpha = Mathf.Lerp(p.alpha, k.alpha, (time - p.time) / (k.time - p.time));
                }
            }
            c.a = alpha;
            return c;
        }
    }
}
