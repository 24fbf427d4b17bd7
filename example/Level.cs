/*
 * Builds one complete level in code each time it is constructed, then offers the calls that drive
 * it while it runs. The constructor clears the scene, fixes the random seed and render settings,
 * and creates every object with the components and field values the scripts read. Each parentless
 * object that Make creates starts inactive and is listed in roots, so all of them become active
 * together only after every field has been set. Step advances the scene in fixed 0.02 s frames.
 * Contact, Enter and TouchProbes send trigger and collision messages, and Fly and Click move the
 * player or press a button across frames.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The host's part for the engine stand-in: builds the level in code as the scene would hold it,
/// with the fields the inspector would set, and delivers what the physics engine would. It is not a
/// scene asset. Missing art and sounds are blank placeholders.
/// </summary>
public class Level
{
    /// <summary>
    /// Seconds per frame for every Step, so 50 frames make one second. Program relies on this for
    /// its timed checks, such as Step(140) for 2.8 s.
    /// </summary>
    const float FrameTime = 0.02f;
    /// <summary>
    /// Layer index for level geometry. Box puts objects on it, and the player's masks are 1
    /// &lt;&lt; 8 = 256, so they see only these objects.
    /// </summary>
    const int Geometry = 8;

    public GameObject player, cam, crowTriggerObject, tiltedFloor, pushable;
    public Logic logic;
    public FPSWalker walker;
    public Vvvvvv vvvvvv;
    public MouseLook lookY;
    public PlayerEffects effects;
    public carryItems carry;
    public GUIText narrativeText;
    public GUITexture crosshair;
    /// <summary>
    /// Filled in the constructor in order. Index 0 sits at x = -24 and index 8 at x = 24, six apart
    /// on z = -160, and index 9 sits at (0, 1, -200).
    /// </summary>
    public List<trinketCollector> trinkets = new List<trinketCollector>();
    public TrinketLineHelper lineHelper;
    public CrowDirector director;
    public puzzleActivator puzzle;
    public narrativeActivate narrative;
    public SavePoint savePoint;
    public ScriptedFall scriptedFall;
    public SkyboxTrigger skyZone;
    public SkyboxGod god;
    public SkyboxHazeWatcher haze;
    public ImpactSounds impact;
    public crowController singleCrow;
    public GameObject singleCrowModel;
    public FootstepsHeadbob headbob;
    public CharacterController rigController;

    /// <summary>
    /// The parentless objects created while building, all kept inactive until the constructor's
    /// last loop. Prefab takes an object out of this list, so that object never becomes active.
    /// </summary>
    readonly List<GameObject> roots = new List<GameObject>();

    public Level()
    {
        // Clearing the scene and seeding the random numbers with 1 means every Level starts from
        // the same empty scene and the same random sequence. This lets each feature in Program run
        // on an identical fresh level.
        Scene.Clear();
        Random.seed = 1;
        // These are the level's default sky tint and fog values. The sky zone further down gets
        // its own colours and a fog range of 50 to 100, so any change made there shows against
        // these.
        RenderSettings.skybox = new Material();
        RenderSettings.skybox.SetColor("_Tint", new Color(.5f, .5f, .5f));
        RenderSettings.fogColor = new Color(.6f, .7f, .8f);
        RenderSettings.fogStartDistance = 10;
        RenderSettings.fogEndDistance = 300;

        // The LOGIC root holds Logic, and the narrative text and crosshair hang under it. The text
        // starts disabled until a narrative point shows it.
        GameObject logicObject = Make("LOGIC", null, Vector3.zero);
        logic = logicObject.AddComponent<Logic>();
        narrativeText = Make("NarrativeText", logicObject.transform, Vector3.zero).AddComponent<GUIText>();
        narrativeText.enabled = false;
        crosshair = Make("Crosshair", logicObject.transform, Vector3.zero).AddComponent<GUITexture>();

        // Floor and walls: the ray and ground masks both take the geometry layer.
        Box("Floor", new Vector3(0, -.5f, 0), new Vector3(500, 1, 500), Quaternion.identity);
        // The wall is one unit thick and centred at z = 20.5, so its near face lies at z = 20.
        // Program flies the player to z = 20 after a shift.
        Box("Wall", new Vector3(0, 10, 20.5f), new Vector3(60, 20, 1), Quaternion.identity);
        // The floor is tilted 5 degrees about z and placed at x = 40, where the floor alignment
        // check puts the player.
        tiltedFloor = Box("Tilted Floor", new Vector3(40, .5f, 0), new Vector3(10, 1, 10), Quaternion.Euler(0, 0, 5));

        // The crate is tagged Pushable and has its own rigidbody. The push and gravity switch
        // checks test whether it gets woken.
        pushable = Make("Crate", null, new Vector3(3, .5f, 3));
        pushable.tag = "Pushable";
        pushable.AddComponent<Rigidbody>();
        pushable.AddComponent<BoxCollider>();

        // The surface tester is built before the player because Vvvvvv takes it as its prefab.
        SurfaceTester testerPrefab = MakeSurfaceTester();

        player = Make("Player", null, Vector3.zero);
        player.tag = "Player";
        player.AddComponent<Rigidbody>();
        // The collider is centred one unit above the player's origin.
        player.AddComponent<BoxCollider>().center = new Vector3(0, 1, 0);
        // The camera sits 1.6 above the player's origin, so camera heights read in Program start
        // from y = 1.6.
        cam = Make("Camera", player.transform, new Vector3(0, 1.6f, 0));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        vvvvvv = player.AddComponent<Vvvvvv>();
        // Both masks contain only the geometry layer. The ray and ground tests therefore ignore
        // the player, the crate and every trigger.
        vvvvvv.rayMask = 1 << Geometry;
        vvvvvv.groundMask = 1 << Geometry;
        vvvvvv.surfaceTesterPrefab = testerPrefab;
        // Five trajectory points. Program reads index 4 of the player's LineRenderer as the last
        // one.
        vvvvvv.linePts = new Vector3[5];
        walker = player.AddComponent<FPSWalker>();
        // The look script on the body takes the X axis (yaw), and the one on the camera takes the
        // Y axis (pitch).
        player.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseX;
        player.AddComponent<PushRigidbodies>();
        player.AddComponent<LineRenderer>();
        carry = player.AddComponent<carryItems>();
        lookY = cam.AddComponent<MouseLook>();
        lookY.axes = MouseLook.RotationAxes.MouseY;
        cam.AddComponent<AudioSource>();
        effects = cam.AddComponent<PlayerEffects>();
        effects.gravitySound = Clip("shift");
        effects.gravityFailedSound = Clip("shift failed");
        effects.landingSound = Clip("landing");
        effects.fallLandingSound = Clip("fall landing");
        effects.footsteps = new[] { Clip("step 1"), Clip("step 2") };
        // The shake child carries the particle emitter and a wind sound. PlayerEffects reads both
        // through shakeParticles.
        GameObject shake = Make("Shake", cam.transform, Vector3.zero);
        effects.shakeParticles = shake.AddComponent<ParticleEmitter>();
        shake.AddComponent<AudioSource>().clip = Clip("wind");
        // A trigger that moves with the player. Program sends it a souvenir's collider to stand
        // for the player meeting a souvenir.
        crowTriggerObject = Make("CrowTrigger", player.transform, Vector3.zero);
        crowTriggerObject.AddComponent<BoxCollider>();
        crowTriggerObject.AddComponent<CrowTrigger>();

        // Ten souvenirs: crows 0..8 take the first nine, the far tenth stays free for roaming.
        for (int i = 0; i < 10; i++)
            trinkets.Add(MakeTrinket(i < 9 ? new Vector3(-24 + 6 * i, 1, -160) : new Vector3(0, 1, -200)));
        // The line helper hangs under the first souvenir, so it is positioned with that souvenir.
        lineHelper = Make("Line", trinkets[0].transform, Vector3.zero).AddComponent<TrinketLineHelper>();

        // The director stands at (0, 5, -150), between the start and the row of souvenirs.
        GameObject directorObject = Make("Crow Director", null, new Vector3(0, 5, -150));
        directorObject.AddComponent<AudioSource>().clip = Clip("burst");
        directorObject.AddComponent<BoxCollider>();
        directorObject.AddComponent<ParticleSystem>();
        director = directorObject.AddComponent<CrowDirector>();
        director.giantCrow = Make("Giant Crow", directorObject.transform, Vector3.zero).AddComponent<SkinnedMeshRenderer>();
        GameObject crow = Make("Crow", null, Vector3.zero);
        // CrowDirector copies this crow. The copies are what Program later finds by type, and each
        // one has a model child with the five animation clips.
        Prefab(crow);
        director.crowPrefab = crow.AddComponent<CrowNew>();
        crow.AddComponent<AudioSource>().clip = Clip("caw");
        crow.AddComponent<BoxCollider>();
        GameObject model = Make("model", crow.transform, Vector3.zero);
        model.AddComponent<CrowModel>();
        CrowClips(model);

        GameObject puzzleObject = Make("Puzzle", null, new Vector3(-10, 0, 10));
        puzzleObject.AddComponent<BoxCollider>();
        puzzle = puzzleObject.AddComponent<puzzleActivator>();
        // Make sets world positions, so with i = 0 and 1 the pieces hang at x = -10 and x = -9,
        // three units up. Their gravity is off so they stay there.
        for (int i = 0; i < 2; i++)
            Make("Piece", puzzleObject.transform, new Vector3(i - 10, 3, 10)).AddComponent<Rigidbody>().useGravity = false;

        GameObject narrativeObject = Make("Narrative Point", null, new Vector3(10, 0, 10));
        narrativeObject.AddComponent<BoxCollider>();
        narrativeObject.AddComponent<AudioSource>().clip = Clip("whisper");
        narrativeObject.AddComponent<Light>();
        narrative = narrativeObject.AddComponent<narrativeActivate>();
        // This line is what the narrative text shows when the point is entered.
        narrative.narrativeTextLine = "Aim at a surface and release to fall toward it.";

        GameObject savePointObject = Make("Save Point", null, new Vector3(0, 0, 10));
        savePointObject.AddComponent<BoxCollider>();
        savePoint = savePointObject.AddComponent<SavePoint>();

        GameObject fallObject = Make("Scripted Fall", null, new Vector3(-20, 5, 0));
        fallObject.AddComponent<BoxCollider>();
        scriptedFall = fallObject.AddComponent<ScriptedFall>();
        // A scripted gravity of length 10 pointing along +x.
        scriptedFall.scriptedGravity = new Vector3(10, 0, 0);

        GameObject zone = Make("Sky Zone", null, new Vector3(20, 0, -10));
        zone.AddComponent<BoxCollider>();
        skyZone = zone.AddComponent<SkyboxTrigger>();
        // These local sky and fog values differ from the defaults above, so entering and leaving
        // the zone shows in RenderSettings.
        skyZone.localSky = new Color(.9f, .3f, .1f);
        skyZone.localFog = new Color(.2f, .1f, .1f);
        skyZone.localFogStart = 50;
        skyZone.localFogEnd = 100;
        god = Make("Sky", null, Vector3.zero).AddComponent<SkyboxGod>();
        // Rotation speed per axis for the sky. Only y is non-zero.
        god.rotateVector = new Vector3(0, .5f, 0);
        GameObject hazeObject = Make("Haze", null, Vector3.zero);
        // The haze starts white with alpha 0.4.
        hazeObject.AddComponent<ParticleSystem>().startColor = new Color(1, 1, 1, .4f);
        haze = hazeObject.AddComponent<SkyboxHazeWatcher>();

        GameObject stone = Make("Stone", null, new Vector3(5, 0, -5));
        stone.AddComponent<BoxCollider>();
        stone.AddComponent<AudioSource>();
        impact = stone.AddComponent<ImpactSounds>();
        // Two knock clips for the stone to pick from on impact.
        impact.sounds = new[] { Clip("knock 1"), Clip("knock 2") };

        GameObject perch = Make("Crow Perch", null, new Vector3(-20, 0, -10));
        perch.AddComponent<BoxCollider>();
        perch.AddComponent<crowFly>();
        singleCrow = perch.AddComponent<crowController>();
        // The perched crow is a separate root, not a child of the perch, so crowController moves
        // it through its crow field.
        singleCrowModel = Make("Perched Crow", null, new Vector3(-20, 2, -10));
        CrowClips(singleCrowModel);
        GameObject path = Make("Crow Path", null, Vector3.zero);
        singleCrow.crow = singleCrowModel;
        singleCrow.crowPath = path;
        // The path has two points, and the single crow check reads the model's position at the
        // last one.
        singleCrowModel.AddComponent<crowMover>().pathPoints = new[] {
            Make("Point 1", path.transform, new Vector3(-20, 10, 0)), Make("Point 2", path.transform, new Vector3(-10, 12, 10)) };

        // A rig of its own for FootstepsHeadbob, moved by its CharacterController.
        GameObject rig = Make("Walker Rig", null, new Vector3(0, 0, -100));
        // FPSWalker is disabled here, so only direct Move calls on the CharacterController
        // displace this rig.
        rig.AddComponent<FPSWalker>().enabled = false;
        rigController = rig.AddComponent<CharacterController>();
        // The head sits 1.6 above the rig, like the player's camera. Its footsteps have a single
        // clip.
        GameObject head = Make("Head", rig.transform, new Vector3(0, 1.6f, 0));
        head.AddComponent<AudioSource>();
        headbob = head.AddComponent<FootstepsHeadbob>();
        headbob.footsteps = new[] { Clip("rig step") };

        // Every root is activated only now, after all fields are set. Children follow their roots'
        // activity.
        foreach (GameObject g in roots)
            g.active = true;
    }

    /// <summary>
    /// A parentless object is made inactive and recorded in roots, while a child follows its
    /// parent. The position is set after parenting, so it is always a world position.
    /// </summary>
    GameObject Make(string name, Transform parent, Vector3 position)
    {
        GameObject g = new GameObject(name);
        if (parent == null) { g.active = false; roots.Add(g); }
        g.transform.parent = parent;
        g.transform.position = position;
        return g;
    }

    /// <summary>A prefab stays inactive: it is only copied by Instantiate.</summary>
    void Prefab(GameObject g) { roots.Remove(g); }

    /// <summary>
    /// The collider's size carries the extent, and the scale stays at one. The object is put on the
    /// geometry layer so both of Vvvvvv's masks hit it.
    /// </summary>
    GameObject Box(string name, Vector3 position, Vector3 size, Quaternion rotation)
    {
        GameObject g = Make(name, null, position);
        g.layer = Geometry;
        g.transform.rotation = rotation;
        g.AddComponent<BoxCollider>().size = size;
        return g;
    }

    /// <summary>
    /// The clip holds only a name. Program tells sounds apart by this name.
    /// </summary>
    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    /// <summary>
    /// Builds the inactive surface tester prefab. It has two projectors with line renderers, a
    /// spike renderer, and three probes at x = -1, 0 and 1.
    /// </summary>
    SurfaceTester MakeSurfaceTester()
    {
        GameObject g = Make("SurfaceTester", null, Vector3.zero);
        Prefab(g);
        SurfaceTester t = g.AddComponent<SurfaceTester>();
        Transform[] projectors = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject p = Make("Projector " + (i + 1), g.transform, Vector3.zero);
            p.AddComponent<Projector>();
            p.AddComponent<LineRenderer>();
            projectors[i] = p.transform;
        }
        t.projector1 = projectors[0];
        t.projector2 = projectors[1];
        t.spike = Make("Spike", g.transform, Vector3.zero).AddComponent<Renderer>();
        t.probes = new SurfaceTesterProbe[3];
        for (int i = 0; i < 3; i++)
        {
            t.probes[i] = Make("Probe " + i, g.transform, new Vector3(i - 1, 0, .5f)).AddComponent<SurfaceTesterProbe>();
            // Only probe 2 is in veto mode. TouchProbes(false) therefore reaches probes 0 and 1,
            // and TouchProbes(true) reaches probe 2.
            t.probes[i].vetoMode = i == 2;
        }
        return t;
    }

    /// <summary>
    /// Each souvenir is tagged Trinket. Its Effects child sits at the same spot with a chime, and
    /// its Text Mesh child sits one unit above.
    /// </summary>
    trinketCollector MakeTrinket(Vector3 position)
    {
        GameObject g = Make("Souvenir", null, position);
        g.tag = "Trinket";
        g.AddComponent<BoxCollider>();
        g.AddComponent<ParticleSystem>();
        g.AddComponent<Renderer>();
        Make("Effects", g.transform, position).AddComponent<AudioSource>().clip = Clip("chime");
        GameObject text = Make("Text Mesh", g.transform, position + Vector3.up);
        text.AddComponent<TextMesh>();
        text.AddComponent<Renderer>();
        trinketCollector t = g.AddComponent<trinketCollector>();
        t.souvenirIcon = new Texture2D();
        return t;
    }

    static void CrowClips(GameObject g)
    {
        Animation a = g.AddComponent<Animation>();
        // Adds five empty clips under the names the crow scripts play.
        foreach (string clip in new[] { "fly", "takeOff", "land", "idle", "peck" })
            a.AddClip(new AnimationClip(), clip);
    }

    /// <summary>Steps the engine a number of frames.</summary>
    public void Step(int frames = 1)
    {
        // Runs each frame as one Scene.Step of 0.02 s. For example, Step(25) advances half a
        // second.
        for (int i = 0; i < frames; i++)
            Scene.Step(FrameTime);
    }

    /// <summary>
    /// Delivers a contact as the physics engine would: only to an active object with an enabled
    /// collider.
    /// </summary>
    public void Contact(Component trigger, string message, object other)
    {
        // The Unity object test fails for a null or destroyed component. A repeated Enter on an
        // object that has since disabled its collider or destroyed itself is therefore dropped, as
        // a real engine would drop it.
        if (trigger && trigger.gameObject.active && trigger.collider != null && trigger.collider.enabled)
            trigger.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The player's collider is passed as the other party of the trigger.
    /// </summary>
    public void Enter(Component trigger) { Contact(trigger, "OnTriggerEnter", player.collider); }

    /// <summary>The wall under the reticule touches its probes, as the trigger contacts would.</summary>
    public void TouchProbes(bool veto)
    {
        // Sends OnTriggerEnter with no argument to the current surface tester's probes whose veto
        // flag matches.
        foreach (SurfaceTesterProbe p in vvvvvv.getSurfaceTester().probes)
            if (p.vetoMode == veto)
                p.gameObject.SendMessage("OnTriggerEnter");
    }

    /// <summary>Moves the player to a point over some frames, as gravity would carry it.</summary>
    public void Fly(Vector3 to, int frames)
    {
        // Counts from 1, so the first frame already moves and the last frame puts the player
        // exactly on the target. For example, from y = 5 to y = 0.5 over 9 frames the player moves
        // 0.5 per frame.
        Vector3 from = player.transform.position;
        for (int i = 1; i <= frames; i++)
        {
            player.transform.position = Vector3.Lerp(from, to, (float)i / frames);
            Step();
        }
    }

    /// <summary>Holds a button for one frame and releases it in the next.</summary>
    public void Click(string button)
    {
        // The first Step sees the button held and the second sees it released. FPSWalker's
        // GetButtonUp check acts on that second frame.
        Input.SetButton(button, true);
        Step();
        Input.SetButton(button, false);
        Step();
    }
}
