/*
 * Bundles a Vector3 with two GameObject references; copying the struct copies the references, not
 * the objects.
 */
using UnityEngine;

public struct PairVector3GameObject
{
  public Vector3 vector;
  public GameObject go;
  public GameObject ground;
}
