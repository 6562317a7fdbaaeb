// The host's part: builds the objects that each scene holds from the real scripts, with their fields set as the
// scene sets them. Unity loads these from its scene files, which are not written here.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Animations;
using Valve.VR;
using Valve.VR.InteractionSystem;

/// <summary>
/// Builders for the four scenes. Host.Load first ends the previous scene's objects that are not
/// kept, then runs one of these, so every object made here belongs to the new scene. Program later
/// looks objects up by the names given here.
/// </summary>
public static class Scenes
{
    // The controllers' trigger, anew for each scene.
    public static SteamVR_Action_Boolean Trigger;

    public static void Register()
    {
        // These keys must match Program's Load("Opening") and the levelName strings given to
        // SteamVR_LoadLevel below. Host.Load indexes its dictionary with them, and an unknown name
        // throws KeyNotFoundException.
        Host.Register("Opening", Opening);
        Host.Register("BurnRoom", BurnRoom);
        Host.Register("ZoetropeRoom", ZoetropeRoom);
        Host.Register("Hub", Hub);
    }

    public static GameObject Obj(string name, float x = 0f, float y = 0f, float z = 0f, Transform parent = null, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        // The parent is set before the local position because the parent setter keeps the world
        // placement. The local position written afterwards therefore counts from the parent:
        // Camera at (0.3, 1.7, 0) under a rig at the origin ends at world (0.3, 1.7, 0).
        g.transform.localPosition = new Vector3(x, y, z);
        g.SetActive(active);
        return g;
    }

    // A serialized field, public or private, named as the scene names it.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    static AudioSource Sound(string name, Transform parent = null) => Obj(name, parent: parent).AddComponent<AudioSource>();
    static Animator Anim(string name, Transform parent = null) => Obj(name, parent: parent).AddComponent<Animator>();

    // A looping source that plays from the scene's start, silent until a script raises its volume.
    static AudioSource Looping(AudioSource source)
    {
        // Volume is zeroed before Play, so the source counts as playing from the scene's start
        // while its volume is 0. The zoetrope pieces' sources and Shake are built through here.
        source.volume = 0f;
        source.Play();
        return source;
    }

    // The play area with the head in it, 0.3 to the right of its centre.
    public static GameObject Rig()
    {
        var rig = Obj("[CameraRig]");
        rig.tag = "Player";
        // The camera must stay the rig's first child. Opening and ZoetropeRoom fetch it with
        // GetChild(0), which indexes children in the order they were parented.
        Obj("Camera", 0.3f, 1.7f, 0f, rig.transform);
        return rig;
    }

    static void Opening()
    {
        Trigger = new SteamVR_Action_Boolean();
        var rig = Rig();
        var g = Obj("Opening");
        var op = g.AddComponent<OpeningScene>();
        // Program presses Scenes.Trigger with RightHand, which matches handType here. The stub
        // action's Tell also passes a press to listeners registered for Any.
        op.goDoIt = Trigger;
        op.handType = SteamVR_Input_Sources.RightHand;
        // The Opening object holds its own SteamVR_LoadLevel, aimed at BurnRoom. Its Trigger sets
        // Host's pending scene, which is loaded at the end of that frame.
        op.myLoadLevel = g.AddComponent<SteamVR_LoadLevel>();
        op.myLoadLevel.levelName = "BurnRoom";
        // The start point is one metre ahead of the rig's origin along z.
        op.basePosition = Obj("Start", 0f, 0f, 1f).transform;
        op.myCam = rig.transform.GetChild(0).gameObject;
        op.myBase = rig;
    }

