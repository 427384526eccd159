using System;
using System.Collections;
using System.Collections.Generic;
using GALMEZA.Patterns;
using UnityEngine;
using UnityEngine.UI;

public static class Extensions
{
    [ContextMenu("Randomize Weather")]
    public static T RandomWithPercants<T>(T[] data, float[] percents)
    {
        if (data.Length != percents.Length)
        {
            Debug.LogWarning("Different Length");
        }
        
        var result = default(T);

        // Weights need not add up to 1 or 100; the random value is scaled by their total.
        var random = UnityEngine.Random.value;
        
        var sum = 0f;
        for (int i = 0; i < data.Length; i++)
        {
            sum += percents[i];
        }

        random *= sum;
        
        sum = 0f;

        for (int i = 0; i < data.Length; i++)
        {
            sum += percents[i];
            // With weights {1, 3}, a random value below 0.25 of the total picks the first item and
            // anything else the second. If every weight is 0, default(T) is returned.
            if (random < sum)
            {
                result = data[i];
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Rounds to the nearest multiple of step, e.g. 0.987 with step 0.01 gives 0.99.
    /// </summary>
    public static float Round(this float value, float step)
    {
        return Mathf.Round(value / step) * step;
    }

    public static Vector3 Round(this Vector3 vector, float step)
    {
        return new Vector3(vector.x.Round(step), vector.y.Round(step), vector.z.Round(step));
    }

    /// <summary>
    /// The component whose transform is nearest to the position; null for an empty list.
    /// </summary>
    public static T Closest<T>(this Vector3 position, IEnumerable<T> components) where T : Component
    {
        T closest = null;
        var closestSqr = float.MaxValue;
        foreach (var component in components)
        {
            var sqr = (component.transform.position - position).sqrMagnitude;
            if (sqr < closestSqr)
            {
                closest = component;
                closestSqr = sqr;
            }
        }
        return closest;
    }

    /// <summary>
    /// The hit whose point is nearest to the position; the array must not be empty.
    /// </summary>
    public static RaycastHit Nearest(this RaycastHit[] hits, Vector3 position)
    {
        var nearest = hits[0];
        for (int i = 1; i < hits.Length; i++)
        {
            if ((hits[i].point - position).sqrMagnitude < (nearest.point - position).sqrMagnitude)
            {
                nearest = hits[i];
            }
        }
        return nearest;
    }

    public static T StringToEnum<T>(this string value)
    {
        return (T)Enum.Parse(typeof(T), value);
    }

    public static string InsertSymbol(this string text, char symbol)
    {
        return Base.InsertSymbol(text, symbol);
    }

    /// <summary>
    /// Sets the layer of this object only; SetLayerRecursive also covers its children.
    /// </summary>
    public static void SetLayer(this GameObject gameObject, int layer)
    {
        gameObject.layer = layer;
    }

    public static IEnumerator ColorFade(this Image image, Color target, float time)
    {
        return Base.ColorFade(image, target, time, null);
    }
}
