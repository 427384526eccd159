using UnityEngine;

namespace GALMEZA.Portable.Singletons
{
    /// <summary>
    /// Singleton that creates its own GameObject, named after T, the first time Instance is read
    /// and none is found in the scene.
    /// </summary>
    public class AutoSingletonMonoBehaviour<T> : SingletonMonoBehaviour<T> where T : MonoBehaviour
    {
        public virtual bool DontDestroy { get; protected set; }

        public new static T Instance
        {
            get
            {
                if (SingletonMonoBehaviour<T>.Instance == null)
                {
                    Debug.Log("[AutoSingletonMonoBehaviour] Creating " + typeof(T).Name);
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return _instance;
            }
        }

        public override void Awake()
        {
            base.Awake();
            if (DontDestroy && _instance == this)
            {
                DontDestroyOnLoad(gameObject);
            }
        }
    }
}