    /// <summary>
    /// Builds a fire source at (x, 1, 0) whose fire ball is an inactive child. The counter object
    /// is handed to the ball's FireBall as bearCounter.
    /// </summary>
    static SpawnFire FireSource(string name, float x, GameObject counter)
    {
        var source = Obj(name, x, 1f, 0f);
        source.AddComponent<SphereCollider>();
        source.AddComponent<Animator>();
        var spawn = source.AddComponent<SpawnFire>();
        spawn.myFire = Obj("Fire", parent: source.transform);
        spawn.myFire.AddComponent<ParticleSystem>();
        spawn.fireBall = Obj("FireBall", parent: source.transform, active: false);
        spawn.fireBall.AddComponent<FireBall>().bearCounter = counter;
        // The ball starts weightless and frozen. In Host's physics step, FreezeAll zeroes both
        // velocities and skips the move, so the ball stays put until its constraints change or its
        // transform is moved. Its collider also starts off.
        var body = spawn.fireBall.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.constraints = RigidbodyConstraints.FreezeAll;
        spawn.fireBall.AddComponent<SphereCollider>().enabled = false;
        // The constraint is added with no source. PositionConstraint leaves the object alone while
        // constraintActive is false or no source carries weight.
        spawn.fireBall.AddComponent<PositionConstraint>();
        spawn.fireBall.AddComponent<ParticleSystem>();
        var trail = Obj("Trail", parent: spawn.fireBall.transform);
        trail.AddComponent<ParticleSystem>();
        trail.AddComponent<ControlParticles>();
        spawn.fireBall.AddComponent<Animator>();
        Sound("Whoosh", spawn.fireBall.transform);
        return spawn;
    }

    static void BurnRoom()
    {
        Trigger = new SteamVR_Action_Boolean();
        Rig();
        // The hands sit 0.3 either side of centre at height 1. Program's Throw moves a hand onto a
        // source, passes its sphere collider as the contact, and swings it.
        Obj("LeftHand", -0.3f, 1f, 0f).AddComponent<SphereCollider>();
        Obj("RightHand", 0.3f, 1f, 0f).AddComponent<SphereCollider>();
        // Program counts the ball as touching the ground once its y is at or below 0, so the
        // ground needs only this tag and a collider.
        var ground = Obj("Ground");
        ground.tag = "Ground";
        ground.AddComponent<Collider>();

        var counter = Obj("BearCounter").AddComponent<BearCounter>();
        counter.deadBearMat = new Material();
        counter.ExplainBut = Obj("ExplainButton").AddComponent<HoverButton>();
        counter.ExplainBut.gameObject.AddComponent<Interactable>();
        counter.winSound = Sound("WinSound");
        counter.finalMusic = Sound("FinalMusic");
        counter.myLightsAnim = Anim("Lights");

        var nuke = Obj("NukeBurn", active: false).AddComponent<NukeBurn>();
        // Six slots, filled by the loop below in index order.
        nuke.allBears = new GameObject[6];
        nuke.bearCounter = counter.gameObject;
        nuke.myApplause = Sound("Applause");
        for (int i = 0; i < 6; i++)
        {
            // Signs join bearSigns in the order of i, the same index each bear's BearDeath
            // receives as myIndex.
            var sign = Obj("Sign" + i);
            sign.AddComponent<Renderer>().material = new Material();
            sign.AddComponent<AudioSource>();
            counter.bearSigns.Add(sign);

            // Six bears in a row four metres in front of the fire, each over its mark and force.
            float x = -2.5f + i;
            nuke.allBears[i] = Obj("Bear" + i, x, 1f, 4f);
            // The tagged child, not Bear{i}, carries the collider and scripts. It sits at its
            // parent's position, so Program's aim point is 0.3 from it, inside the 0.6 hit
            // distance.
            var bear = Obj("Bear", parent: nuke.allBears[i].transform);
            bear.tag = "Bear";
            bear.AddComponent<Renderer>().material = new Material();
            bear.AddComponent<AudioSource>();
            bear.AddComponent<ParticleSystem>();
            bear.AddComponent<SphereCollider>();
            var mark = Obj("Mark" + i, x, 0f, 4f);
            // The mark starts fully transparent (alpha 0) on the ground under its bear.
            mark.AddComponent<Renderer>().material = new Material { color = new Color(0f, 0f, 0f, 0f) };
            var fade = bear.AddComponent<FadeOutObject>();
            fade.transMat = new Material();
            fade.leaveMark = true;
            fade.myMark = mark;
            var death = bear.AddComponent<BearDeath>();
            death.myIndex = i;
            death.myMark = mark;
            death.myForce = Obj("Force" + i, x, 0f, 4f);
        }

        // The force field stands at z = 10, six metres past the bears.
        var field = Obj("ForceField", 0f, 1f, 10f);
        field.AddComponent<Animator>();
        var attract = field.AddComponent<FireBallAttract>();
        attract.LeftBallSource = FireSource("FireSourceLeft", -1f, counter.gameObject);
        attract.RightBallSource = FireSource("FireSourceRight", 1f, counter.gameObject);
        Obj("FieldDisplay", parent: field.transform).AddComponent<ForceFieldTest>();
        // GetChild(0) is FieldDisplay, the field's first and only child at this point, so
        // DisplayBall nests under it.
        Obj("DisplayBall", parent: field.transform.GetChild(0));

        Obj("RoomTime").AddComponent<BurnRoomTime>();
        var explain = Obj("ExplainAfterDelay").AddComponent<ExplainAfterDelay>();
        explain.Explainer = Obj("Explainer", active: false);
        var pole = NukePole(true);
        // NukeBurn starts inactive. It is handed to the pole button's SetOtherActive as
        // Obj2Activate.
        pole.myHoverBut.gameObject.AddComponent<SetOtherActive>().Obj2Activate = nuke.gameObject;
        Exit("ZoetropeRoom");
    }

