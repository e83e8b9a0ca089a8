/*
 * Tests the map scene: sound and music buttons saved across a restart, music fading between map
 * and board, the upgrade panel stepping through six Zupers by swipe and arrows, the white Zuper's
 * skin swap, opening on the last map played with its camera and Facebook buttons, music switches
 * cut short, and click sounds that depend on whether effects are muted. Shown reads a named
 * object's activeSelf, and Sound is the SoundManager singleton.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
    static SoundManager Sound { get { return SoundManager.ins; } }

    static bool Shown(string name)
    {
        return Commands.Find(name).activeSelf;
    }

    // The map's sound buttons and icons, kept across runs; the music fades to the board's and back.
    [Fact]
    public void MapSoundSettingsAreKeptAndMusicFadesToTheBoardAndBack()
    {
        Do("click MusicButton Button.onClick", "click SoundButton Button.onClick");
        // An icon that is shown means its channel is muted; after the restart both sources are
        // still muted and both icons still shown.
        Assert.True(Shown("MusicIcon") && Shown("SoundIcon"));
        Restart();
        Assert.True(Sound.musicSource.mute && Sound.soundEffectSource.mute);
        Assert.True(Shown("MusicIcon") && Shown("SoundIcon"));
        Do("click MusicButton Button.onClick", "click SoundButton Button.onClick");
        Assert.False(Sound.musicSource.mute || Sound.soundEffectSource.mute || Shown("MusicIcon") || Shown("SoundIcon"));

        // Ten frames after entering the board the map music is still fading out, so its volume is
        // between the limits.
        Do("click Level_1 Button.onClick", "frames 10");
        Assert.Equal("mapMusic", Sound.musicSource.clip.name);
        Assert.InRange(Sound.musicSource.volume, 0.1f, 0.9f);
        Do("wait 2");
        Assert.Equal("gameboardMusic", Sound.musicSource.clip.name);
        Assert.Equal(1f, Sound.musicSource.volume);
        // Leaving through the pause menu and confirming brings the map music back on the green map
        // mixer group at full volume.
        Do("key Escape", "click BackToMapButton Button.onClick", "click YesButton Button.onClick", "wait 2");
        Assert.Equal("_MainMap", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("mapMusic", Sound.musicSource.clip.name);
        Assert.Equal(Sound.greenMapMixer, Sound.musicSource.outputAudioMixerGroup);
        Assert.Equal(1f, Sound.musicSource.volume);
    }

    // The panel's opening event, then mouse swipes and arrows through the six Zupers.
    [Fact]
    public void UpgradePanelStepsThroughTheSixZupers()
    {
        SkeletonAnimation helper = Find<SkeletonAnimation>("ZZHelper");
        Do("click ZuperUpgradePanel ZuperAnimationEventController.PlayAnimation");
        Assert.Equal("Startup", helper.AnimationName);
        Assert.Equal("Color_B", helper.Skeleton.Skin.Name);
        Do("wait 1");
        Assert.Equal("ZZShow", helper.AnimationName);

        // Dragging right to left moves the panel on to index 1, and the reverse drag brings it
        // back to 0.
        Do("mouse down 800 900", "mouse drag 500 900", "mouse up 300 900");
        Assert.Equal(1, UIMapController.ins.indexOfZuperInUpgradePanel);
        Do("mouse down 300 900", "mouse up 800 900");
        Assert.Equal(0, UIMapController.ins.indexOfZuperInUpgradePanel);

        List<string> skins = new List<string>();
        for (int i = 0; i < 6; i++)
        {
            Do("click ArrowRight Button.onClick");
            Assert.StartsWith("ZZShow", helper.AnimationName);
            skins.Add(helper.Skeleton.Skin.Name);
        }
        Do("click ArrowLeft Button.onClick");
        skins.Add(helper.Skeleton.Skin.Name);
        // Starting from Color_B, six right arrows come back to Color_B, so the panel cycles
        // through six skins, and one left arrow then goes back to Color_C.
        Assert.Equal(new[] { "Color_D", "Color_A", "Color_E", "Color_F", "Color_C", "Color_B", "Color_C" }, skins);
        // The Animator's triggers are compared in the order they were fired.
        Assert.Equal(new[] { "R2L", "R2L", "L2R", "R2L", "R2L", "R2L", "R2L", "R2L", "R2L", "L2R" }, Find<Animator>("ZuperUpgradePanel").triggers);
    }

    // The white Zuper shown on the panel swaps to its multicolour skin and back on its event; red does not.
    [Fact]
    public void WhiteZuperOnThePanelTogglesItsMultiColourSkin()
    {
        SkeletonAnimation helper = Find<SkeletonAnimation>("ZZHelper");
        Do("click ZuperUpgradePanel ZuperAnimationEventController.PlayAnimation", "wait 1.2");
        Assert.Equal("Color_B", helper.Skeleton.Skin.Name);
        // Three right arrows from Color_B reach Color_E, which then swaps with Color_Multi every
        // 0.6 seconds.
        Do("click ArrowRight Button.onClick", "click ArrowRight Button.onClick", "click ArrowRight Button.onClick", "wait 0.6");
        Assert.Equal("Color_Multi", helper.Skeleton.Skin.Name);
        Do("wait 0.6");
        Assert.Equal("Color_E", helper.Skeleton.Skin.Name);
        // A colour outside 1 to 6 changes nothing: the swap goes on.
        Do("click ZZHelper ZZHelperZoonyAnimation.StartAnimation 7", "wait 0.6");
        Assert.Equal("Color_Multi", helper.Skeleton.Skin.Name);
    }

    // The map opens on the last map played, camera there, with the Facebook state.
    [Fact]
    public void MapOpensOnTheLastMapPlayedWithItsCameraAndFacebookState()
    {
        Assert.True(Shown("FacebookLoginButton") && !Shown("FacebookLogoutButton"));
        PlayerInfoManager.ins.AddNewMap(1);
        // The last level played is set on map 2 and saved before the restart, so the map should
        // open there.
        PlayerInfoManager.ins.UpdateLastLevelPlayed(2, 6);
        PlayerInfoManager.ins.SaveLocalFile("LastLevelPlayed");
        Do("facebook alice", "click FacebookLoginButton Button.onClick", "frames 10");
        Restart();
        Assert.Equal(2, MapController.ins._mapNumber);
        Assert.Equal(new Vector3(0, 20, -10), Commands.Find("Main Camera").transform.position);
        Assert.True(!Shown("FacebookLoginButton") && Shown("FacebookLogoutButton"));
    }

    // A switch cut in by another: the volume is restored and the first fade stops for good.
    [Theory]
    [InlineData(5, false)]
    [InlineData(30, true)]
    public void MusicSwitchCutInByAnotherEndsOnTheLastOne(int frames, bool boardHeard)
    {
        // Map music is asked for a given number of frames after board music: after 5 frames the
        // board clip never started, and after 30 it did.
        Do("click SoundManager SoundManager.PlayGameBoardMusic", "frames " + frames, "click SoundManager SoundManager.PlayMapMusic");
        Assert.InRange(Sound.musicSource.volume, 0.85f, 1f);
        Do("wait 3");
        Assert.Equal(boardHeard ? new[] { "mapMusic", "gameboardMusic", "mapMusic" } : new[] { "mapMusic", "mapMusic" }, Sound.musicSource.played);
        Assert.Equal("mapMusic", Sound.musicSource.clip.name);
        Assert.Equal(1f, Sound.musicSource.volume);
    }

    // Mute first, then the click: a click is heard only while effects are audible, on the map and the board.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ToggleClicksAreHeardOnlyWhileEffectsAreAudible(bool board)
    {
        if (board)
            Do("click Level_1 Button.onClick", "frames 5");
        // Effects are muted first, so the music clicks in between are silent. Unmuting effects
        // plays clickOn, and the music click after it plays clickOff, which leaves music muted and
        // sound on.
        Do("click SoundButton Button.onClick", "click MusicButton Button.onClick", "click MusicButton Button.onClick",
            "click SoundButton Button.onClick", "click MusicButton Button.onClick");
        Assert.Equal(new[] { "clickOn" }, Sound.uiOpenAudio.played);
        Assert.Equal(new[] { "clickOff" }, Sound.uiCloseAudio.played);
        Assert.True(Shown("MusicIcon") && !Shown("SoundIcon"));
    }
}
