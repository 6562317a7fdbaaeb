/*
 * Checks where the VR camera rig ends up: SceneControl places it from the position and angle
 * stored in OpeningScene, the P key or a trigger action recentres it, and ChoiceRoom turns on its
 * own rig when it has to. Further tests cover the film projectors, the Hub's display of broken
 * rooms and LoadScenesAsync's log while it loads scenes in the background. Tests set state through
 * Host and the statics, then step time and check.
 */
using System.Linq;
using UnityEngine;
using Valve.VR;
using Xunit;

public class PlacementTests : SceneTest
{
    static Transform Rig => GameObject.Find("[CameraRig]").transform;

    /// <summary>
    /// Yaws the rig 40° and moves it off centre, up included, so recentring has position, height
    /// and angle to undo.
    /// </summary>
    static void Turned(Transform rig)
    {
        rig.rotation = Quaternion.Euler(0f, 40f, 0f);
        rig.position = new Vector3(1f, 0.5f, 2f);
    }

    // The head faces yaw 0 over the base position, the rig at baseHeight 0.
    static void AssertRecentred(Transform rig, Vector3 basePosition)
    {
        var head = rig.GetChild(0);
        // LerpAngle with t = 1 maps the 0..360 yaw onto -180..180, so 359.9 reads as -0.1 and
        // passes as near 0.
        Near(0f, Mathf.LerpAngle(0f, head.rotation.eulerAngles.y, 1f));
        Near(basePosition.x, head.position.x);
        Near(basePosition.z, head.position.z);
        Near(0f, rig.position.y);
    }

    [Fact]
    public void SceneControlPlacesTheRigWhereTheOpeningLeftIt()
    {
        OpeningScene.storedPlayerPos = new Vector3(2f, 0f, 3f);
        OpeningScene.storedPlayerAngle = 90f;
        Host.Load("ZoetropeRoom");
        Host.Frame();
        // A stored (2, 0, 3) at 90° should put the rig at (1.7, 0, 3) and the camera at yaw 90;
        // the small stored (0.1, 0, 0) at 30° must leave the rig exactly at the origin with
        // identity rotation.
        Near(0f, Vector3.Distance(new Vector3(1.7f, 0f, 3f), Rig.position));
        Near(90f, GameObject.Find("Camera").transform.rotation.eulerAngles.y);

        OpeningScene.storedPlayerPos = new Vector3(0.1f, 0f, 0f);
        OpeningScene.storedPlayerAngle = 30f;
        Host.Load("ZoetropeRoom");
        Host.Frame();
        Assert.Equal(Vector3.zero, Rig.position);
        Assert.Equal(Quaternion.identity, Rig.rotation);
    }

    [Fact]
    public void PAndTheTriggerRecentreThePlayer()
    {
        var start = new Vector3(0f, 0f, 1f);
        foreach (var scene in new[] { "Opening", "ZoetropeRoom" })
        {
            Host.Load(scene);
            Host.Frame();
            Turned(Rig);
            Host.Press(KeyCode.P);
            Host.Frame();
            AssertRecentred(Rig, start);
        }
        var control = Find<SceneControl>("SceneControl");
        Turned(Rig);
        // The trigger recentres at once, with no frame between the press and the check, and
        // Triggered follows press and release.
        Scenes.Trigger.Press(SteamVR_Input_Sources.RightHand);
        AssertRecentred(Rig, start);
        Assert.True(control.Triggered);
        Scenes.Trigger.Release(SteamVR_Input_Sources.RightHand);
        Assert.False(control.Triggered);

        var choice = Add<ChoiceRoom>();
        choice.myBase = Scenes.Rig();
        choice.myCam = choice.myBase.transform.GetChild(0).gameObject;
        choice.basePosition = new GameObject("Base").transform;
        choice.goDoIt = new SteamVR_Action_Boolean();
        choice.handType = SteamVR_Input_Sources.LeftHand;
        Host.Frame();
        Turned(choice.myBase.transform);
        choice.goDoIt.Press(SteamVR_Input_Sources.LeftHand);
        AssertRecentred(choice.myBase.transform, Vector3.zero);
        Assert.True(choice.Triggered);
        choice.goDoIt.Release(SteamVR_Input_Sources.LeftHand);
        Assert.False(choice.Triggered);
        Host.Load("Hub");
        // Once Hub has loaded, pressing either old action must log nothing that contains Trigger.
        Assert.DoesNotContain("Trigger", Logged(() => { control.goDoIt.Press(SteamVR_Input_Sources.RightHand); choice.goDoIt.Press(SteamVR_Input_Sources.LeftHand); }));
    }

