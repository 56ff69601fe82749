using System.Linq;
using UnityEngine;

namespace ContactZoo
{
    /// <summary>
    /// Access point to the one T of the whole run; it lives across scene loads. On first use it is
    /// found in the loaded scenes, else made from the matching prefab in GameConfig.Singletones,
    /// else made as a new object, so it exists even before the first scene.
    /// </summary>
    public class GlobalSingleton<T> : MonoBehaviour where T : MonoBehaviour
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
                        T prefab = GameSettings.GameConfig.Singletones.OfType<T>().FirstOrDefault();
                        _instance = prefab != null
                            ? Instantiate(prefab)
                            : new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                    DontDestroyOnLoad(_instance.gameObject);
                }
                return _instance;
            }
        }
    }
}
