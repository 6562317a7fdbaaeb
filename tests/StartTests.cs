/*
 * Covers the opening scene and the game reset. Dirty fills every Progress field with non-default
 * values, and AssertCleared demands defaults again, with bearIsDead holding six false entries.
 * Every reset path is therefore checked against the same dirty state.
 */
using UnityEngine;
using Valve.VR;
using Xunit;

public class StartTests : SceneTest
{
    static void Dirty()
    {
        Progress.ZTbreak = Progress.ZTscrLeftDown = Progress.ZTscrRightDown = Progress.BRBreak = true;
        Progress.ZTspeed = Progress.ZTleverPos = Progress.ZTtimePassed = Progress.BRtimePassed = 5f;
        Progress.BearCount = 3;
        Progress.bearIsDead.AddRange(new[] { true, true, true, false, false, false });
    }

    static void AssertCleared()
    {
        Assert.False(Progress.ZTbreak || Progress.ZTscrLeftDown || Progress.ZTscrRightDown || Progress.BRBreak);
        Assert.Equal(0f, Progress.ZTspeed + Progress.ZTleverPos + Progress.ZTtimePassed + Progress.BRtimePassed);
        Assert.Equal(0, Progress.BearCount);
        // new bool[6] requires the reset to leave six entries, all false, not an empty list.
        Assert.Equal(new bool[6], Progress.bearIsDead);
    }

    [Fact]
    public void OpeningAndProgressResetClearProgress()
    {
        Host.Load("Opening");
        var resetGame = new GameObject("ResetGame");
        var tagged = new GameObject("Old") { tag = "Reset" };
        Dirty();
        // The first frame of Opening must clear Progress and destroy objects tagged Reset.
        // ResetGame survives that frame and is gone within a second.
        Host.Frame();
        AssertCleared();
        Assert.False(tagged);
        Assert.True(resetGame);
        Host.Run(1f);
        Assert.False(resetGame);

        // The list is emptied first because AddRange appends, and the earlier reset left six
        // entries in it.
        Progress.bearIsDead.Clear();
        Dirty();
        Add<ProgressReset>();
        Host.Frame();
        AssertCleared();
    }

    [Fact]
    public void OpeningTriggerStoresPlacementAndLoadsOnceThroughItsOwnLoader()
    {
        int loads = 0;
        Host.Register("BurnRoom", () => loads++);
        Host.Load("Opening");
        // myLoadLevel is set to null, yet the load must still happen. A left-hand press loads
        // nothing, and two right-hand presses load BurnRoom only once.
        Find<OpeningScene>("Opening").myLoadLevel = null;
        GameObject.Find("Camera").transform.localRotation = Quaternion.Euler(0f, 30f, 0f);
        Host.Frame();
        Scenes.Trigger.Press(SteamVR_Input_Sources.LeftHand);
        Host.Frame();
        Assert.Equal(0, loads);
        for (int i = 0; i < 2; i++)
        {
            Scenes.Trigger.Press(SteamVR_Input_Sources.RightHand);
            Host.Frame();
        }
        Assert.Equal(1, loads);
        // The camera's 30 degree yaw is stored as storedPlayerAngle, and storedPlayerPos is
        // expected at (-0.3, 0, 1).
        Near(30f, OpeningScene.storedPlayerAngle);
        Near(0f, Vector3.Distance(new Vector3(-0.3f, 0f, 1f), OpeningScene.storedPlayerPos));
    }

    [Fact]
    public void ResetKeyDestroysPlayerAndLoadsOpeningOnce()
    {
        int loads = 0;
        Host.Register("Opening", () => loads++);
        var reset = Add<GameReset>();
        reset.myPlayer = new GameObject("Player");
        // DontDestroyOnLoad keeps GameReset alive across the load it starts. Three R presses give
        // one load, and the player object is destroyed.
        Object.DontDestroyOnLoad(reset.gameObject);
        Host.Frame();
        for (int i = 0; i < 3; i++)
        {
            Host.Press(KeyCode.R);
            Host.Frame();
        }
        Assert.Equal(1, loads);
        Assert.False(reset.myPlayer);
    }
}
