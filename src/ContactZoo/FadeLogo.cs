/*
 * Plays the logo fade animation and relays the end of the fade to Startup. The private OnFadeEnds
 * has no caller here, so it is reached only by an outside call by name.
 */
using UnityEngine;

namespace ContactZoo
{
    public class FadeLogo : MonoBehaviour
    {
        private const string FADE_ANIMATION = "Fade";
        [SerializeField]
        private Startup _startup;
        [SerializeField]
        private Animator _animator;

        public void PlayFade()
        {
           _animator.Play(FADE_ANIMATION);
            
        }

       private void OnFadeEnds() 
        {
            _startup.OnFadeEnds();
        }


    }
}
