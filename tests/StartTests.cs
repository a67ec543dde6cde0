// Jobs 1, 2, 15, 16, 18: the intro, starting a level, solving mazes and the progress kept between runs.
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// Plays the game through its shared test helpers: launching, pressing named buttons, swiping with
/// compass letters and advancing the engine clock. Each test then checks the log collected in
/// Printed for sound, animation and narration entries, along with scene state and PlayerPrefs.
/// Launch is called again in the last test while saved prefs are still expected to hold, which is
/// how persistence between runs is checked.
/// </summary>
public class StartTests : GameTest
{
    [Fact]
    public void IntroWalksInThenTheMenuAppearsWithMusicAndAds()
    {
        Launch();
        Assert.True(scene.menuShown);
        int steps = Printed.IndexOf("[sound] Steps");
        // Passes only if the steps sound is logged before the menu animation; a missing menu entry
        // gives -1 and the range check fails.
        Assert.InRange(steps, 0, Printed.IndexOf("[anim UI] main_menu_in"));
        Assert.Contains("[sound] Sci-Fi Dark Ambient", Printed);
        Assert.True(Advertisement.isInitialized);
        Assert.Equal(Line("PlayButton"), Label("PlayButton").text);
        Assert.False(scene.game.IsGameRunning());
    }

    [Fact]
    public void StartButtonBeginsLevelOneWithNarrationAndLaterASwipeHint()
    {
        Play();
        Assert.True(scene.game.IsGameRunning());
        // Level numbers are zero-based, so the first level is 0.
        Assert.Equal(0, scene.game.LevelNumber);
        AssertCell(1, 1);
        Assert.Contains("[anim EntranceDoor] closeDoor", Printed);
        Assert.Equal(CameraStateEnum.FollowTheCube, scene.cameraController.cameraState);
        Assert.Contains(Line("FirstStart1"), Printed);
        Assert.Contains(Line("FirstStart6"), Printed);
        Assert.DoesNotContain("swipe_tutorial", Printed);
        // The swipe hint is absent right after the start and appears only once the engine has run
        // 31 more.
        Engine.Run(31);
        Assert.Contains("[anim Tutorial] swipe_tutorial", Printed);
    }

    [Fact]
    public void NoSwipeHintOnceTheCubeHasMoved()
    {
        Play();
        // A single move north before the same wait is enough to keep the hint from appearing.
        Swipes("n");
        Engine.Run(31);
        Assert.DoesNotContain("swipe_tutorial", Printed);
    }

    [Fact]
    public void SolvedMazeSavesProgressAndTheNextLevelWalkStartsIt()
    {
        Play();
        Swipes("neenn");
        Assert.Contains("[anim UI] game_win_in", Printed);
        Assert.False(scene.game.IsGameRunning());
        // The saved level is the index of the next level, 1 after finishing level 0.
        Assert.Equal(1, PlayerPrefs.GetInt(PrefsTags.SAVED_LEVEL));
        Assert.Equal((int)CellColorEnum.Teal, PlayerPrefs.GetInt(PrefsTags.SAVED_COLOR));
        scene.Press("OnNextLevelButtonClick");
        Assert.Equal(1, scene.game.LevelNumber);
        Assert.True(scene.game.IsGameRunning());
        AssertCell(1, 1);
        Assert.Contains(Line("FirstStartSecondLevel1"), Printed);
        Assert.DoesNotContain("background_in", Printed);
        Swipes("nnnn");
        Assert.Contains(Line("DoorRightColor"), Printed);
        scene.Press("OnNextLevelButtonClick");
        Assert.Contains("[anim UI] background_in", Printed);
        // The shown label is one-based, so it reads 3 while the game is on level index 2.
        Assert.Contains(Line("LevelNumber") + "3", Printed);
        Swipes("n");
        AssertCell(1, 3);
    }

    [Fact]
    public void LastLevelEndsTheGame()
    {
        // Starts at level index 2; solving it shows the end screen instead of the win screen.
        Play(2);
        Swipes("nnseesnn");
        Assert.Contains("[anim UI] game_end_in", Printed);
        Assert.DoesNotContain("game_win_in", Printed);
        Assert.Equal(1, PlayerPrefs.GetInt(PrefsTags.GAME_PASSED));
        scene.Press("OnClickEndGameButton");
        Assert.Contains("[anim UI] game_end_out", Printed);
    }

    [Fact]
    public void ProgressColourIlluminatorAndFirstLinesLastAcrossRuns()
    {
        Play();
        scene.Press("GetLanternButtonClick");
        Engine.Run(1.1f);
        Swipes("neenn");
        Launch();
        int before = Printed.Length;
        scene.Press("OnStartButtonClick");
        // Only the log text after the second start is checked, because the first run's narration
        // is still in Printed.
        string second = Printed.Substring(before);
        Assert.Equal(1, scene.game.LevelNumber);
        Assert.Equal(CellColorEnum.Teal, scene.cube.color);
        Assert.Equal(1, SaveManager.Instance.IlluminatorCount);
        Assert.True(scene.cube.lampIndicator.enabled);
        Assert.DoesNotContain(Line("FirstStart1"), second);
        Assert.DoesNotContain("get_lantern_in", second);
    }
}
