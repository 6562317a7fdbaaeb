/*
 * Plays the BurnRoom scene through Host. Time moves only by Host.Frame and Host.Run, and trigger
 * hits are sent as OnTriggerEnter messages instead of going through physics. The tests cover
 * taking a fireball from the left fire source, throwing it, and burning bears, with the marks and
 * signs that follow. They also cover the room breaking at the last bear, the nuke pole lid and the
 * nuke button. Room state lives in the Progress statics, so some tests fill bearIsDead, BearCount
 * or BRtimePassed before loading to start mid-game.
 */
using UnityEngine;
using UnityEngine.Animations;
using Valve.VR.InteractionSystem;
using Xunit;

public class BurnRoomTests : SceneTest
{
    static SpawnFire Left => Find<SpawnFire>("FireSourceLeft");
    static Transform Hand => GameObject.Find("LeftHand").transform;
    /// <summary>
    /// The burnable bear is the first child of BearN; GameObject.Find skips destroyed objects, so a
    /// bear that will be removed must be fetched beforehand.
    /// </summary>
    static GameObject Bear(int i) => GameObject.Find("Bear" + i).transform.GetChild(0).gameObject;
    static void Hit(GameObject ball, GameObject other) => ball.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());

    /// <summary>
    /// The first frame lets the scene start; the touch is a direct OnTriggerEnter with the hand's
    /// collider, and a second frame passes before the hand's ball is read from myFB.
    /// </summary>
    static GameObject Pickup()
    {
        Host.Load("BurnRoom");
        Host.Frame();
        Left.SendMessage("OnTriggerEnter", Hand.GetComponent<Collider>());
        Host.Frame();
        return Left.myFB;
    }

    // Waits out canBreakDelay, then swings the hand 10 m/s forward until the ball breaks off.
    static GameObject Thrown(float wait = 1.1f)
    {
        var ball = Pickup();
        Host.Run(wait);
        // Two frames of 0.2 m give the 10 m/s named above; with wait 0.3 they come before the
        // delay ends.
        for (int i = 0; i < 2; i++)
        {
            Hand.position += new Vector3(0f, 0f, 0.2f);
            Host.Frame();
        }
        return ball;
    }

    [Fact]
    public void HandTakesOneFireballUntilTheFireIsBackOn()
    {
        var ball = Pickup();
        var emission = Left.myFire.GetComponent<ParticleSystem>().emission;
        Assert.NotSame(Left.fireBall, ball);
        Assert.True(ball.activeSelf && !Left.fireBall.activeSelf);
        Assert.Equal(Hand.position, ball.transform.position);
        Assert.False(emission.enabled);
        Assert.True(Left.GetComponent<Animator>().GetBool("FadeOut"));
        // A second touch while the hand holds a ball keeps the same myFB, so the hand never gets
        // two.
        Left.SendMessage("OnTriggerEnter", Hand.GetComponent<Collider>());
        Assert.Same(ball, Left.myFB);

        Left.TurnBackOn();
        Assert.True(Left.readyForPickup && emission.enabled);
        Assert.False(Left.GetComponent<Animator>().GetBool("FadeOut"));
        Progress.BRBreak = true;
        Left.readyForPickup = false;
        Left.TurnBackOn();
        Assert.False(Left.readyForPickup);
    }

    [Fact]
    public void FireballBreaksOffAtSpeedAfterTheDelayAndFlies()
    {
        var early = Thrown(0.3f).GetComponent<FireBall>();
        Assert.False(early.isBroken);
        var ball = Thrown(6f);
        var fireBall = ball.GetComponent<FireBall>();
        var body = ball.GetComponent<Rigidbody>();
        Near(0.5f, fireBall.breakThreshold, 0.02f);
        Assert.True(fireBall.isBroken);
        Assert.False(ball.GetComponent<PositionConstraint>().constraintActive);
        Assert.Equal(RigidbodyConstraints.None, body.constraints);
        Assert.True(ball.GetComponent<Collider>().enabled);
        Near(10f, body.velocity.z);

        // One frame of flight: vertical speed should drop by 9.81 × 0.5 × 0.02 ≈ 0.098, and the
        // ball should move 0.2 forward, the hand's own step per frame.
        float z = ball.transform.position.z, vy = body.velocity.y;
        Host.Frame();
        Near(vy - 9.81f * 0.5f * 0.02f, body.velocity.y, 0.001f);
        Near(z + 0.2f, ball.transform.position.z);
        Assert.InRange(ball.GetComponentInChildren<ControlParticles>().GetComponent<ParticleSystem>().emission.rateOverTime, 9000f, 11000f);

        GameObject.Find("ForceField").transform.position = ball.transform.position + new Vector3(2f, 0f, 0f);
        Host.Frame();
        Near(1f / 3f, body.velocity.x);
    }

    [Fact]
    public void FireballOnTheGroundFadesThenRelightsItsSource()
    {
        var ball = Thrown();
        var parts = ball.GetComponent<ParticleSystem>();
        Hit(ball, GameObject.Find("Ground"));
        Assert.Equal(RigidbodyConstraints.FreezeAll, ball.GetComponent<Rigidbody>().constraints);
        Assert.True(ball.GetComponentInChildren<AudioSource>().isPlaying);
        // After the ground hit: at 1 s the emission is near 5 and the source is still not ready;
        // by 2.1 s the source is ready and the ball has FadeOut; by 4.1 s the ball is destroyed,
        // which reads as false.
        Host.Run(1f);
        Near(5f, parts.emission.rateOverTime, 0.2f);
        Assert.False(Left.readyForPickup);
        Host.Run(1.1f);
        Assert.True(Left.readyForPickup);
        Assert.True(ball.GetComponent<Animator>().GetBool("FadeOut"));
        Host.Run(2f);
        Assert.False(ball);
    }

    [Fact]
    public void BearHitFadesItOutMarksItDeadAndPaintsItsSign()
    {
        var ball = Pickup();
        var bear = Bear(0);
        var counter = Find<BearCounter>("BearCounter");
        var sign = counter.bearSigns[0];
        var mark = GameObject.Find("Mark0").GetComponent<Renderer>().material;
        Hit(ball, bear);
        Assert.True(bear.GetComponent<AudioSource>().isPlaying && bear.GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Progress.bearIsDead[0]);
        Assert.False(bear.GetComponent<SphereCollider>().enabled);
        Assert.Equal(1, Progress.BearCount);

        // At 1.02 s the bear shows transMat at about half alpha, and Mark0 nears 0.35 while the
        // sign keeps its old material; at 3.02 s the sign has turned dead and sounds, and Mark0
        // has reached 0.7; the bear is gone by 5.52 s.
        Host.Run(1.02f);
        var material = bear.GetComponent<Renderer>().material;
        Assert.Same(bear.GetComponent<FadeOutObject>().transMat, material);
        Near(0.5f, material.color.a, 0.02f);
        Near(0.35f, mark.color.a, 0.02f);
        Assert.NotSame(counter.deadBearMat, sign.GetComponent<Renderer>().material);
        Host.Run(2f);
        Assert.Same(counter.deadBearMat, sign.GetComponent<Renderer>().material);
        Assert.True(sign.GetComponent<AudioSource>().isPlaying);
        Near(0.7f, mark.color.a, 0.02f);
        Assert.True(bear);
        Host.Run(2.5f);
        Assert.False(bear);
    }

    [Fact]
    public void LastBearBreaksTheRoom()
    {
        // From a count of 4, bears 4 and 5 make 6, and the second hit sets BRBreak before any
        // frame runs.
        Progress.BearCount = 4;
        var ball = Pickup();
        var counter = Find<BearCounter>("BearCounter");
        var interactable = counter.ExplainBut.GetComponent<Interactable>();
        Hit(ball, Bear(4));
        Host.Frame();
        Hit(ball, Bear(5));
        Assert.True(Progress.BRBreak);
        Host.Frame();
        Assert.False(counter.ExplainBut || interactable);
        // About 3 s after the break the win sound is playing; 3 s later the final music has played
        // once and the lights are out.
        Host.Run(3f);
        Assert.True(counter.winSound.isPlaying);
        Assert.False(counter.finalMusic.isPlaying);
        Host.Run(3f);
        Assert.Equal(1, counter.finalMusic.timesPlayed);
        Assert.Equal("LightsOut", counter.myLightsAnim.state);
        Left.TurnBackOn();
        Assert.False(Left.readyForPickup);
    }

    [Fact]
    public void ComingBackRemovesDeadBearsAndResumesTheRoom()
    {
        Progress.bearIsDead.AddRange(new[] { true, false, false, false, false, false });
        Progress.BearCount = 1;
        Progress.BRtimePassed = 7f;
        Host.Load("BurnRoom");
        // Fetched before the first frame, which destroys them; after it, GameObject.Find would not
        // find them.
        var bear = Bear(0);
        var force = GameObject.Find("Force0");
        Host.Frame();
        Assert.False(bear || force);
        Assert.True(Bear(1));
        Near(0.7f, GameObject.Find("Mark0").GetComponent<Renderer>().material.color.a);
        var counter = Find<BearCounter>("BearCounter");
        Assert.Same(counter.deadBearMat, counter.bearSigns[0].GetComponent<Renderer>().material);
        // The force field resumes its grow animation at the stored 7 s, and the room timer keeps
        // counting from there.
        var field = Find<Animator>("ForceField");
        Assert.Equal("Base Layer.ForceFieldGrow", field.state);
        Near(7f, field.stateTime);
        Host.Run(1f);
        Near(8f, Progress.BRtimePassed, 0.05f);
    }

    [Fact]
    public void ExplainerShowsAfterTheDelayOnlyWhileNoBearIsDead()
    {
        // Reports whether the explainer shows at 10.1 s after loading with deadBefore bears
        // counted, optionally killing one after 9.9 s; only (0, false) shows it.
        bool Shown(int deadBefore, bool killDuring)
        {
            Progress.BearCount = deadBefore;
            Host.Load("BurnRoom");
            var explainer = Find<ExplainAfterDelay>("ExplainAfterDelay").Explainer;
            Host.Run(9.9f);
            Assert.False(explainer.activeSelf);
            if (killDuring) Progress.BearCount = 1;
            Host.Run(0.2f);
            return explainer.activeSelf;
        }
        Assert.True(Shown(0, false));
        Assert.False(Shown(1, false));
        Assert.False(Shown(0, true));
    }

    [Fact]
    public void NukePoleOpensAfterTheRoomTimeAndClosesWhenTheRoomBreaks()
    {
        Host.Load("BurnRoom");
        var pole = Find<NukePoleStuff>("NukePole");
        var lid = pole.myLid.transform;
        var button = pole.myHoverBut;
        Host.Run(1f);
        Assert.False(button.enabled);
        pole.lidMap.value = 0.5f;
        Host.Frame();
        Assert.True(pole.mySqueek.isPlaying);
        Host.Frame();
        Assert.False(pole.mySqueek.isPlaying);
        // After 1 s, two frames and 3.8 s, the lid is still shut; 2.3 s later it has turned to
        // -140° about x, checked by the quaternion's x, sin(-70°) ≈ -0.940.
        Host.Run(3.8f);
        Assert.Equal(0f, lid.localEulerAngles.x);
        Host.Run(2.3f);
        Near(Quaternion.Euler(-140f, 0f, 0f).x, lid.localRotation.x, 0.005f);
        Assert.True(button.enabled && button.GetComponent<MeshCollider>().enabled && button.GetComponent<Interactable>().enabled);

        Progress.BRBreak = true;
        Host.Frame();
        Assert.False(pole.myLight.activeSelf);
        // Once the room breaks, the lid shuts again within 6.1 s; |w| near 1 is checked because q
        // and -q are the same rotation.
        Host.Run(6.1f);
        Near(1f, Mathf.Abs(lid.localRotation.w), 0.001f);
        Assert.False(pole.myDrive || button || lid.GetComponent<Interactable>());
        Assert.True(pole.myClose.isPlaying);
        Assert.Equal(1f, pole.myClose.volume);
    }

    [Fact]
    public void NukePoleThatNeverOpenedClosesSilently()
    {
        Host.Load("BurnRoom");
        var pole = Find<NukePoleStuff>("NukePole");
        Progress.BRBreak = true;
        Host.Run(6.2f);
        Assert.False(pole.myDrive);
        Assert.Equal(0f, pole.myClose.volume + pole.mySqueek.volume);
    }

    [Fact]
    public void NukeBurnKillsEachLivingBearInTurn()
    {
        Progress.bearIsDead.AddRange(new[] { false, true, false, false, false, false });
        Progress.BearCount = 1;
        Host.Load("BurnRoom");
        Host.Frame();
        GameObject.Find("NukeButton").SendMessage("setActive");
        Host.Frame();
        // One frame after the press, bear 0 is dead, which with bear 1 makes 2, while bear 2
        // waits; after 2 s bear 2 follows, and by 8 s all six are counted and the room is broken.
        Assert.Equal(0f, Find<NukeBurn>("NukeBurn").myApplause.volume);
        Assert.True(Progress.bearIsDead[0] && Bear(0).GetComponent<FadeOutObject>().goFade);
        Assert.False(Progress.bearIsDead[2]);
        Assert.Equal(2, Progress.BearCount);
        Host.Run(2f);
        Assert.True(Progress.bearIsDead[2]);
        Host.Run(6f);
        Assert.Equal(6, Progress.BearCount);
        Assert.True(Progress.BRBreak);
    }
}
