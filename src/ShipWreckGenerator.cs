/*
 * Places a random set of shipwreck prefabs around this object and registers the spot as a safe
 * island. Activation spawns and deactivation despawns, each only when the state actually changes.
 * Fresh spawns roll each prefab's count against its chance, scatter the copies on a flat disc of
 * the given radius and retry positions that overlap other colliders. Save stores the active pieces
 * by prefab name, position and rotation under a key built from the save module's handler Id, and
 * Load rebuilds them through the object pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.SaveSystem.Database;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Boating.GlobalMap;
using GALMEZA.Game.SaveLoadModule;
using GALMEZA.Portable.Pool;
using GALMEZA.Survival.SaveLoadModule;
using UnityEngine;

public class ShipWreckGenerator : MonoBehaviour
{
    /// <summary>
    /// Prefab entries, each with a spawn count, chance, material override and position and rotation
    /// offsets.
    /// </summary>
    public WreckData[] data;
    public float radius = 3f;

    public InstanceSave saveModule;
    public IslandInfo info;
    private bool _isActive;
    public bool IsActive => _isActive;
    /// <summary>
    /// Pieces placed by either Spawn method; Despawn and DestroyAll empty it.
    /// </summary>
    public List<GameObject> spawned;
    public const string WRECK_KEY = "WRECK";

    public void Initialize()
    {
        info.Initialize(new[]
        {
            new IslandInfo.IslandData
            {
                Danger = IslandInfo.Danger.Safe, DisplayName = "Ship Wreck", PvpEnabled = false
            }
        });
        SetActive(false);
    }

    public void SetActive(bool state)
    {
        // The island info follows every call, while pieces change only when the state differs from
        // the stored one.
        info.SetActive(state);
        if (_isActive == state) return;

        if (state)
            Spawn();
        else
            Despawn();

        _isActive = state;
    }

    [ContextMenu("Spawn")]
    public void Spawn()
    {
        foreach (WreckData wreck in data)
        {
            for (int i = 0; i < wreck.count; i++)
            {
                // Each of the count attempts succeeds with probability chance; with chance 0.3 and
                // count 5, about one or two pieces appear on average.
                if (UnityEngine.Random.value >= wreck.chance) continue;


                // Scaling by (1, 0, 1) flattens the random point in the sphere onto a horizontal
                // disc of the given radius around this object.
                Vector3 pos = transform.position +
                              Vector3.Scale(UnityEngine.Random.insideUnitSphere * radius, Vector3.one - Vector3.up);

                GameObject spawned = Instantiate(wreck.obj, pos + wreck.additivePosition,
                    Quaternion.Euler(wreck.rotation));


                // Adds a random rotation along the entry's randomRotation axis, scaled by one
                // random factor in 0..1.
                spawned.transform.rotation *= Quaternion.Euler(spawned.transform.InverseTransformVector(wreck.randomRotation * UnityEngine.Random.value));


                if (wreck.mat != null)
                {
                    // The materials copy is edited and assigned back so that every submesh uses
                    // the override material.
                    Material[] materials = spawned.GetComponent<Renderer>().materials;
                    for (int j = 0; j < materials.Length; j++)
                    {
                        materials[j] = wreck.mat;
                    }

                    spawned.GetComponent<Renderer>().materials = materials;
                }

                BoxCollider box = spawned.GetComponent<BoxCollider>();
                // The prefab needs a BoxCollider; overlaps with its own collider are filtered out.
                Collider[] cols = Physics.OverlapBox(spawned.transform.position, box.size / 2, spawned.transform.rotation).Where(x => x != box).ToArray();
                // Up to 10 new positions are tried; after that the piece stays where the last try
                // put it, overlapping or not.
                for (int j = 0; cols.Length > 0 && j < 10; j++)
                {
                    pos = transform.position +
                          Vector3.Scale(UnityEngine.Random.insideUnitSphere * radius, Vector3.one - Vector3.up);
                    spawned.transform.position = pos + wreck.additivePosition;
                    cols = Physics.OverlapBox(spawned.transform.position, box.size / 2, spawned.transform.rotation,-1, QueryTriggerInteraction.Ignore).Where(x => x != box).ToArray();
                }

                spawned.transform.parent = transform;
                this.spawned.Add(spawned);
            }
        }
    }

    public void Spawn(SerialArray arr)
    {
        foreach (SerialObject wreckData in arr.SerialObjects)
        {
            // Saved pieces are matched to prefabs by name; names with no matching entry are
            // skipped.
            WreckData copy = data.FirstOrDefault(x => x.obj.name == wreckData.ObjectName);
            if (copy == null) continue;

            GameObject spawned = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(copy.obj,
                wreckData.Position,
                wreckData.Rotation);

            if (copy.mat != null)
            {
                Material[] materials = spawned.GetComponent<Renderer>().materials;
                for (int j = 0; j < materials.Length; j++)
                {
                    materials[j] = copy.mat;
                }

                spawned.GetComponent<Renderer>().materials = materials;
            }

            spawned.transform.parent = transform;
            this.spawned.Add(spawned);
        }
    }

    public void Despawn()
    {
        foreach (GameObject item in spawned)
        {
            // The Unity null check skips pieces already destroyed elsewhere.
            if (item)
                AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(item);
        }

        spawned.Clear();
    }


    [ContextMenu("DestroyAll")]
    public void DestroyAll()
    {
        foreach (GameObject item in spawned)
        {
            if (item)
                DestroyImmediate(item);
        }

        spawned.Clear();
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.black;
        Gizmos.DrawWireSphere(transform.position, radius);
    }

    public void Save()
    {
        // Only active pieces are saved, and names are cut before the first '(' so a name such as
        // "Wreck(Clone)" becomes "Wreck", which matches the prefab name when loading.
        string str = JsonUtility.ToJson(new SerialArray(spawned.Where(x => x.activeSelf)
            .Select(x => new SerialObject(x, x.name.Split('(')[0])).ToArray()));

        DataBasePrefs.WriteKey(saveModule.HandlerId + WRECK_KEY, str);
    }

    public bool Load()
    {
        // A wreck already showing (another event picked this generator) loads no second set.
        if (!_isActive && DataBasePrefs.HasKey(saveModule.HandlerId + WRECK_KEY))
        {
            string str = DataBasePrefs.GetKey<string>(saveModule.HandlerId + WRECK_KEY);
            SerialArray ws = JsonUtility.FromJson<SerialArray>(str);
            Spawn(ws);
            _isActive = true;
            info.SetActive(_isActive);
            return true;
        }

        return false;
    }

    public void Delete()
    {
        // Removes the saved layout, so the next Load returns false.
        DataBasePrefs.DeleteKey(saveModule.HandlerId + WRECK_KEY);
    }
}
