/*
 * Keeps a pooled pointer object floating over each tracked transform on the global map.
 * AddTracking spawns a pointer from SmartPool, sets its icon, aims it at Camera and stores the
 * pointer and IslandInfo under the transform. Update moves every pointer to its transform each
 * frame, and RemoveTracking returns the pointer to the pool. The player is tracked on enable and
 * again on each player start.
 */
using System.Collections.Generic;
using GALMEZA.Patterns;
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Boating.GlobalMap;
using GALMEZA.Survival.Person;

using UnityEngine;

public class GlobalMapPointers : SingletonMono<GlobalMapPointers>
{
    public GameObject Prefab;
    public Transform Camera;
    public IslandInfo PlayerInfo;
    /// <summary>
    /// Both maps share the same keys. AddTracking and RemoveTracking change them together, and
    /// Update's indexer relies on that.
    /// </summary>
    public Dictionary<Transform, GameObject> SpawnedPointers = new Dictionary<Transform, GameObject>();
    public Dictionary<Transform, IslandInfo> SpawnedInfos = new Dictionary<Transform, IslandInfo>();
    
    void Start()
    {
    }

    private void OnEnable()
    {
        TrackPlayer();
        // Tracking the player twice does nothing, because AddTracking ignores transforms it
        // already knows.
        PlayerStats.OnPlayerStart += TrackPlayer;
    }
    private void OnDisable()
    {
        PlayerStats.OnPlayerStart -= TrackPlayer;
    }

    private void Update()
    {
        if(SpawnedInfos != null && SpawnedPointers != null)
        {
            foreach (var item in SpawnedPointers)
            {
                var info = SpawnedInfos[item.Key];
                // Each frame the pointer moves to the transform position plus half the island
                // size, e.g. size (10, 4, 10) adds (5, 2, 5). The 25-unit lift used at spawn is
                // not applied here.
                var pos = item.Key.position;
                if(info)
                    pos += info.size / 2;
                item.Value.transform.position= pos;
            }
        }
    }

    void TrackPlayer()
    {
        if (PlayerStats.Instance)
        {
            AddTracking(PlayerStats.Instance.transform, PlayerInfo);
        }
    }

    public void AddTracking(Transform tracking, IslandInfo info)
    {
        // A transform that is already tracked keeps its first pointer and info.
        if (!SpawnedPointers.ContainsKey(tracking))
        {
            var pointer =AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(Prefab, tracking.position + (Vector3.up * 25), Quaternion.identity);
            var pointerUI = pointer.GetComponent<PointerUIController>();
            // Without a PointerUIController or info, the pointer gets no icon, no size offset and
            // no camera target.
            if (pointerUI && info)
            {
                pointerUI.SetIcon(info.Icon);
                pointer.transform.position += info.size / 2;
                pointerUI.lookAt.TargetTargetTransform = Camera;
            }

            SpawnedPointers.Add(tracking, pointer );
            SpawnedInfos.Add( tracking, info);
        }
    }

    public void RemoveTracking(Transform tracking)
    {
        if (SpawnedPointers.ContainsKey(tracking))
        {
            AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(SpawnedPointers[tracking]);
            SpawnedPointers.Remove(tracking);
            SpawnedInfos.Remove(tracking);
        }
    }
}
