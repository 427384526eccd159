/*
 * Declares generic create and save helpers for ScriptableObject types; both bodies are empty.
 */
using UnityEngine;

public static class ScriptableObjectUtility
{
	public static void CreateAsset<T>() where T : ScriptableObject
	{
	}

	public static void SaveAsset<T>(T asset) where T : ScriptableObject
	{
	}
}
