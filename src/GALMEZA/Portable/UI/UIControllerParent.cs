using UnityEngine;

namespace GALMEZA.Portable.UI
{
    /// <summary>
    /// Screen that holds child screens (UIControllers) and shows one of them at a time. Subclasses
    /// initialize the children themselves.
    /// </summary>
    public class UIControllerParent : UIController
    {
        public UIController[] UIControllers = new UIController[0];

        public T SetActiveController<T>() where T : UIController
        {
            return SetActiveController<T>(true);
        }

        /// <summary>
        /// Sets the children of type T to value; showing one hides the other children. Returns the first T.
        /// </summary>
        public virtual T SetActiveController<T>(bool value) where T : UIController
        {
            T result = null;
            foreach (var controller in UIControllers)
            {
                if (!controller)
                {
                    continue;
                }
                if (controller is T found)
                {
                    result = result ?? found;
                    controller.SetActive(value);
                }
                else if (value)
                {
                    controller.SetActive(false);
                }
            }
            if (result == null)
            {
                Debug.LogWarning("[UIControllerParent] " + name + " has no " + typeof(T).Name);
            }
            return result;
        }

        /// <summary>
        /// Shows this child and hides the others; null hides them all.
        /// </summary>
        public virtual UIController SetActiveController(UIController go)
        {
            foreach (var controller in UIControllers)
            {
                if (controller && controller != go)
                {
                    controller.SetActive(false);
                }
            }
            if (go)
            {
                go.SetActive(true);
            }
            return go;
        }

        /// <summary>
        /// Shows the child screen on this GameObject (or Component's GameObject).
        /// </summary>
        public UIController SetActiveController(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            return SetActiveController(go ? go.GetComponent<UIController>() : null);
        }

        public T GetController<T>() where T : UIController
        {
            foreach (var controller in UIControllers)
            {
                if (controller is T found)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks through the children, then the children's children.
        /// </summary>
        public T GetControllerRecursive<T>() where T : UIController
        {
            var found = GetController<T>();
            if (found)
            {
                return found;
            }
            foreach (var controller in UIControllers)
            {
                var parent = controller as UIControllerParent;
                found = parent ? parent.GetControllerRecursive<T>() : null;
                if (found)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
