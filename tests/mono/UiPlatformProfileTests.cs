using main;
using Xunit;

namespace tests.mono
{
    public class UiPlatformProfileTests
    {
        // The stand-in player is a Linux player, which the profile takes for a desktop.
        [Fact]
        public void DesktopProfileAnswersPanelsAndSkillKeyLabels()
        {
            UiPlatformProfile.Initialize(false);
            Assert.True(UiPlatformProfile.IsDesktop);
            Assert.True(UiPlatformProfile.UsePcHotbar);
            // The joystick panel is matched without regard to case and is off on a desktop.
            Assert.False(UiPlatformProfile.IsPanelEnabled("joystickpanel_scene"));
            Assert.True(UiPlatformProfile.IsPanelEnabled("BagPanel_Main"));
            Assert.True(UiPlatformProfile.IsPanelEnabled(null));

            Assert.Equal("RMB / 0", UiPlatformProfile.GetSkillBindingLabel(0, 0));
            Assert.Equal("7", UiPlatformProfile.GetSkillBindingLabel(2, 7));
            Assert.Equal(string.Empty, UiPlatformProfile.GetSkillBindingLabel(0, 10));
            // Slot set 5 labels only its slots 9 to 11, as F1 to F3.
            Assert.Equal("F3", UiPlatformProfile.GetSkillBindingLabel(5, 11));
            Assert.Equal(string.Empty, UiPlatformProfile.GetSkillBindingLabel(5, 1));
        }
    }
}
