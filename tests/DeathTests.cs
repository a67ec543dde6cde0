// Jobs 10 to 14, 17, 22, 23: discharge and the death dialog's choices, the lantern offer, rating, UI colour, analytics.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// GameTest gives each test a new temporary PlayerPrefs file and captures the console, so every
/// Printed check sees only this test's output.
/// </summary>
public class DeathTests : GameTest
{
    [Fact]
    public void DischargeOpensTheDeathDialogWithBothOffers()
    {
        Play();
        // With the charge forced to 1, the swipe north from the start cell (1,1) costs the last
        // unit. In PlayTests a full charge rolls north to (1,4).
        Discharge('n');
        Assert.Equal(0, scene.cube.charge);
        Assert.True(scene.cube.discharged);
        Assert.False(scene.game.IsGameRunning());
        Assert.Contains("[anim UI] game_loose_in", Printed);
        Assert.Contains("[anim Cube] discharged", Printed);
        Assert.True(scene.ui.AdsButton.gameObject.activeSelf);
        Assert.True(scene.ui.ShareButton.gameObject.activeSelf);
        Assert.True(scene.ui.RechargeTitle.activeSelf);
        Assert.Contains("[analytics] event Game Over / Death", Printed);
        // The death stops the game, so this second swipe must leave the cube on (1,2), the one
        // cell it reached before running out.
        Swipes("n");
        AssertCell(1, 2);
    }

    [Fact]
    public void RestartReloadsTheLevel()
    {
        Play();
        // "ne" ends on the battery cell (3,2), as in PlayTests. The check after the restart that
        // (3,2) again holds a Battery shows the level is built anew rather than kept.
        Swipes("ne");
        Engine.Run(3.1f);
        Discharge('e');
        // From (3,2) the last unit carries the cube one cell east, to (4,2).
        AssertCell(4, 2);
        scene.Press("OnRestartButtonClick");
        Assert.Contains("[anim UI] game_loose_out", Printed);
        Assert.True(scene.game.IsGameRunning());
        // Back in column 1 after the restart, the start column of this level.
        Assert.Equal(1, scene.control.coordinates.x);
        Assert.NotNull(scene.game.currentMaze.GetCell(new IntVector2(3, 2)).GetComponentInChildren<Battery>());
        // Line looks up the localised text for the key, so this passes in whatever language is
        // active.
        Assert.Contains(Line("OnLevelLoaded1"), Printed);
    }

    [Fact]
    public void WatchingAnAdRevivesTheCube()
    {
        Play();
        Discharge('n');
        scene.Press("OnAdsButtonClick");
        // Time is advanced before the checks, so the revival may arrive after the ad rather than
        // on the press.
        Engine.Run(1.1f);
        Assert.Contains("[ad] rewardedVideo", Printed);
        Assert.False(scene.cube.discharged);
        Assert.True(scene.game.IsGameRunning());
        Assert.Contains("[analytics] event Ads / Ressurect", Printed);
        Swipes("n");
        // Going further north than (1,2) shows the revived cube moves again.
        Assert.True(scene.control.coordinates.z > 2);
    }

    [Fact]
    public void SharingRevivesOnceADay()
    {
        Play();
        Discharge('n');
        scene.Press("OnShareButtonClick");
        Assert.Contains("[intent] action=android.content.Intent.ACTION_SEND type=text/plain", Printed);
        // Sharing does not revive at once. The cube stays discharged until the 3.1 seconds below
        // have run.
        Assert.True(scene.cube.discharged);
        Engine.Run(3.1f);
        Assert.False(scene.cube.discharged);
        // ToString("MM/dd/yyyy") puts the current culture's date separator in place of "/". The
        // expected value matches only if the game formats the date the same way.
        Assert.Equal(DateTime.Now.ToString("MM/dd/yyyy"), PlayerPrefs.GetString(PrefsTags.SAVED_SHARE_DATA));
        Engine.Run(3.1f);
        // A second death on the same day. The share offer is hidden, and the ads button is left
        // alone at x 0.
        Discharge('s');
        Assert.True(scene.cube.discharged);
        Assert.False(scene.ui.ShareButton.gameObject.activeSelf);
        Assert.True(scene.ui.AdsButton.gameObject.activeSelf);
        Assert.Equal(0, scene.ui.AdsButton.localPosition.x);
    }

    [Fact]
    public void LanternOfferGivesABoosterAndAnIlluminatorForAnAd()
    {
        Play();
        // The lantern offer appears as soon as play starts, with no swipe.
        Assert.Contains("[anim UI] get_lantern_in", Printed);
        scene.Press("GetLanternButtonClick");
        Assert.Contains("[anim UI] get_lantern_out", Printed);
        Engine.Run(1.1f);
        // After the delay, one illuminator is saved and the booster is active.
        Assert.Equal(1, SaveManager.Instance.IlluminatorCount);
        Assert.True(scene.control.IsBoosted);
        Assert.Contains("[analytics] event Ads / Reward", Printed);
    }

    [Fact]
    public void RateOpensTheStorePage()
    {
        // Launch without Play, so the rate button is pressed from the start screen.
        Launch();
        scene.Press("OnRateButtonClick");
        // Only the store-link prefix is checked. The id after it is not compared.
        Assert.Contains("[url] market://details?id=", Printed);
        Assert.Contains("[analytics] event Buttons / Rate", Printed);
    }

    [Fact]
    public void QuietColourChangeRecoloursTheUiWithoutTheBatterySound()
    {
        Launch();
        // The second argument true is what the test expects to skip the sound. PlayTests shows a
        // battery recolour prints "[sound] Recolor".
        ColorManager.instance.SetCurrentColor(CellColorEnum.Pink, true);
        Assert.Equal(ColorManager.instance.colors[(int)CellColorEnum.Pink], Label("RestartButton").color);
        Assert.Equal(ColorManager.instance.colors[(int)CellColorEnum.Pink], Label("Narrator").color);
        Assert.DoesNotContain("[sound] Recolor", Printed);
    }

    [Fact]
    public void AnalyticsRecordButtonsAndLevels()
    {
        Play();
        Assert.Contains("[analytics] event Buttons / Start / button / 1", Printed);
        Assert.Contains("[analytics] event Level number / level 0 / levels / 0", Printed);
        Assert.Contains("[analytics] screen Game Screen", Printed);
    }
}
