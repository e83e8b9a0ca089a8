using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class AnimationTests : GameTest
{
    /// <summary>
    /// Reads index [x, y] of the level's _map, so it only works once Board has opened level 1.
    /// </summary>
    static GameObject Cell(int x, int y) { return LevelController.ins._model._map[x, y]; }

    static string Anim(GameObject go, int track = 0)
    {
        // The result is null when that track has no entry. In these tests, track 1 is where blinks
        // show up.
        return go.GetComponent<SkeletonAnimation>().state.GetCurrent(track)?.Animation.Name;
    }

    /// <summary>Runs frames for that long; what each probe read each frame, repeats folded, comma-joined.</summary>
    static string[] Watch(float seconds, params Func<string>[] probes)
    {
        List<string>[] seen = probes.Select(p => new List<string>()).ToArray();
        // At 60 frames a second, Watch(12, ...) runs 720 frames.
        for (int i = 0; i < seconds * 60; i++)
        {
            Commands.Frames(1);
            for (int k = 0; k < probes.Length; k++)
            {
                string now = probes[k]();
                // A reading is kept only when it differs from the last kept one, so idle_1 held
                // for 90 frames followed by idle_2 gives "idle_1,idle_2". A return to an earlier
                // clip is kept again, which is how cycles show up as repeats.
                if (seen[k].Count == 0 || seen[k][seen[k].Count - 1] != now)
                    seen[k].Add(now);
            }
        }
        // A null reading, from an empty track, joins as an empty item.
        return seen.Select(l => string.Join(",", l)).ToArray();
    }

    /// <summary>What was seen, without the special idles.</summary>
    static string Plain(string seen)
    {
        // Turns "idle_1,special_1,special_2,idle_2" into "idle_1,idle_2". An idle on both sides of
        // the specials appears twice in a row, as in "idle_1,idle_1".
        return string.Join(",", seen.Split(',').Where(a => !a.StartsWith("special")));
    }

    /// <summary>
    /// Level 1 on the board; ZoonyBrown, or the zoony in the slime, given the three-idle category
    /// and no blinks before its Start chooses (a blink's end is a Complete too, and advances the cycle).
    /// </summary>
    ZoonyAnimation Board(bool slime = false)
    {
        // Opening level 1 and letting 5 frames pass puts the board in place before _map is read.
        Do("click Level_1 Button.onClick", "frames 5");
        // The slime variant takes the zoony at [4, 4] of _mapOfSlime; otherwise it takes the one
        // at [6, 4] of _map.
        ZoonyAnimation zoony = (slime ? LevelController.ins._model._mapOfSlime[4, 4] : Cell(6, 4)).GetComponent<ZoonyAnimation>();
        // Removing idleBase entry 1 leaves the idle category the summary names. The idle_1 to
        // idle_3 orders asserted below depend on it.
        zoony.idleBase.RemoveAt(1);
        // Clearing trackAnimation is why the first test finds this zoony's track 1 empty while the
        // zoony at [4, 6] still blinks.
        zoony.GetComponent<ZoonyTrackAnimation>().trackAnimation.Clear();
        return zoony;
    }

    static List<string> Played(string name)
    {
        // Holds the sound names in the order they were played; tests compare the whole list, so
        // every repeat counts.
        return Find<ZuperAnimation>(name).audioSource.played;
    }

    [Fact]
    public void ZoonyCyclesItsIdlesPlaysTheSpecialSequenceAndBlinks()
    {
        GameObject zoony = Board().gameObject;
        string seen = Watch(12, () => Anim(zoony))[0];
        // The special pair must play in order and be followed straight by an idle.
        Assert.Contains("special_1,special_2,idle_", seen);
        Assert.StartsWith("idle_1,idle_2,idle_3,idle_1,idle_2", Plain(seen));
        Assert.Null(Anim(zoony, 1));
        Assert.Equal("blink", Anim(Cell(4, 6), 1));
    }

    [Fact]
    public void SleepingZoonyPlaysOnlyItsSleepSequence()
    {
        Board();
        // Cell [2, 5] holds a sleeping zoony. The probe below joins tracks 0 and 1 with no
        // separator, and a null adds nothing.
        GameObject sleeper = Cell(2, 5);
        Assert.Equal("idle_1,wake_sleep_trans,sleepLoop", Watch(10, () => Anim(sleeper) + Anim(sleeper, 1))[0]);
        Assert.True(sleeper.GetComponent<ZoonyAnimation>().isSleeping);
        // Track 0 ends on a looping entry, so the sleep clip keeps playing instead of completing
        // into the idles.
        Assert.True(sleeper.GetComponent<SkeletonAnimation>().state.GetCurrent(0).Loop);
    }

    [Fact]
    public void StopFreezesAndNoPathShakesTheHeadThenResumesFromTheFirstIdle()
    {
        ZoonyAnimation zoony = Board();
        Do("wait 2.5", "click ZoonyBrown ZoonyAnimation.Stop");
        string frozen = Anim(zoony.gameObject);
        // Over the next 3 s the folded readings hold only the clip frozen by Stop, so nothing
        // advanced.
        Assert.Equal(frozen, Watch(3, () => Anim(zoony.gameObject))[0]);
        Do("click ZoonyBrown ZoonyAnimation.NoPathAnimation");
        // After shakeHead the expected order starts at idle_2 and then runs a full idle_1 to
        // idle_3.
        Assert.StartsWith("shakeHead,idle_2,idle_1,idle_2,idle_3", Plain(Watch(8, () => Anim(zoony.gameObject))[0]));
    }

    [Fact]
    public void OneIdleZoonyStillPlaysTheSpecialSequenceAfterStopsAndRestarts()
    {
        ZoonyAnimation zoony = Board();
        // Removing two clips from index 1 leaves idleBase[0] with a single idle clip.
        zoony.idleBase[0].zoonyIdleAnim.RemoveRange(1, 2);
        Do("wait 2");
        // Three Stop and ReStart pairs in a row; the special pair must still appear between idle_1
        // readings afterwards.
        for (int i = 0; i < 3; i++)
            Do("click ZoonyBrown ZoonyAnimation.Stop", "click ZoonyBrown ZoonyAnimation.ReStart");
        Assert.Contains("idle_1,special_1,special_2,idle_1", Watch(10, () => Anim(zoony.gameObject))[0]);
    }

    [Fact]
    public void SlimeSequenceRunsAndWrapsThenStopRestartsTheIdles()
    {
        ZoonyAnimation zoony = Board(true);
        Do("wait 2");
        zoony.StartSlimeZoonyAnimation();
        // The slime clips alternate and wrap back to slime_1 within 6 s.
        Assert.StartsWith("slime_1,slime_2,slime_1", Watch(6, () => Anim(zoony.gameObject))[0]);
        zoony.StopSlimeZoonyAnimation();
        Assert.StartsWith("idle_2,idle_1,idle_2", Plain(Watch(5, () => Anim(zoony.gameObject))[0]));
    }

    /// <summary>A looping entry stays for its random 1-2 s delay, over several of its loop ends.</summary>
    [Theory]
    [InlineData("idle_2", false, 1.6f)]
    [InlineData("slime_1", true, 1.2f)]
    public void LoopingEntryIsHeldUntilItsDelayRunsOut(string looping, bool slime, float held)
    {
        ZoonyAnimation zoony = Board();
        Do("wait 2");
        if (slime)
            zoony.StartSlimeZoonyAnimation();
        // The loop runs for at most 600 frames (10 s). It keeps going while nothing has matched
        // yet and stops on the first non-matching frame after a match. If looping never appears,
        // frames stays 0 and the range check fails.
        int frames = 0;
        for (int i = 0; i < 600 && (frames == 0 || Anim(zoony.gameObject) == looping); i++, Commands.Frames(1))
            frames += Anim(zoony.gameObject) == looping ? 1 : 0;
        // frames / 60 converts to seconds: 96 frames is 1.6 s, the idle_2 lower bound once the
        // 0.05 s slack is taken off.
        Assert.InRange(frames / 60f, held - 0.05f, 2.45f);
    }

    [Fact]
    public void SpecialSequenceWrapsAndItsTimerWaitsForTheNextIdle()
    {
        ZoonyAnimation zoony = Board();
        string specials = "";
        float frozen = -1;
        // Runs up to 1800 frames, stopping once the special numbers read 12121, meaning the pair
        // has wrapped back to special_1 twice.
        for (int i = 0; i < 30 * 60 && specials != "12121"; i++)
        {
            string before = Anim(zoony.gameObject);
            Commands.Frames(1);
            string now = Anim(zoony.gameObject);
            // Substring(8) skips the eight characters of "special_" and keeps the digit.
            if (now != before && now.StartsWith("special"))
                specials += now.Substring(8);
            // While special_2 stays on from one frame to the next, timer must equal its previous
            // value. frozen is refreshed after this check, every frame.
            if (now == "special_2" && before == "special_2")
                Assert.Equal(frozen, zoony.timer);
            frozen = zoony.timer;
            if (before == "special_2" && now != before)
                Assert.InRange(zoony.timer, 2.9f, 6f);
        }
        Assert.Equal("12121", specials);
    }

    [Fact]
    public void MovementPicksAndMirrorsTheWalkClipsAndFootEventsPlayFootsteps()
    {
        ZoonyAnimation zoony = Board();
        ZoonyMovementAnimation movement = zoony.GetComponent<ZoonyMovementAnimation>();
        SkeletonAnimation skeleton = zoony.GetComponent<SkeletonAnimation>();
        Do("wait 2", "click ZoonyBrown ZoonyAnimation.Stop");
        // Each tuple holds a direction, its clip and FlipX. Directions 0 and 1 both use
        // walk_right, with 1 mirrored; 9 falls back to idle_1 unmirrored. Repeating 1 after 2
        // checks that the mirror is set again.
        foreach ((int direction, string clip, bool flip) in new[] { (1, "walk_right", true), (0, "walk_right", false), (2, "walk_up", false), (1, "walk_right", true), (3, "walk_down", false), (9, "idle_1", false) })
        {
            movement.SetAnimation(direction);
            Assert.Equal(clip, Anim(zoony.gameObject));
            Assert.Equal(flip, skeleton.skeleton.FlipX);
        }
        movement.SetAnimation(1);
        Do("wait 0.5");
        // Half a second of walk_right plays one right and one left footstep, in that order.
        Assert.Equal(new[] { "rightFootMove", "leftFootMove" }, movement.audioSource.played);
        movement.SetAnimation(-1);
        // After -1, FlipX is true, as direction 1 left it.
        Assert.True(skeleton.skeleton.FlipX);
    }

    [Fact]
    public void ZupersPlayTheirSlideSoundsAndTheWhiteOneItsReleaseSound()
    {
        Board();
        Do("wait 1");
        foreach (string zuper in new[] { "ZZ_Red", "ZZ_Blue", "ZZ_Green", "ZZ_White" })
        {
            Assert.Equal(new[] { "zuperSlideIn" }, Played(zuper));
            SkeletonAnimation skeleton = Find<SkeletonAnimation>(zuper);
            // Each Zuper gets ZuperRelease, with SlideOut queued behind it on track 0.
            skeleton.AnimationState.SetAnimation(0, "ZuperRelease", false);
            skeleton.AnimationState.AddAnimation(0, "SlideOut", false, 0);
        }
        Do("wait 2");
        // Only ZZ_White adds whiteZuper between the two slide sounds.
        Assert.Equal(new[] { "zuperSlideIn", "whiteZuper", "zuperSlideOut" }, Played("ZZ_White"));
        Assert.Equal(new[] { "zuperSlideIn", "zuperSlideOut" }, Played("ZZ_Red"));
    }

    /// <summary>With the sound effects off on the map, footsteps and Zuper sounds stay silent.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void EffectsMutedSilenceFootstepsAndZuperSounds(bool muted)
    {
        if (muted)
            Do("click SoundButton Button.onClick");
        ZoonyAnimation zoony = Board();
        // Direction 2 is walk_up, held for 0.5 s, which gives footsteps when not muted.
        Do("wait 2", "click ZoonyBrown ZoonyAnimation.Stop", "click ZoonyBrown ZoonyMovementAnimation.SetAnimation 2", "wait 0.5");
        Find<SkeletonAnimation>("ZZ_White").AnimationState.SetAnimation(0, "ZuperRelease", false);
        Do("wait 1");
        Assert.Equal(muted, zoony.GetComponent<ZoonyMovementAnimation>().audioSource.played.Count == 0);
        // Unmuted, ZZ_White plays 2 sounds, its slide-in and its release; muted, it plays none.
        Assert.Equal(muted ? 0 : 2, Played("ZZ_White").Count);
    }

    [Fact]
    public void ObjectIdlesPlayOnTheMap()
    {
        // No level is opened here; the map's Tree and Bush are sampled side by side for 12 s.
        string[] seen = Watch(12, () => Anim(Commands.Find("Tree")), () => Anim(Commands.Find("Bush")));
        Assert.Contains("special_1,special_2,idle_", seen[0]);
        Assert.StartsWith("idle_1,idle_2,idle_3,idle_1,idle_2,idle_3", seen[1]);
        Assert.DoesNotContain("special", seen[1]);
    }

    [Fact]
    public void AnimationStackLoopsItsStagesAndSwitchColorsCyclesItsSkins()
    {
        // Over 7.4 s the stack runs Startup, ZZShow, End twice and begins a third round, while the
        // skins run Color_A to Color_F and Color_Multi, then wrap.
        string[] seen = Watch(7.4f, () => Anim(Commands.Find("ZuperShowcase")), () => Find<SkeletonAnimation>("ColorSwitcher").skeleton.Skin.Name);
        Assert.Equal("Startup,ZZShow,End,Startup,ZZShow,End,Startup", seen[0]);
        Assert.StartsWith("Color_A,Color_B,Color_C,Color_D,Color_E,Color_F,Color_Multi,Color_A,Color_B", seen[1]);
    }

    [Fact]
    public void SmallBehavioursDoWhatTheirCommentsSay()
    {
        Do("frames 60", "show Debug");
        // 16.7 ms is 1000 / 60.
        Assert.Contains("GUI label \"16.7 ms (60 fps)\"", Log);
        Assert.Contains("1080 X 1920", Log);
        Assert.Equal(1, Commands.Find("Effects").transform.childCount);
        Do("click Sparkle Transform.SetParent Canvas");
        // Once Sparkle, the only child of Effects, moves under Canvas, Find("Effects") throws.
        Assert.Throws<ArgumentException>(() => Commands.Find("Effects"));

        Board();
        // Two BigHook clicks leave the big button shown and the small one hidden; one SmallHook
        // click then shows the small one.
        Do("click HookTutorial HookButtonTutorial.BigHook", "click HookTutorial HookButtonTutorial.BigHook");
        Assert.True(Commands.Find("BigHookButton").activeSelf);
        Assert.False(Commands.Find("SmallHookButton").activeSelf);
        Do("click HookTutorial HookButtonTutorial.SmallHook", "click SpecialZoonies SpecialZoonies.ClickOnSpecialZoonies G");
        Assert.True(Commands.Find("SmallHookButton").activeSelf);
        Assert.Contains("Color : G", Log);
    }

    /// <summary>
    /// The camera follows a drag; released more than 50 pixels from the last held point it flies
    /// on, slowing, and stops once initSmooth (1 s) has run down; a short release just stops.
    /// </summary>
    [Theory]
    [InlineData(740, true)]
    [InlineData(660, false)]
    public void CameraDragsAndAFlickSlowsToAStop(int release, bool flick)
    {
        Transform camera = Commands.Find("Main Camera").transform;
        Do("mouse down 540 960", "mouse drag 640 960");
        // Dragging 100 px right from the centre moves the camera by -100/192. That matches a
        // ScreenToWorldPoint scale of 1/192, for example orthographicSize 5 on a screen 1920 px
        // high.
        Assert.Equal(-100 / 192f, camera.position.x, 3);
        Assert.Equal(0, camera.position.y, 3);
        // Released at 740, the pointer is 100 px past the last held point of 640, which is over 50
        // and counts as a flick; released at 660 it is only 20 px past.
        Do("mouse up " + release + " 960");
        float x = camera.position.x;
        Do("frames 1");
        Assert.Equal(flick, camera.position.x < x);
        float step = x - camera.position.x;
        Do("wait 0.5");
        x = camera.position.x;
        Do("frames 1");
        // Half a second later a flick still moves the camera, but by at most 60% of its first
        // step. A plain release has step 0, so the range collapses to exactly 0.
        Assert.InRange(x - camera.position.x, flick ? 0.0001f : 0, step * 0.6f);
        Do("wait 0.6");
        x = camera.position.x;
        Do("wait 1");
        // About 1.1 s after release, past initSmooth, the camera stays put for a further second.
        Assert.Equal(x, camera.position.x);
    }
}
