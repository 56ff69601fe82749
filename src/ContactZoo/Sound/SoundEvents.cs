/*
 * String names of audio events, shaped for the IAudioControlService calls that take a name. All
 * but three start with Play_ or Stop_, and several Play_ names have a Stop_ partner with the same
 * suffix, such as FOOD_CIRCLE and STOP_FOOD_CIRCLE. The strings are matched exactly, so a changed
 * spelling here no longer matches the name the audio side expects.
 */
namespace ContactZoo.Sound
{
    public static class SoundEvents
    {
        /// <summary>
        /// Names in this first group refer to minigame actions such as throwing, dressing, photos
        /// and weighing.
        /// </summary>
        public const string BALL_THROW = "Play_BallThrow";
        public const string CLOTHES = "Play_Clothes";
        public const string DOG_JUMP = "Play_DogJump";
        public const string FENEK = "Play_Fenek";
        public const string FOOD_CIRCLE = "Play_FoodCircle";
        public const string FOX = "Play_Fox";
        public const string MINIGAME_WRONG = "Play_MinigameWrong";
        public const string PHOTO = "Play_Photo";
        public const string PHOTO_FAIL = "Play_PhotoFail";
        public const string SELECT_CLICK = "Play_SelectClick";
        public const string WEIGHT = "Play_Weight";
        /// <summary>
        /// Stop partners of FOOD_CIRCLE and WEIGHT above, sharing their name suffix.
        /// </summary>
        public const string STOP_FOOD_CIRCLE = "Stop_FoodCircle";
        public const string STOP_WEIGHT = "Stop_Weight";
        /// <summary>
        /// General gameplay and result sounds; the three MINIGAME_ names match the CompleteStates
        /// grades BAD, MEDIUM and GOOD.
        /// </summary>
        public const string CASH = "Play_Cash";
        public const string ENVIRONMENT = "Play_Environment";
        public const string GET_BONUS = "Play_GetBonus";
        public const string GUEST = "Play_Guest";
        public const string LEAVE = "Play_Leave";
        public const string LEVEL_UNLOCK = "Play_LevelUnlock";
        public const string LOSE_LEVEL = "Play_LoseLevel";
        public const string MINIGAME_BAD = "Play_MinigameBad";
        public const string MINIGAME_GOOD = "Play_MinigameGood";
        public const string MINIGAME_MEDIUM = "Play_MinigameMedium";
        public const string SCORE_CALC = "Play_ScoreCalc";
        public const string SCORE_END = "Play_ScoreEnd";
        public const string UPGRADE = "Play_Upgrade";
        public const string WAIT_SIT = "Play_WaitSit";
        public const string WINDOW_OPEN = "Play_WindowOpen";
        public const string WIN_LEVEL = "Play_WinLevel";
        /// <summary>
        /// Stop partners of ENVIRONMENT and SCORE_CALC, sharing their name suffix.
        /// </summary>
        public const string STOP_ENVIRONMENT = "Stop_Environment";
        public const string STOP_SCORE_CALC = "Stop_ScoreCalc";
        /// <summary>
        /// Unlike its neighbors this name has no Play_ prefix and must be used exactly as written.
        /// </summary>
        public const string PLAYER_CLICK = "PlayerClick";
        public const string PLAY_FIREWORKS = "Play_Fireworks";
        public const string STOP_FIREWORKS = "Stop_Fireworks";
        /// <summary>
        /// Themed music names; STOP_ALL_THEME_MUSIC is one stop name for the set, while cut-scene
        /// and menu music each have their own Stop_ constant.
        /// </summary>
        public const string MUSIC_AUSTRALIA = "Play_AustraliaMusic";
        public const string MUSIC_BRAZIL = "Play_BrazilMusic";
        public const string MUSIC_CHINA = "Play_ChinaMusic";
        public const string MUSIC_CUT_SCENE = "Play_CutSceneMusic";
        public const string MUSIC_JAPAN = "Play_JapanMusic";
        public const string MUSIC_KOREAN = "Play_KoreanMusic";
        public const string MUSIC_USA = "Play_USAMusic";
        public const string STOP_ALL_THEME_MUSIC = "Stop_AllThemeMusic";
        public const string STOP_CUT_SCENE_MUSIC = "Stop_CutSceneMusic";
        public const string MUSIC_MENU = "Play_MenuMusic";
        public const string STOP_MENU_MUSIC = "Stop_MenuMusic";
        /// <summary>
        /// These last two names carry no Play_ or Stop_ prefix.
        /// </summary>
        public const string SET_SOUND_VOLUME = "SoundLevel";
        public const string SET_MUSIC_VOLUME = "MusicLevel";
    }
}
