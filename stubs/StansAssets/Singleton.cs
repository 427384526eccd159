// Stand-in for Stan's Assets' SA.Common.Pattern.Singleton: a MonoBehaviour made on first use and kept across scenes.
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        var go = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(go);
                        _instance = go.AddComponent<T>();
                    }
                }
                return _instance;
            }
        }
    }
}

namespace SA.Common.Models
{
    // Placeholder: the namespace is only imported.
    internal static class ModelsNamespace
    {
    }
}
