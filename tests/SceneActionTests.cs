/*
 * Exercises the small scene scripts one at a time. Each test builds bare GameObjects with Add,
 * wires the script's public fields to them, and drives it by direct calls, SendMessage or Host
 * time. It then checks animator states, audio play counts, active flags and destroyed objects.
 * Timed behaviours are checked on both sides of their delay, first just short of it and then just
 * past it, so changing a delay fails one of the two asserts. xUnit builds a new instance per test,
 * so each test starts from the SceneTest constructor's reset.
 */
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Video;
using Valve.VR;
using Valve.VR.InteractionSystem;
using Xunit;

public class SceneActionTests : SceneTest
{
    [Fact]
    public void HatchDoorOpensTheChoiceBoxWhenItsAnimationEnds()
    {
        var door = Add<Animator>("Door");
        // HatchDoorAnimDone hangs on the door's Open state, and the test parents HDanimDoneDoStuff
        // under the door before the state is played.
        door.AddBehaviour("Open", new HatchDoorAnimDone());
        var doStuff = Add<HDanimDoneDoStuff>("Child");
        doStuff.transform.parent = door.transform;
        var box = Add<Animator>("Box");
        var sound = Add<AudioSource>("Sound");
        doStuff.objWithAnimation = box.gameObject;
        doStuff.objWithSound = sound.gameObject;
        // The door is in Open for one frame and then leaves it. The box must still be untouched
        // 4.9 s later and opened by 5.1 s, which brackets a delay of about 5 s.
        door.Play("Open");
        Host.Frame();
        door.Play("Idle");
        Host.Run(4.9f);
        Assert.Null(box.state);
        Host.Run(0.2f);
        Assert.Equal("OpenChoiceBox", box.state);
        Assert.True(sound.isPlaying);

        // ImDone turns off the handle's ParentConstraint. The second call, on a handle with no
        // constraint, must not throw, since an exception would fail the test.
        var talks = Add<HatchDoorTalks>();
        var handle = Add<ParentConstraint>("Handle");
        handle.constraintActive = true;
        talks.myHandle = handle.gameObject;
        talks.ImDone();
        Assert.False(handle.constraintActive);
        talks.myHandle = new GameObject("Loose");
        talks.ImDone();
        var talksTwo = Add<HatchDoorTalksTwo>();
        // HatchDoorTalksTwo drives the legacy Animation component, not an Animator, and ImDone
        // starts OpenChoiceBox with no frame in between.
        talksTwo.myChoiceBox = Add<Animation>("ChoiceBox").gameObject;
        talksTwo.ImDone();
        Assert.Equal("OpenChoiceBox", talksTwo.myChoiceBox.GetComponent<Animation>().state);
    }

    [Fact]
    public void ChoiceBoxEnablesItsButtonsOnceOpen()
    {
        var box = Add<Animator>("Box");
        // ButtonGo is a HoverButton that gets enabled, while ButtonExit is a plain GameObject that
        // gets activated, so the behaviour switches them on in two different ways.
        var done = new ChoiceBoxAnimDone { ButtonGo = Add<HoverButton>("Go"), ButtonExit = new GameObject("Exit") };
        done.ButtonGo.enabled = false;
        done.ButtonExit.SetActive(false);
        box.AddBehaviour("Opening", done);
        box.Play("Opening");
        // Entering Opening leaves both buttons off, and only reaching Open turns them on.
        Assert.False(done.ButtonGo.enabled || done.ButtonExit.activeSelf);
        box.Play("Open");
        Assert.True(done.ButtonGo.enabled && done.ButtonExit.activeSelf);

        var delayed = Add<HoverButton>("Delayed");
        delayed.enabled = false;
        // HoverButDelay on the same object enables its HoverButton after a delay that the 0.96 s
        // and 1.06 s runs bracket.
        delayed.gameObject.AddComponent<HoverButDelay>();
        Host.Run(0.96f);
        Assert.False(delayed.enabled);
        Host.Run(0.1f);
        Assert.True(delayed.enabled);
    }

