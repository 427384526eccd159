/*
 * Gives a hit object a visual response based on its type. A rock sinks along its own up axis as
 * the percents value falls. Every handled type can spawn a pooled particle prefab at a hit point,
 * which goes back to the pool five seconds later. ObjectType picks both the movement rule and
 * which of the three prefabs is used.
 */
using GALMEZA.Portable.Pool;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Enums;
using UnityEngine;

public class BaseEffector : MonoBehaviour, IEffector {
    public GameObject animalParticle;
    public GameObject stoneParticle;
    public GameObject treeParticle;
    /// <summary>
    /// Chooses the branch in ApplyEffector and in both SpawnParticles overloads; a type with no
    /// case there gets no movement and no particles.
    /// </summary>
    public DamageType ObjectType = DamageType.Tree;

    private readonly float _maxHigh = 0.5f;

    private Vector3 _startPosition;

    /// <summary>
    /// With percents 1 the rock sits at its recorded position, and with 0 it sinks the full 0.5
    /// units. For 0.4, currentHigh is 0.2, so the rock sits 0.3 units below its start.
    /// </summary>
    public void ApplyEffector(float percents) {
        switch(ObjectType) {
            case DamageType.Rock:

                // The resting position is recorded while the cache still equals zero, so later
                // calls offset from it rather than from the already sunk position.
                if(_startPosition == Vector3.zero) {
                    _startPosition = transform.position;
                }

                float currentHigh = (_maxHigh * percents);
                transform.position = _startPosition - ( transform.up * (_maxHigh - currentHigh) );

                break;
            case DamageType.Tree:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Spawns from the pool at the hit point with forward set to world up and the surface normal as
    /// the up hint, then schedules the despawn after 5 seconds. A missing prefab for the current
    /// type spawns nothing.
    /// </summary>
    public void SpawnParticles(RaycastHit hit) {

        switch(ObjectType) {

            case DamageType.Tree:
                if(treeParticle != null) {
                    GameObject particle = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(treeParticle, hit.point, Quaternion.LookRotation(Vector3.up, hit.normal));
                    AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(particle, 5f);
                }

                break;

            case DamageType.Rock:
                if(stoneParticle != null) {
                    GameObject particle = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(stoneParticle, hit.point, Quaternion.LookRotation(Vector3.up, hit.normal));
                    AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(particle, 5f);
                }
                break;

            case DamageType.Animal:
                if(animalParticle != null) {
                    GameObject particle = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(animalParticle, hit.point, Quaternion.LookRotation(Vector3.up, hit.normal));
                    AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(particle, 5f);
                }
                break;
        }
    }

    /// <summary>
    /// Same as the RaycastHit overload, for callers that have only a point and a normal.
    /// </summary>
    public void SpawnParticles(Vector3 point, Vector3 normal) {

        switch(ObjectType) {

            case DamageType.Tree:
                if(treeParticle != null) {
                    GameObject particle = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(treeParticle, point, Quaternion.LookRotation(Vector3.up, normal));
                    AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(particle, 5f);
                }

                break;

            case DamageType.Rock:
                if(stoneParticle != null) {
                    GameObject particle = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(stoneParticle, point, Quaternion.LookRotation(Vector3.up, normal));
                    AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(particle, 5f);
                }
                break;

            case DamageType.Animal:
                if(animalParticle != null) {
                    GameObject particle = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(animalParticle, point, Quaternion.LookRotation(Vector3.up, normal));
                    AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(particle, 5f);
                }
                break;
        }
    }
}
