using System;
using UnityEngine;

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
}