    // The pole whose lid opens on a button that nukes the room.
    static NukePoleStuff NukePole(bool burnScene)
    {
        // minAngle reads angleEnd off the freshly added NukePoleStuff, so it takes that field's
        // initial value. The stub drive's Turn never goes below it.
        var pole = Obj("NukePole").AddComponent<NukePoleStuff>();
        pole.burnScene = burnScene;
        pole.myLid = Obj("Lid", parent: pole.transform);
        pole.myDrive = pole.myLid.AddComponent<CircularDrive>();
        pole.myDrive.minAngle = pole.angleEnd;
        pole.myLid.AddComponent<Interactable>();
        pole.lidMap = pole.myLid.AddComponent<LinearMapping>();
        pole.lidMap.value = 1f; // the closed lid's end of the mapping
        pole.enableLight = true;
        pole.myLight = Obj("PoleLight", parent: pole.transform, active: false);
        pole.myLight.AddComponent<Light>();
        var button = Obj("NukeButton", parent: pole.transform);
        // The button's collider, Interactable and HoverButton all start disabled.
        button.AddComponent<MeshCollider>().enabled = false;
        button.AddComponent<Interactable>().enabled = false;
        pole.myHoverBut = button.AddComponent<HoverButton>();
        pole.myHoverBut.enabled = false;
        pole.mySqueek = Sound("Squeek", pole.transform);
        pole.myClose = Sound("LidClose", pole.transform);
        return pole;
    }

    // The room's way out: its button sends trigger.
    static void Exit(string level)
    {
        // SetOtherActive receives the load as level2trigger. Its Trigger only sets Host's pending
        // scene, which loads at the end of the frame, so Program runs a Frame after sending
        // trigger.
        var exit = Obj("Exit");
        var load = exit.AddComponent<SteamVR_LoadLevel>();
        load.levelName = level;
        exit.AddComponent<SetOtherActive>().level2trigger = load;
    }

