/*
 * Holds inspector-editable renderer references and speed and gravity defaults, defining no
 * behavior.
 */
using UnityEngine;

public class FishingCork : MonoBehaviour
{
	public TrailRenderer _trail;

	public LineRenderer _line;

	public float speed = 0.75f;

	public float gravity = 0.1f;
}