    [Fact]
    public void HeadDeviceRemovesItsObjectsAfterTheDelay()
    {
        var demise = Add<HeadDeviceDemise>();
        demise.ObjsToDestroy = new[] { new GameObject("A"), new GameObject("B") };
        var blocker = Add<Animator>("Blocker");
        demise.Screenblocker = blocker.gameObject;
        // HMDattached starts the removal. Both objects survive 1.9 s and are gone by 2.1 s, by
        // which time the screen blocker is in FadeOut.
        demise.HMDattached();
        Host.Run(1.9f);
        // Unity objects convert to false once destroyed, so these asserts test whether the objects
        // still exist, not whether the references are null.
        Assert.True(demise.ObjsToDestroy[0]);
        Host.Run(0.2f);
        Assert.False(demise.ObjsToDestroy[0] || demise.ObjsToDestroy[1]);
        Assert.Equal("FadeOut", blocker.state);
    }

    [Fact]
    public void ExitSignPlaysOnceAtMaxPressAndCreditsFinishIt()
    {
        // Builds an exit sign carrying the Animator and AudioSource that TimesPressed drives.
        // playSound decides whether reaching the press limit also plays audio.
        TimesPressed Sign(bool playSound)
        {
            var sign = Add<TimesPressed>("Sign");
            sign.gameObject.AddComponent<Animator>();
            sign.gameObject.AddComponent<AudioSource>();
            sign.PlaySound = playSound;
            return sign;
        }
        var loud = Sign(true);
        var quiet = Sign(false);
        // Four presses within one frame leave the sign idle. After two more presses, each followed
        // by a frame, it has faded in and the sound has played exactly once.
        for (int i = 0; i < 4; i++) loud.SendMessage("getTheMessage");
        Host.Frame();
        Assert.Null(loud.GetComponent<Animator>().state);
        for (int i = 0; i < 2; i++)
        {
            loud.SendMessage("getTheMessage");
            Host.Frame();
        }
        Assert.Equal("FadeIn", loud.GetComponent<Animator>().state);
        Assert.Equal(1, loud.GetComponent<AudioSource>().timesPlayed);

        // CreditsDone reacts to AnimDone by setting the quiet sign's PressedNum to 100, which
        // fades it in. Because PlaySound is false, no audio plays.
        var credits = Add<CreditsDone>();
        credits.myExitSign = quiet;
        credits.SendMessage("AnimDone");
        Host.Frame();
        Assert.Equal(100, quiet.PressedNum);
        Assert.Equal("FadeIn", quiet.GetComponent<Animator>().state);
        Assert.Equal(0, quiet.GetComponent<AudioSource>().timesPlayed);
    }

    [Fact]
    public void AmbientGoesBlackAndCopiedLightFollowsItsMaster()
    {
        // AmbientLightChange only has to exist for one frame to set the ambient light to black
        // with zero alpha.
        Add<AmbientLightChange>();
        var master = Add<Light>("Master");
        master.intensity = 2f;
        var copy = Add<CopyLightIntensity>("Copy");
        var light = copy.gameObject.AddComponent<Light>();
        copy.MasterLight = master.gameObject;
        // The copy scales the master: 2 × 0.5 gives 1. When the master becomes 4, the copy reads 2
        // after the next frame, so it follows the master every frame rather than copying it once.
        copy.intensMultiplier = 0.5f;
        Host.Frame();
        Assert.Equal(new Color(0f, 0f, 0f, 0f), RenderSettings.ambientLight);
        Assert.Equal(1f, light.intensity);
        master.intensity = 4f;
        Host.Frame();
        Assert.Equal(2f, light.intensity);
    }

    [Fact]
    public void KillAndActivateActOnlyOnWhatIsSet()
    {
        var me = Add<KillMe>("Me");
        var other = Add<KillOther>("Other");
        other.ObjToKill = new GameObject("Victim");
        // The checks come after a frame because Unity's Destroy takes effect at the end of the
        // frame. KillOther must remove only ObjToKill and keep itself alive.
        me.Die();
        other.Kill();
        Host.Frame();
        Assert.False(me || other.ObjToKill);
        Assert.True(other);

        var paint = Add<PaintNextSign>();
        paint.nextSign = new GameObject("NextSign");
        paint.nextSign.SetActive(false);
        // PaintNextSign activates nextSign once, between 10 s and 10.1 s. After it is switched off
        // again, another second passes without it being reactivated.
        Host.Run(10f);
        Assert.False(paint.nextSign.activeSelf);
        Host.Run(0.1f);
        Assert.True(paint.nextSign.activeSelf);
        paint.nextSign.SetActive(false);
        Host.Run(1f);
        Assert.False(paint.nextSign.activeSelf);

        var set = Add<SetOtherActive>();
        // With Obj2Activate and level2trigger unset, both messages must pass without throwing.
        set.SendMessage("setActive");
        set.SendMessage("trigger");
        Host.Frame();
        bool loaded = false;
        Host.Register("Next", () => loaded = true);
        set.Obj2Activate = paint.nextSign;
        set.level2trigger = set.gameObject.AddComponent<SteamVR_LoadLevel>();
        set.level2trigger.levelName = "Next";
        // Once wired, setActive activates the object at once but loads nothing. Only trigger loads
        // level Next, which is seen after a frame.
        set.SendMessage("setActive");
        Assert.True(paint.nextSign.activeSelf);
        Assert.False(loaded);
        set.SendMessage("trigger");
        Host.Frame();
        Assert.True(loaded);
    }

