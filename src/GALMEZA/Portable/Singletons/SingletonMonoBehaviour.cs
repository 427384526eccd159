/*
 * Keeps one static _instance for each closed type T. The first instance to Awake claims it and
 * then calls OnAwake. Any other instance that wakes while the first is alive destroys only its own
 * component, not its GameObject. OnDestroy frees the slot when the holder goes. Instance and
 * HasInstance fill an empty slot with FindObjectOfType, so they can return an object before its
 * own Awake has run. That object keeps its place when it wakes, because the check compares with
 * this.
 */
using UnityEngine;

namespace GALMEZA.Portable.Singletons
{
    /// <summary>
    /// Scene singleton: the first instance to wake registers itself, a later one destroys itself.
    /// Before any Awake, Instance falls back to a scene search.
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T _instance;

        public static bool HasInstance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                return _instance != null;
            }
        }

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                return _instance;
            }
        }

        public virtual void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Debug.LogWarning("[SingletonMonoBehaviour] Second instance of " + typeof(T).Name + " destroyed");
                Destroy(this);
                return;
            }

            _instance = this as T;
            OnAwake();
        }

        protected virtual void OnAwake()
        {
        }

        public virtual void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }
}