    static void ZoetropeRoom()
    {
        Trigger = new SteamVR_Action_Boolean();
        var rig = Rig();
        var control = Obj("SceneControl").AddComponent<SceneControl>();
        control.basePosition = Obj("Start", 0f, 0f, 1f).transform;
        control.myCam = rig.transform.GetChild(0).gameObject;
        control.myBase = rig;
        control.goDoIt = Trigger;
        control.handType = SteamVR_Input_Sources.RightHand;
        control.FilmProjLeft = Anim("FilmProjectorLeft").gameObject;
        control.FilmProjRight = Anim("FilmProjectorRight").gameObject;

        var lever = Obj("Lever", 1f, 1f, 1f);
        var drive = lever.AddComponent<CircularDrive>();
        // All three angles start at -75, and the lever is rotated to match. Program's Turn(75f)
        // therefore swings it through 150 degrees, and minAngle keeps it from going below -75.
        drive.minAngle = drive.startAngle = drive.outAngle = -75f;
        lever.transform.localEulerAngles = new Vector3(-75f, 0f, 0f);

        var zoetrope = Obj("Zoetrope", 0f, 0f, 3f);
        var rot = zoetrope.AddComponent<ZoetropeRot>();
        rot.debugRate = 300;
        rot.myDriver = lever;
        rot.myRotator = Obj("Rotator", parent: zoetrope.transform);
        rot.myRotator.AddComponent<AudioSource>();
        for (int i = 0; i < 4; i++)
        {
            // Pieces around the drum, held to it; the top one is thrown up and spun.
            var piece = Obj("Piece" + i, i % 2 == 0 ? 1f : -1f, i < 2 ? 1f : 2f, 0f, zoetrope.transform);
            piece.AddComponent<Rigidbody>().useGravity = false;
            Looping(piece.AddComponent<AudioSource>());
            var hold = piece.AddComponent<ParentConstraint>();
            // The source is added after the piece is placed, because ParentConstraint takes its
            // offset from the Rotator at that moment. The constraint is switched on only
            // afterwards.
            hold.AddSource(new ConstraintSource { sourceTransform = rot.myRotator.transform, weight = 1f });
            hold.constraintActive = true;
            piece.AddComponent<BreakZ>().isTop = i == 3;
        }
        rot.myShakeSound = Looping(Sound("Shake")).gameObject;
        rot.noReturnAudio = Sound("NoReturn");
        rot.myWarn = Anim("Warning").gameObject;
        Obj("WarningLight", parent: rot.myWarn.transform).AddComponent<Light>();
        rot.lightsAnim = Anim("Lights");
        foreach (var side in new[] { "Left", "Right" })
        {
            var screen = Anim("Screen" + side);
            Sound("ScreenSound", screen.transform);
            var projector = Anim("Projector" + side);
            projector.gameObject.AddComponent<AudioSource>();
            // LightFlicker keeps each projector light at intensity 0 while its StopFlickering is
            // true, which is how it starts.
            var light = Obj("ProjectorLight" + side, parent: projector.transform).AddComponent<Light>();
            light.gameObject.AddComponent<LightFlicker>();
            // Field names are built from the side, for example ProjScreenLeft or myProjLightRight.
            // Set throws if ZoetropeRot has no field of that name, because GetField returns null
            // and SetValue then fails.
            Set(rot, "ProjScreen" + side, screen.gameObject);
            Set(rot, "myFilm" + side, Anim("Film" + side));
            Set(rot, "myProj" + side, projector.gameObject);
            Set(rot, "myProjLight" + side, light);
        }

        // As in the burn room, the nuke starts inactive and is activated through the pole button's
        // SetOtherActive. It gets the lever and the zoetrope's ZoetropeRot.
        var nuke = Obj("NukeZoetrope", active: false).AddComponent<NukeZoetrope>();
        nuke.zeDriver = lever;
        nuke.myZoetRot = rot;
        var pole = NukePole(false);
        pole.myHoverBut.gameObject.AddComponent<SetOtherActive>().Obj2Activate = nuke.gameObject;
        Exit("Hub");
    }

    static void Hub()
    {
        var rig = Rig();
        var progress = Obj("Progress").AddComponent<Progress>();
        // Of the four room displays, only RoomOK starts active. The intact poles start active and
        // their broken forms inactive. Program reports whichever of the four names it can find.
        progress.RoomOK = Obj("RoomOK");
        progress.RoomDestroyed = Obj("RoomDestroyed", active: false);
        progress.WindDamage = Obj("WindDamage", active: false);
        progress.FireDamage = Obj("FireDamage", active: false);
        progress.ZTpole = Obj("ZTpole");
        progress.ZTpoleBroken = Obj("ZTpoleBroken", active: false);
        progress.BRpole = Obj("BRpole");
        progress.BRpoleBroken = Obj("BRpoleBroken", active: false);
        // The reset goes along to the Opening, which removes it a second later.
        var reset = Obj("ResetGame");
        reset.AddComponent<GameReset>().myPlayer = rig;
        // Host.End kills only root objects that are not kept. Marking this root object is what
        // carries it through the load that R starts.
        Object.DontDestroyOnLoad(reset);
    }
}
