/*
 * Keeps a list of active environment objects by listening to their static activation event while
 * enabled. It answers which of those objects lie inside a detection area around a transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GALMEZA.Patterns;


namespace GALMEZA.Survival.Environment {

    public class EnvironmentManager : SingletonMono<EnvironmentManager> {

        public List<EnvironmentObject> _activeEnvironment = new List<EnvironmentObject>();

        private void OnEnable() {
            EnvironmentObject.OnEnvironmentSetActive += ListenEnvironmenySetActive;
        }
        private void OnDisable() {
            EnvironmentObject.OnEnvironmentSetActive -= ListenEnvironmenySetActive;
        }

        public void ListenEnvironmenySetActive(EnvironmentObject environment, bool state) {

            if(state) {
                Register(environment);
            } else {
                Unregister(environment);
            }

        }

        private void Register(EnvironmentObject environment) {
            if(!_activeEnvironment.Contains(environment)) {
                _activeEnvironment.Add(environment);
            }
        }

        private void Unregister(EnvironmentObject environment) {
            _activeEnvironment.Remove(environment);
        }

        /// <summary>
        /// Destroyed entries are purged first. Invisibility shrinks and shifts the area: at 0 it is
        /// a sphere of the given radius around root, and at 1 its center moves radius/2 forward and
        /// its size halves. With radius 10 and Invisibility 0.5, the center is 2.5 ahead and the
        /// size is 7.5. Both Lerps clamp, and an object at exactly the size distance is excluded.
        /// </summary>
        public List<EnvironmentObject> GetEnvironment(Transform root , float radius ) {

            _activeEnvironment.RemoveAll(x => x == null);

            List<EnvironmentObject> environment = new List<EnvironmentObject>();

            foreach(var item in _activeEnvironment) {

                Vector3 center = Vector3.Lerp(root.position, root.position + (root.forward * (radius / 2) ) , item.Invisibility);
                float size = Mathf.Lerp(radius, radius / 2, item.Invisibility);

                float distance = Vector3.Distance(item.transform.position, center);

                if(distance < size) {
                    environment.Add(item);
                }

            }

            return environment;
        }

    }

}
