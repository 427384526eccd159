using System;
using UnityEngine;

namespace GALMEZA.Survival.Person
{
    /// <summary>
    /// The player's eye camera, a child of the player that pitches while the body yaws.
    /// </summary>
    [Serializable]
    public class FirstPersonCamera
    {
        public Camera Camera;

        /// <summary>
        /// The ray through the middle of the view.
        /// </summary>
        public Ray GetRay()
        {
            return new Ray(Camera.transform.position, Camera.transform.forward);
        }

        public void SetActive(bool state)
        {
            Camera.gameObject.SetActive(state);
        }
    }
}
