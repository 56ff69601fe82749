/*
 * String names of sound banks, matching the name parameter of IAudioLoaderService LoadBank and
 * UnloadBank.
 */
namespace ContactZoo.Sound
{
    public static class SoundBanks
    {
        public const string MAIN = "MainSoundBank";
        public const string GAMEPLAY = "GameplaySounds";
        public const string MINIGAMES = "MinigameSounds";
        public const string MUSIC_GAMEPLAY = "MusicGameplay";
        public const string MUSIC_MENU = "MusicMenu";
    }
}
