using ContactZoo.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        [Fact]
        public void J1_Boot_ReachesTheMainMenuThroughTheLoader()
        {
            World.Boot();
            Assert.Contains("MainSoundBank", AkSoundEngine.LoadedBanks);
            Assert.Contains("MusicMenu", AkSoundEngine.LoadedBanks);
            Assert.Equal(0.5f, AkSoundEngine.Rtpc["SoundLevel"]);
            Assert.Equal(0.5f, AkSoundEngine.Rtpc["MusicLevel"]);

            World.RunToScene(2);
            Assert.DoesNotContain("Play_MenuMusic", AkSoundEngine.PostedEvents);
            World.RunToScene(1);

            Assert.Equal("Play_MenuMusic", AkSoundEngine.PostedEvents[AkSoundEngine.PostedEvents.Count - 1]);
            Assert.True(World.Find<CreateProfilePanel>().gameObject.activeSelf);
            World.NoExceptions();
        }
    }
}
