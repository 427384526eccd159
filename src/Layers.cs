/*
 * Groups fixed layer numbers into navigation mesh areas and physics layers under one static class.
 */
using UnityEngine;

public static class Layers {
    public enum NavMeshLayers {
        /// <summary>
        /// As an int, -1 has every bit set.
        /// </summary>
        All = -1,
        Walkable = 0,
        NotWalkable = 1,
        Jump = 2,
        Boating = 3
    }

    public enum PhysicLayers {
        Null = -1,
        Default = 0,
        Water = 4,
        GlobalMap = 28,
        Interactable = 29,
        Player = 30,
        Ground = 31
    }
}
