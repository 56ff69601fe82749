/*
 * Audio control addressed by string names: fires and sequences events, sets float parameters and
 * state values, and toggles music, sound and pause.
 */
namespace ContactZoo.Sound
{
    public interface IAudioControlService
    {
        void SetFloatValue(string name, float value);
        void TriggerEvent(string name);
        void SequenceEvent(string name);
        void EnableMusic(bool enabled);
        void EnableSound(bool enabled);
        void SetPause(bool pause);
        void SetState(string state, string value);
    }
}