    [Fact]
    public void VideoSignTriggerAndHitSoundPlayOnTheirMessages()
    {
        var video = Add<PlayVideo>();
        video.myVideo = Add<VideoPlayer>("Video").gameObject;
        video.playVid();
        Assert.True(video.myVideo.GetComponent<VideoPlayer>().isPlaying);

        var sign = Add<SignTrigger>();
        sign.mySign = Add<Animator>("Sign").gameObject;
        var hit = Add<playSoundOnHit>("Bell");
        var bell = hit.gameObject.AddComponent<AudioSource>();
        Host.Frame();
        // Entering the trigger sets the sign Animator's FadeIn bool, and leaving clears it.
        sign.SendMessage("OnTriggerEnter");
        Assert.True(sign.mySign.GetComponent<Animator>().GetBool("FadeIn"));
        sign.SendMessage("OnTriggerExit");
        Assert.False(sign.mySign.GetComponent<Animator>().GetBool("FadeIn"));
        // A second hit while the bell is still playing does not replay it. After Stop, the next
        // hit plays it again.
        hit.SendMessage("OnCollisionEnter");
        hit.SendMessage("OnCollisionEnter");
        Assert.Equal(1, bell.timesPlayed);
        bell.Stop();
        hit.SendMessage("OnCollisionEnter");
        Assert.Equal(2, bell.timesPlayed);
    }

    [Fact]
    public void FollowersAndDisplaysTrackTheirTargets()
    {
        var target = new GameObject("Target").transform;
        target.position = new Vector3(0f, 1f, 0f);
        var follow = Add<SmoothFollow>("Follower");
        follow.transform.position = new Vector3(0f, 3f, 0f);
        follow.target = target;
        Host.Frame();
        // Moving the target 1 unit in x moves the follower only about 0.06 in one frame. Its
        // height stays at 3 and its pitch is 90 degrees, looking straight down.
        target.position = new Vector3(1f, 1f, 0f);
        Host.Frame();
        Near(0.06f, follow.transform.position.x, 0.001f);
        Near(3f, follow.transform.position.y);
        Near(90f, follow.transform.rotation.eulerAngles.x);
        // Once the target is destroyed, the follower must stop without throwing, which two frames
        // with an unchanged position confirm.
        Object.Destroy(target.gameObject);
        Host.Frame();
        var stopped = follow.transform.position;
        Host.Frame();
        Assert.Equal(stopped, follow.transform.position);

        // The field is disabled, yet its pullPower of 7.5 still leads to the ball sitting at local
        // x 2.5, a third of that value, after one frame.
        var field = Add<FireBallAttract>("Field");
        field.enabled = false;
        field.pullPower = 7.5f;
        var display = Add<ForceFieldTest>("Display");
        display.transform.parent = field.transform;
        var ball = new GameObject("Ball").transform;
        ball.parent = display.transform;
        var tilted = Add<EulerAnglesTest>();
        tilted.notMe = new GameObject("Tilted");
        tilted.notMe.transform.localRotation = Quaternion.Euler(-10f, 0f, 0f);
        // Logged captures console output for the frame, and it must show an x angle of 35 for the
        // object whose local x tilt is -10.
        var log = Logged(() => Host.Frame());
        Assert.Equal(new Vector3(2.5f, 0f, 0f), ball.localPosition);
        Assert.Contains("transform.rotation angles x: 35", log);
    }
}
