/*
 * Drives the ZoetropeRoom scene through its Lever and checks how ZoetropeRot turns the lever angle
 * into drum speed, sound, shaking, warnings, screens, projectors and the break. It also checks how
 * the lever, speed and screens are saved to and restored from Progress. Load reloads the scene
 * each time and can switch on directDrive. Several tests rebuild the expected values by hand from
 * fixed constants, so a change to a rate or limit shows up as a mismatch.
 */
using UnityEngine;
using UnityEngine.Animations;
using Valve.VR.InteractionSystem;
using Xunit;

public class ZoetropeTests : SceneTest
{
    static CircularDrive Lever => Find<CircularDrive>("Lever");

    // directDrive pins the speed to the lever, with no notches, to reach a speed at once.
    static ZoetropeRot Load(bool direct = false)
    {
        Host.Load("ZoetropeRoom");
        var rot = Find<ZoetropeRot>("Zoetrope");
        rot.directDrive = direct;
        if (direct) rot.noReturnPercentage = 100f;
        Host.Frame();
        return rot;
    }

    [Fact]
    public void SpeedFollowsTheLeverWithTheRamp()
    {
        var rot = Load();
        var sound = rot.myRotator.GetComponent<AudioSource>();
        Lever.Turn(0f);
        float accell = 0f, speed = 0f, turned = 0f;
        // The loop mirrors the ramp with a step of 0.02. Acceleration grows by 0.002 per step up
        // to 1, speed lerps toward 4 (the target at lever 0) by accell × 0.02, and the drum turns
        // by speed degrees each step. After step 1 the speed is only 0.00016, and after 100 steps
        // accell is 0.2.
        for (int i = 0; i < 100; i++)
        {
            Host.Frame();
            accell = Mathf.Min(1f, accell + 0.1f * 0.02f);
            speed = Mathf.Lerp(speed, 4f, accell * 0.02f);
            turned += speed;
        }
        Near(speed, Progress.ZTspeed, 0.001f);
        Near(turned, rot.myRotator.transform.localEulerAngles.y, 0.1f);
        Assert.True(sound.isPlaying);
        // Pitch maps speed 0 to 8 onto 0.5 to 2, so speed 4 would give 1.25. Volume is half the
        // pitch.
        Near(Mathf.Lerp(0.5f, 2f, speed / 8f), sound.pitch, 0.001f);
        Near(sound.pitch / 2f, sound.volume, 0.001f);
        // Pulling the lever to -75 lowers the speed, but it must stay above 0.01 after a second.
        Lever.Turn(-75f);
        Host.Run(1f);
        Assert.InRange(Progress.ZTspeed, 0.01f, speed - 0.001f);
    }

    [Fact]
    public void NotchesPastNoReturnLockTheLever()
    {
        var rot = Load();
        // Lever angle 30 locks minAngle there with one click. Angle 36 leaves the lock at 30, and
        // 45 moves it and clicks again.
        Lever.Turn(30f);
        Host.Frame();
        Assert.Equal(30f, Lever.minAngle);
        Assert.Equal(1, rot.noReturnAudio.timesPlayed);
        Lever.Turn(36f);
        Host.Frame();
        Assert.Equal(30f, Lever.minAngle);
        Lever.Turn(45f);
        Host.Frame();
        Assert.Equal(45f, Lever.minAngle);
        Assert.Equal(2, rot.noReturnAudio.timesPlayed);
    }

    [Fact]
    public void FastSpinShakesTheDrumAndRaisesTheWarning()
    {
        var rot = Load(true);
        var drum = rot.myRotator.transform;
        var rest = drum.position;
        var warn = rot.myWarn.GetComponent<Animator>();
        Lever.Turn(25f);
        Host.Frame();
        Assert.Equal(rest, drum.position);
        Assert.Null(warn.state);
        Lever.Turn(50f);
        Host.Frame();
        // The expected shake reads lever 50 as 125 of 150 degrees, a speed of 8 × 125/150 ≈ 6.67.
        // That is over 5.6, giving 0.2 × 1.07/2.4 ≈ 0.089. Lever 25 leaves the drum at rest and
        // the warning unset.
        float amount = 0.2f * (8f * 125f / 150f - 5.6f) / 2.4f;
        Near(amount, Vector3.Distance(rest, drum.position), 0.001f);
        var shake = rot.myShakeSound.GetComponent<AudioSource>();
        Assert.True(shake.isPlaying);
        // Shake volume is the shake amount over its 0.2 maximum, about 0.44 here.
        Near(amount / 0.2f, shake.volume);
        Assert.Equal("TurnOn", warn.state);
        Lever.Turn(25f);
        Host.Frame();
        Assert.Equal("TurnOff", warn.state);
    }

