/*
 * Serializable wrapper for an array of string pairs that starts empty rather than null.
 */
using UnityEngine;

namespace GALMEZA.Plugins.Firebase.RemoteConfig
{
	[System.Serializable]
	public class PairArray
	{
		public PairStringString[] pairs = new PairStringString[0];
		public PairArray() { }
		public PairArray(PairStringString[] pairs) { this.pairs = pairs; }
	}
}
