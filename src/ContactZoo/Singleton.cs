using UnityEngine;

namespace ContactZoo
{
    /// <summary>
    /// Access point to the one T of the loaded scenes. It is looked up on first use, so an object
    /// spawned from a prefab is found too, and forgotten when it is destroyed with its scene.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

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

        protected virtual void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }
}
