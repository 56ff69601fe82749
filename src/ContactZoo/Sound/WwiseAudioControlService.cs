/*
 * Wraps the Wwise sound engine for the game. It sets RTPC values and states, posts single events
 * on the game camera's object, tracks one current music track, and plays queued events one after
 * another. SequenceEvent appends to a first-in first-out queue and posts only when no queued event
 * is still playing. The end-of-event callback clears that busy flag and posts the next name.
 * Music, sound and pause are switched through Wwise states.
 */
using System.Collections.Generic;
using UnityEngine;

using ContactZoo.Cameras;

namespace ContactZoo.Sound
{
    public sealed class WwiseAudioControlService : GlobalSingleton<WwiseAudioControlService>, IAudioControlService
    {
        #region FIELDS

        private readonly List<string> _eventSequence = new List<string>();
        /// <summary>
        /// False while a sequenced event is playing. Only the end-of-event callback sets it back to
        /// true.
        /// </summary>
        private bool _isReadyForNextEvent = true;
        private MusicConfig _currentMusic = null;

        #endregion

        #region METHODS

        public void SetFloatValue(string name, float value)
        {
            AkSoundEngine.SetRTPCValue(name, value);
        }

        public void TriggerEvent(string name)
        {
            Debug.LogFormat("Event: {0}", name);
            AkSoundEngine.PostEvent(name,GameCameraController.Instance.gameObject);
        }

        /// <summary>
        /// With no current track, it posts the new play event. With a different play event, it
        /// stops the old track and plays the new one. With the same play event, it posts nothing
        /// and only replaces the stored config.
        /// </summary>
        public void TriggerMusicEvent(MusicConfig music)
        {
            if(_currentMusic != null && _currentMusic.PlayEventString != music.PlayEventString)
            {
                TriggerEvent(_currentMusic.StopEventString);
                TriggerEvent(music.PlayEventString);
            }
            if(_currentMusic == null)
            {
                TriggerEvent(music.PlayEventString);
            }

            _currentMusic = music;
        }

        /// <summary>
        /// Always posts the stop event, but forgets the current track only when it is this same
        /// config object.
        /// </summary>
        public void StopMusicEvent(MusicConfig music)
        {
            if(_currentMusic == music)
            {
                _currentMusic = null;
            }
            TriggerEvent(music.StopEventString);
        }

        public void SequenceEvent(string name)
        {
            Debug.LogFormat("Add event to sequence: {0}", name);
            _eventSequence.Add(name);
            TryToPostNextEvent();
        }

        /// <summary>
        /// Takes the oldest queued name. It returns without posting if the queue is empty or an
        /// event is still playing.
        /// </summary>
        private void TryToPostNextEvent()
        {
            if (_eventSequence.Count == 0 || !_isReadyForNextEvent)
            {
                return;
            }

            string nextEvent = _eventSequence[0];
            _eventSequence.RemoveAt(0);

            Debug.LogFormat("Play next event in sequence: {0}", nextEvent);
            _isReadyForNextEvent = false;
            //Game camera was replaces by directors camera. Thus, maintain this hack
            AkSoundEngine.PostEvent(nextEvent, GameObject.FindGameObjectWithTag("MainCamera"),
                (uint)AkCallbackType.AK_EndOfEvent, OnSequencedEventFinished, null);
        }

        /// <summary>
        /// The post asked only for AK_EndOfEvent, and this check keeps any other callback type from
        /// releasing the queue.
        /// </summary>
        private void OnSequencedEventFinished(object inCookie, AkCallbackType inType, AkCallbackInfo inInfo)
        {
            if (inType == AkCallbackType.AK_EndOfEvent)
            {
                _isReadyForNextEvent = true;
                Debug.LogFormat("Sound event is finished");
                TryToPostNextEvent();
            }
        }

        public void EnableMusic(bool enabled)
        {
            AkSoundEngine.SetState("MasterMusic", enabled ? "NotMuted" : "Muted");
        }

        public void EnableSound(bool enabled)
        {
            AkSoundEngine.SetState("MasterSound", enabled ? "NotMuted" : "Muted");
        }

        public void SetPause(bool pause)
        {
            AkSoundEngine.SetState("GameState", pause ? "Pause" : "UnPause");
        }

        public void SetState(string state, string value)
        {
            AkSoundEngine.SetState(state, value);
        }
        #endregion
    }
}
