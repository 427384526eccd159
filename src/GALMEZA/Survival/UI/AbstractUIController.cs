/*
 * Base UI controller whose SetState turns the whole GameObject on or off.
 */
using UnityEngine;

namespace GALMEZA.Survival.UI
{
	public abstract class AbstractUIController : MonoBehaviour
	{
		public virtual void SetState(bool isActive)
		{
			gameObject.SetActive(isActive);
		}
	}
}