    [Fact]
    public void ScreensComeDownAndProjectorsFollowTheSpeed()
    {
        Load(true);
        var screen = Find<Animator>("ScreenLeft");
        var projector = Find<Animator>("ProjectorLeft");
        var light = Find<Light>("ProjectorLightLeft");
        // At -1 the screens stay up. At 10 both come down in the same frame, with sound and both
        // Progress flags set. The projectors start between 1.9 s and 2.1 s later.
        Lever.Turn(-1f);
        Host.Frame();
        Assert.Null(screen.state);
        Lever.Turn(10f);
        Host.Frame();
        Assert.Equal("GoDown", screen.state);
        Assert.True(screen.GetComponentInChildren<AudioSource>().isPlaying);
        Assert.True(Progress.ZTscrLeftDown && Progress.ZTscrRightDown);
        Host.Run(1.9f);
        Assert.Null(projector.state);
        Assert.Equal(0f, light.intensity);
        Host.Run(0.2f);
        Assert.Equal("Run", projector.state);
        Assert.True(projector.GetComponent<AudioSource>().isPlaying);
        Assert.Equal("FilmOn", Find<Animator>("FilmLeft").state);
        Assert.True(light.intensity > 0f);
        // Turning back to -10 stops both projectors, the film and the light within one frame.
        Lever.Turn(-10f);
        Host.Frame();
        Assert.Equal("Stop", projector.state);
        Assert.Equal("Stop", Find<Animator>("ProjectorRight").state);
        Assert.False(projector.GetComponent<AudioSource>().isPlaying);
        Assert.Equal("FilmOff", Find<Animator>("FilmLeft").state);
        Assert.Equal(0f, light.intensity);
    }

    [Fact]
    public void TooFastBreaksTheZoetropeApart()
    {
        var rot = Load(true);
        var piece = Find<Rigidbody>("Piece0");
        var top = Find<Rigidbody>("Piece3");
        // The lever rests at 0 for 0.1 s, then the jump to 70 breaks the zoetrope within one
        // frame.
        Lever.Turn(0f);
        Host.Run(0.1f);
        Lever.Turn(70f);
        Host.Frame();
        Assert.True(Progress.ZTbreak);
        Assert.False(piece.GetComponent<ParentConstraint>().constraintActive);
        // The released pieces get gravity and unit speed, with the top piece moving up and
        // spinning about y, and their break sounds start.
        Assert.True(piece.useGravity && top.useGravity);
        Near(1f, piece.velocity.magnitude, 0.001f);
        Near(1f, top.velocity.y);
        Near(1f, top.angularVelocity.y);
        Assert.Equal(1f, piece.GetComponent<AudioSource>().volume);
        Assert.True(piece.GetComponent<AudioSource>().isPlaying && top.GetComponent<AudioSource>().isPlaying);
        Assert.False(rot.myRotator.GetComponent<AudioSource>().isPlaying);
        Assert.False(rot.myShakeSound.GetComponent<AudioSource>().isPlaying);
        Assert.Equal("LightsOut", rot.lightsAnim.state);
        Assert.Equal("LightsOut", rot.myWarn.GetComponent<Animator>().state);
        // After the break, the drum's rotation no longer changes.
        var turn = rot.myRotator.transform.localRotation;
        Host.Run(0.5f);
        Assert.Equal(turn, rot.myRotator.transform.localRotation);
    }

    [Fact]
    public void LeverScreensAndSpeedComeBackFromProgress()
    {
        var rot = Load();
        Lever.Turn(30f);
        Host.Frame();
        // saveAngle stores the lever angle. On reload it becomes the start, out and min angle, and
        // only the screen flagged down comes back, through GoDownFast.
        rot.saveAngle();
        Assert.Equal(30f, Progress.ZTleverPos);
        Progress.ZTspeed = 3f;
        Progress.ZTscrLeftDown = true;
        Progress.ZTscrRightDown = false;
        Load();
        Near(30f, Lever.transform.localEulerAngles.x);
        Assert.Equal(new[] { 30f, 30f, 30f }, new[] { Lever.startAngle, Lever.outAngle, Lever.minAngle });
        Assert.Equal("GoDownFast", Find<Animator>("ScreenLeft").state);
        Assert.Null(Find<Animator>("ScreenRight").state);

        // When restored at -75 with saved speed 3, the speed eases down to between 2.5 and 2.99
        // after a second, and the drum still turns.
        Progress.ZTleverPos = -75f;
        Progress.ZTspeed = 3f;
        rot = Load();
        Host.Run(1f);
        Assert.InRange(Progress.ZTspeed, 2.5f, 2.99f);
        Assert.NotEqual(0f, rot.myRotator.transform.localEulerAngles.y);
    }

    [Fact]
    public void NukeZoetropeFixesTheCrankAtTheTopAndSpeedsUp()
    {
        var rot = Load();
        // setActive on NukeButton freezes the lever at 75 as start, out and min angle and sets
        // accellMax to 2.
        GameObject.Find("NukeButton").SendMessage("setActive");
        Host.Frame();
        Assert.True(Lever.freezeOnMax);
        Assert.Equal(new[] { 75f, 75f, 75f }, new[] { Lever.startAngle, Lever.outAngle, Lever.minAngle });
        Near(75f, Lever.transform.localEulerAngles.x);
        Assert.Equal(2f, rot.accellMax);
    }

    [Fact]
    public void ZoetropePoleCountsItsOwnTimeAndClosesOnTheBreak()
    {
        Load();
        var pole = Find<NukePoleStuff>("NukePole");
        // ZTtimePassed counts about a second here while BRtimePassed stays 0. The pole's drive
        // survives 4.2 s after BRBreak but is gone 4.2 s after ZTbreak.
        Host.Run(1f);
        Near(1f, Progress.ZTtimePassed, 0.05f);
        Assert.Equal(0f, Progress.BRtimePassed);
        Progress.BRBreak = true;
        Host.Run(4.2f);
        Assert.True(pole.myDrive);
        Progress.ZTbreak = true;
        Host.Run(4.2f);
        Assert.False(pole.myDrive);
    }
}