    [Fact]
    public void ChoiceRoomSwitchesItsOwnRigOnWhenNoPlayerCameAlong()
    {
        // Starts from a reset Host, optionally adds a player rig, and reports whether ChoiceRoom
        // switched its own inactive rig on after one frame.
        bool RigOn(bool playerCameAlong)
        {
            Host.Reset();
            if (playerCameAlong) Scenes.Rig();
            var choice = Add<ChoiceRoom>();
            choice.myBase = new GameObject("OwnRig");
            choice.myBase.SetActive(false);
            choice.goDoIt = new SteamVR_Action_Boolean();
            Host.Frame();
            return choice.myBase.activeSelf;
        }
        Assert.True(RigOn(false));
        Assert.False(RigOn(true));
    }

    [Fact]
    public void FilmProjectorsStartOneAfterTheOther()
    {
        Host.Load("ZoetropeRoom");
        Host.Frame();
        Assert.Equal("Run", Find<Animator>("FilmProjectorLeft").state);
        Assert.Null(Find<Animator>("FilmProjectorRight").state);
        Host.Run(0.7f);
        Assert.Equal("Run", Find<Animator>("FilmProjectorRight").state);
    }

    [Fact]
    public void HubShowsTheDamageOfTheBrokenRooms()
    {
        // Sets both break flags, loads Hub, optionally marks allDone, and returns the shown status
        // objects joined by commas. Each broken room, or allDone, swaps its pole for the broken
        // one; a broken zoetrope alone shows WindDamage.
        string Shown(bool zoetropeBroken, bool burnRoomBroken, bool allDone = false)
        {
            Progress.ZTbreak = zoetropeBroken;
            Progress.BRBreak = burnRoomBroken;
            Host.Load("Hub");
            Find<Progress>("Progress").allDone = allDone;
            Host.Frame();
            Assert.Equal(zoetropeBroken || allDone, !GameObject.Find("ZTpole") && GameObject.Find("ZTpoleBroken"));
            Assert.Equal(burnRoomBroken || allDone, !GameObject.Find("BRpole") && GameObject.Find("BRpoleBroken"));
            return string.Join(",", new[] { "RoomOK", "WindDamage", "FireDamage", "RoomDestroyed" }.Where(n => GameObject.Find(n)));
        }
        Assert.Equal("RoomOK", Shown(false, false));
        Assert.Equal("WindDamage", Shown(true, false));
        Assert.Equal("FireDamage", Shown(false, true));
        Assert.Equal("RoomDestroyed", Shown(false, false, true));
    }

    [Fact]
    public void ScenesLoadInTheBackgroundOneAfterAnother()
    {
        bool activated = false;
        // Loading any registered scene sets activated, and the list holds a null between B and C.
        // Within 0.06 s only A has begun loading; within 0.3 s more A is done and B has begun, and
        // nothing has been activated.
        foreach (var scene in new[] { "A", "B", "C" }) Host.Register(scene, () => activated = true);
        Add<LoadScenesAsync>().Scenes2load = new[] { "A", "B", null, "C" };
        var log = Logged(() => Host.Run(0.06f));
        Assert.Contains("Loading Scene A", log);
        Assert.DoesNotContain("Scene B", log);
        log = Logged(() => Host.Run(0.3f));
        Assert.Contains("Done Loading A", log);
        Assert.Contains("Loading Scene B", log);
        Assert.DoesNotContain("Scene C", log);
        Assert.False(activated);
    }
}
