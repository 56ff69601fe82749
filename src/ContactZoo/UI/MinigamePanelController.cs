/*
 * A singleton that exposes its own RectTransform, cached in Awake and so null until Awake has run.
 */
using UnityEngine;

namespace ContactZoo.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class MinigamePanelController : Singleton<MinigamePanelController>
    {
        public RectTransform RectTransform { get; private set; }

        private void Awake()
        {
            RectTransform = GetComponent<RectTransform>();
        }
    }
}
