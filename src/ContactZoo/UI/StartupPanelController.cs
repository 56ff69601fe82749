/*
 * Deactivates its own GameObject whenever DisablePanel is called.
 */
using UnityEngine;

namespace ContactZoo.UI
{
    public class StartupPanelController : MonoBehaviour
    {
        public void DisablePanel()
        {
            gameObject.SetActive(false);
        }
    }
}
