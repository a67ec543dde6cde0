// Jobs 3 to 9: moving by swipe with either controller, doors by colour, battery, booster, illuminator, crumbs increaser.
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    /// <summary>
    /// The same path runs with animated false and true, passed through Play to Scene.Build.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SwipesRollAlongCorridorsSpendingEnergyAndWallsBlock(bool animated)
    {
        Play(0, animated);
        Swipes("w");
        // West of the start is a wall. The cube stays on (1,1), and the charge stays at 60, so a
        // blocked swipe costs nothing.
        AssertCell(1, 1);
        Assert.Equal(60, scene.cube.charge);
        Swipes("n");
        AssertCell(1, 4);
        // Three cells rolled north cost three units: 60 − 3 = 57.
        Assert.Equal(57, scene.cube.charge);
        // Cell (1,4) sits at world (0, 0, 3), so in this level world x and z are the grid
        // coordinates minus 1.
        Assert.Equal(new Vector3(0, 0, 3), scene.cube.transform.position);
        // A drag south held until the cube rests against the wall, then released: the cube stays.
        scene.Swipe('s', 76);
        AssertCell(1, 1);
        Swipes("ne");
        AssertCell(3, 2);
        Assert.Contains("[sound] Steps", Printed);
        Assert.Contains("[particles Crumbs] emitting", Printed);
        // The text from the last crumbs line onward must start with "stopped", so the trail ends
        // after the move.
        Assert.StartsWith("[particles Crumbs] stopped", Printed.Substring(Printed.LastIndexOf("[particles Crumbs]")));
    }

    [Fact]
    public void DoorOpensOnlyForItsColour()
    {
        Play();
        // The second "n" meets a door of another colour. The cube stays on (1,4), the wrong-colour
        // line prints, and no door animation plays.
        Swipes("nn");
        AssertCell(1, 4);
        Assert.Contains(Line("DoorWrongColor1"), Printed);
        Assert.DoesNotContain("openDoor", Printed);
        Swipes("een");
        // The eastern route reaches (7,7), where a door's open animation plays.
        AssertCell(7, 7);
        Assert.Contains("[anim Door(Clone)] openDoor", Printed);
    }

    [Fact]
    public void BatteryRechargesUpToTheCapAndRecoloursCubeAndUi()
    {
        Play();
        Swipes("ne");
        // The battery on (3,2) sets the cube to Teal. The charge reads 60 after cells were rolled
        // to get there, so the refill tops up to 60 and goes no higher.
        Assert.Equal(CellColorEnum.Teal, scene.cube.color);
        Assert.Equal(60, scene.cube.charge);
        Assert.Contains("[sound] Recolor", Printed);
        Assert.Equal(ColorManager.instance.colors[(int)CellColorEnum.Teal], Label("PlayButton").color);
        Assert.False(scene.cube.discharged);
    }

    [Fact]
    public void BoosterSpeedsUpForAWhileAndASecondOneIsRefused()
    {
        // Play(1) stores SAVED_LEVEL 1 before the launch, so level 1 loads.
        Play(1);
        Swipes("nn");
        Assert.True(scene.control.IsBoosted);
        Assert.Contains(Line("FirstBooster"), Printed);
        // Picking up a second booster while boosted prints the refusal line.
        scene.cube.PickUpBooster();
        Assert.Contains(Line("BoosterAlreadyHave"), Printed);
        // Ten seconds of engine time end the boost.
        Engine.Run(10);
        Assert.False(scene.control.IsBoosted);
    }

    [Fact]
    public void IlluminatorIsKeptOnceAndADoubleTapLightsTheChandelier()
    {
        Play(1);
        Swipes("n");
        Assert.Equal(1, SaveManager.Instance.IlluminatorCount);
        Assert.True(scene.cube.lampIndicator.enabled);
        Assert.Contains(Line("IlluminatorPickedUp2"), Printed);
        // A second pickup is refused, and the count stays at 1.
        scene.cube.PickUpIlluminator();
        Assert.Equal(1, SaveManager.Instance.IlluminatorCount);
        Assert.Contains(Line("IlluminatorAlreadyHave"), Printed);
        // The double tap spends the illuminator, lights the chandelier and turns off the
        // indicator. The light is off again after 12 seconds.
        scene.DoubleTap();
        Assert.True(scene.cube.chandelierLight.enabled);
        Assert.Equal(0, SaveManager.Instance.IlluminatorCount);
        Assert.False(scene.cube.lampIndicator.enabled);
        Engine.Run(12);
        Assert.False(scene.cube.chandelierLight.enabled);
    }

    [Fact]
    public void IlluminatorDoesNotBringBackTheFirstBatteryLine()
    {
        // The pref is written before Play, so the save starts with it. The test then expects no
        // BatteryPickedUp line when the cube turns blue.
        PlayerPrefs.SetInt(PrefsTags.FIRST_BATTERY, 0);
        Play(1);
        Swipes("nn");
        Assert.Equal(CellColorEnum.Blue, scene.cube.color);
        Assert.DoesNotContain(Line("BatteryPickedUp"), Printed);
    }

    [Fact]
    public void CrumbsIncreaserLengthensTheTrailAndKeepsIt()
    {
        Play();
        float before = scene.cube.crumbs.startLifetime;
        Swipes("neen");
        // The trail lifetime grows by the game's crumbsIncrease and is written to CRUMBS_LENGTH,
        // so a later Launch on the same prefs file can read it back.
        Assert.Equal(before + scene.game.crumbsIncrease, scene.cube.crumbs.startLifetime);
        Assert.Equal(scene.cube.crumbs.startLifetime, PlayerPrefs.GetFloat(PrefsTags.CRUMBS_LENGTH));
        Assert.Contains(Line("CrumbsEncreaserPickedUp1"), Printed);
    }
}
