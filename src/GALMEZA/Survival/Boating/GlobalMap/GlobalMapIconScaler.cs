/*
 * While enabled, rescales a map icon whenever the map look height changes: the height value sets
 * Scale's percentage, and the resulting value becomes a uniform local scale.
 */
using GALMEZA.Reusable;
using UnityEngine;

namespace GALMEZA.Survival.Boating.GlobalMap
{
	public class GlobalMapIconScaler : MonoBehaviour
	{
		public bool FollowPlayer;
		public RangedFloatValue Scale = new RangedFloatValue(10, 100, 100);

		#region Monobehaviour
		public void OnEnable()
		{
			GlobalMapLook.OnHeightChange += OnChange;
		}
		public void OnDisable()
		{
			GlobalMapLook.OnHeightChange -= OnChange;
		}
		#endregion

		public void OnChange(float value)
		{
			Scale.Percents = value;

			transform.localScale = Vector3.one * Scale.CurrentValue;
		}
	}
}
