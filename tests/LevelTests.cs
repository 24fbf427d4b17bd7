using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's scene, time, input and gravity are static: one test at a time, each on a fresh level.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test for each feature of the game, through the level as the program joins the scripts, then
/// the rules and branches those features rest on.
/// </summary>
public class LevelTests
{
    /// <summary>
    /// One Step after building lets every script run its first frame, so tests start from a settled
    /// level.
    /// </summary>
    static Level Start()
    {
        Level l = new Level();
        l.Step();
        return l;
    }

    /// <summary>
    /// Reads the name of the latest clip on the component's audio; it throws if nothing has been
    /// played yet.
    /// </summary>
    static string LastSound(Component c) { return c.audio.played.Last().name; }

    /// <summary>
    /// Compares by distance, not by each axis, so the tolerance is a radius around the expected
    /// point.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = .01f)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, expected + " expected, " + actual + " found");
    }

    /// <summary>
    /// After the release one more Step runs, so the script sees the button go up before the test
    /// checks its result.
    /// </summary>
    static void Hold(Level l, string button, int frames)
    {
        Input.SetButton(button, true);
        l.Step(frames);
        Input.SetButton(button, false);
        l.Step();
    }

    /// <summary>
    /// Low starts at 9 and high at −9, so the first sample sets both. Clamp(low, −9, y) keeps the
    /// smaller of low and y, and Clamp(high, y, 9) keeps the larger. For heights swinging between
    /// 0.1 and −0.1 the result is 0.2, the bob's peak-to-peak range over 40 frames.
    /// </summary>
    static float BobRange(Level l, Transform head, System.Action move)
    {
        float low = 9, high = -9;
        for (int i = 0; i < 40; i++)
        {
            move();
            l.Step();
            low = Mathf.Clamp(low, -9, head.localPosition.y);
            high = Mathf.Clamp(high, head.localPosition.y, 9);
        }
        return high - low;
    }

    [Fact]
    public void Walk_AxesMoveInTheFloorPlaneAndAFallLandsWithOnLandedFall()
    {
        Level l = Start();
        // A yaw of 90 turns forward onto +x, so the Vertical axis must give x = 6 while the upward
        // 3 set by hand is kept.
        l.player.transform.rotation = Quaternion.Euler(0, 90, 0);
        l.player.rigidbody.velocity = new Vector3(0, 3, 0);
        Input.SetAxis("Vertical", 1);
        l.Step();
        Near(new Vector3(6, 3, 0), l.player.rigidbody.velocity);
        Input.SetAxis("Vertical", 0);
        // Lifting the player to 5 takes the walker off the ground, and the flight back down must
        // count a fall of 4 and then clear it on landing.
        l.player.transform.position = new Vector3(0, 5, 0);
        l.Step();
        Assert.False(l.walker.grounded);
        l.Fly(new Vector3(0, 1, 0), 4);
        Assert.Equal(4, l.walker.fallDistance, 3);
        l.Fly(Vector3.zero, 1);
        Assert.True(l.walker.grounded);
        Assert.Equal(0, l.walker.fallDistance);
        Assert.Equal("fall landing", LastSound(l.effects));
    }

    [Fact]
    public void MouseLook_TurnsPitchesInvertsAndReadsThePitchBack()
    {
        Level l = Start();
        // Mouse X 2 is expected to give 10 degrees of yaw. Mouse Y 20 is expected to give a pitch
        // of 60, which the camera shows as 300, or −60 wrapped into 0 to 360.
        Input.SetAxis("Mouse X", 2);
        Input.SetAxis("Mouse Y", 20);
        l.Step();
        Input.SetAxis("Mouse X", 0);
        Input.SetAxis("Mouse Y", 0);
        Assert.Equal(10, l.player.transform.localEulerAngles.y, 3);
        Assert.Equal(60, l.lookY.rotationY);
        Assert.Equal(300, l.cam.transform.localEulerAngles.x, 2);
        l.Click("Invert Y");
        Assert.Equal(60, l.cam.transform.localEulerAngles.x, 2);
        // The gamepad toggle needs a long hold: 100 frames leave the view as it was, while 200
        // frames flip it back.
        Hold(l, "Invert Y Gamepad", 100);
        Assert.Equal(60, l.cam.transform.localEulerAngles.x, 2);
        Hold(l, "Invert Y Gamepad", 200);
        Assert.Equal(300, l.cam.transform.localEulerAngles.x, 2);
        // Disabling and enabling lookY makes it read the pitch back from the camera. A camera x of
        // 30 gives −30, and −30 gives 30. With Invert Y on, a camera x of 30 stays 30 after a
        // frame.
        l.cam.transform.localEulerAngles = new Vector3(30, 0, 0);
        l.lookY.enabled = false;
        l.lookY.enabled = true;
        Assert.Equal(-30, l.lookY.rotationY, 3);
        l.cam.transform.localEulerAngles = new Vector3(-30, 0, 0);
        l.lookY.enabled = false;
        l.lookY.enabled = true;
        Assert.Equal(30, l.lookY.rotationY, 3);
        l.Click("Invert Y");
        l.cam.transform.localEulerAngles = new Vector3(30, 0, 0);
        l.lookY.enabled = false;
        l.lookY.enabled = true;
        l.Step();
        Assert.Equal(30, l.cam.transform.localEulerAngles.x, 2);
    }

    [Fact]
    public void Aim_ReticuleOnTheSurfaceWithProbesAndAimingAids()
    {
        Level l = Start();
        l.Step();
        // The reticule sits on the surface straight ahead, 1.6 up and 19.5 out, facing forward. It
        // can only gravitize once the probes report free space, and the spike shows only while
        // Fire1 is held.
        SurfaceTester tester = l.vvvvvv.getSurfaceTester();
        Near(new Vector3(0, 1.6f, 19.5f), tester.transform.position);
        Near(Vector3.forward, tester.transform.forward);
        Assert.False(tester.canGravitize);
        l.TouchProbes(false);
        l.Step();
        Assert.True(tester.canGravitize);
        Assert.False(tester.spike.enabled);
        Input.SetButton("Fire1", true);
        l.Step(2);
        Assert.True(tester.spike.enabled);
        l.TouchProbes(true);
        l.Step();
        Assert.False(tester.canGravitize);
        Assert.False(tester.spike.enabled);
        l.player.transform.rotation = Quaternion.Euler(0, 180, 0);
        l.Step();
        Assert.Equal(-10000, tester.transform.position.y);
        l.vvvvvv.destroyScript();
        Assert.True(l.vvvvvv.getSurfaceTester() == null);
    }

    [Fact]
    public void Aim_CrosshairColourByTestAndHiddenOnlyWhileAirborne()
    {
        Level l = Start();
        l.Step(2);
        // Each result of the switch test has its own colour: 0 gives blue .75, 1 gives red .15,
        // and turning 30 degrees gives 2 with red .75.
        Assert.Equal(0, l.vvvvvv.GravitySwitchTest());
        Assert.Equal(.75f, l.crosshair.color.b, 3);
        l.TouchProbes(false);
        l.Step(2);
        Assert.Equal(1, l.vvvvvv.GravitySwitchTest());
        Assert.Equal(.15f, l.crosshair.color.r, 3);
        l.player.transform.rotation = Quaternion.Euler(0, 30, 0);
        l.Step(2);
        Assert.Equal(2, l.vvvvvv.GravitySwitchTest());
        Assert.Equal(.75f, l.crosshair.color.r, 3);
        // The crosshair hides for as long as the player is off the ground and shows again on
        // landing.
        l.player.transform.position = new Vector3(0, 5, 0);
        l.Step();
        Assert.False(l.crosshair.enabled);
        l.player.transform.position = Vector3.zero;
        l.Step();
        Assert.True(l.crosshair.enabled);
    }

    [Fact]
    public void GravitySwitch_ReleasingFire1OnAValidWallShiftsTowardItAndLandsWithOnLandedShift()
    {
        Level l = Start();
        Rigidbody piece = l.puzzle.transform.Find("Piece").rigidbody;
        l.Enter(l.puzzle);
        // The piece is put to sleep by hand so the switch can be seen waking it.
        piece.Sleep();
        l.Step();
        l.TouchProbes(false);
        l.Step();
        l.Click("Fire1");
        // The new gravity points at the wall with a small downward part, (0, −.2, 10), rescaled to
        // a length of 10. The player gets an upward kick of 2 and turns to within 2 degrees of the
        // new up.
        Near(new Vector3(0, -.2f, 10), Physics.gravity);
        Assert.Equal(10, Physics.gravity.magnitude, 3);
        Near(new Vector3(0, 2, 0), l.player.rigidbody.velocity);
        Assert.Equal("shift", LastSound(l.effects));
        Assert.True(Vector3.Angle(l.player.transform.up, -Physics.gravity) < 2);
        Assert.False(piece.IsSleeping());
        // Flying to the wall must play the normal landing, not the fall landing, and clear
        // shifted.
        l.Fly(new Vector3(0, 1.6f, 20), 20);
        Assert.Equal("landing", LastSound(l.effects));
        Assert.False(l.vvvvvv.shifted);
        l.Click("Reset");
        Near(Vector3.zero, l.player.transform.position);
    }

    [Fact]
    public void GravitySwitch_AirborneReleaseOnlyFailsAndTheOldModeFollowsTheNormal()
    {
        Level l = Start();
        l.Step();
        l.TouchProbes(false);
        l.player.transform.position = new Vector3(0, 5, 0);
        l.Step();
        // A release while airborne only plays the failure clip and leaves gravity at its default.
        l.Click("Fire1");
        Assert.Equal("shift failed", LastSound(l.effects));
        Near(new Vector3(0, -9.81f, 0), Physics.gravity);

        l = Start();
        // With the old shift mode, holding Fire1 draws the aim line, whose fifth point reaches
        // forward. On release, gravity points straight along the wall normal with no downward
        // part.
        l.vvvvvv.newShiftMode = false;
        l.Step();
        l.TouchProbes(false);
        Input.SetButton("Fire1", true);
        l.Step(3);
        LineRenderer line = l.player.GetComponent<LineRenderer>();
        Assert.True(line.enabled);
        Assert.True(line.positions[4].z > 0);
        Input.SetButton("Fire1", false);
        l.Step();
        Near(new Vector3(0, 0, 10), Physics.gravity);
    }

    [Fact]
    public void FloorAlignment_TurnsThePlayerExactlyOntoATiltedFloor()
    {
        Level l = Start();
        // The tilted floor is reached at x = 40. Within 20 frames the player must match its up to
        // 0.05 degrees, and gravity must become the floor's down at 10.
        l.player.transform.position = new Vector3(40, 1, 0);
        l.Step(20);
        Vector3 floorUp = l.tiltedFloor.transform.up;
        Assert.True(Vector3.Angle(l.player.transform.up, floorUp) < .05f);
        Near(-floorUp * 10, Physics.gravity);
    }

    [Fact]
    public void PlayerEffects_BobStepsShakeAndLand()
    {
        Level l = Start();
        // Walking bobs the camera by 0.2 and plays step clips.
        Input.SetAxis("Vertical", 1);
        Assert.Equal(.2f, BobRange(l, l.cam.transform, () => { }), 2);
        Input.SetAxis("Vertical", 0);
        Assert.StartsWith("step", LastSound(l.effects));
        // A fall from 40 down to 10 must set the shake emission to 10 and the shake volume to 0.2.
        // Landing plays the fall landing clip and dips the camera below its rest height.
        l.player.transform.position = new Vector3(0, 40, 0);
        l.Step();
        l.Fly(new Vector3(0, 10, 0), 10);
        Assert.Equal(10, l.effects.shakeParticles.minEmission, 3);
        Assert.Equal(.2f, l.effects.shakeParticles.audio.volume, 3);
        l.Fly(Vector3.zero, 5);
        l.Step();
        Assert.Equal("fall landing", LastSound(l.effects));
        Assert.True(l.cam.transform.localPosition.y < 0);
    }

    [Fact]
    public void PlayerEffects_HeadBobComesBackAfterAShortFall()
    {
        Level l = Start();
        // After a short fall from 3 and two settling frames, walking must bob by the full 0.2
        // again.
        l.player.transform.position = new Vector3(0, 3, 0);
        l.Step();
        l.Fly(Vector3.zero, 3);
        l.Step(2);
        Input.SetAxis("Vertical", 1);
        Assert.Equal(.2f, BobRange(l, l.cam.transform, () => { }), 2);
    }

    [Fact]
    public void FootstepsHeadbob_BobsAndStepsWhileTheControllerMoves()
    {
        Level l = Start();
        // The rig's head bobs by 0.1 while the controller moves 0.1 forward each frame, and it
        // plays its own step clip.
        Assert.Equal(.1f, BobRange(l, l.headbob.transform, () => l.rigController.Move(new Vector3(0, 0, .1f))), 2);
        Assert.Equal("rig step", LastSound(l.headbob));
    }

    [Fact]
    public void Checkpoints_ResetRestoresTheSaveAndThePuzzleInPlay()
    {
        Level l = Start();
        trinketCollector souvenir = l.trinkets[0];
        // The souvenir saves a checkpoint at the player's place, one unit below it, with a yaw of
        // 45.
        Vector3 checkpoint = souvenir.transform.position - Vector3.up;
        l.player.transform.position = checkpoint;
        l.player.transform.rotation = Quaternion.Euler(0, 45, 0);
        l.Enter(souvenir);
        Transform piece = l.puzzle.transform.Find("Piece");
        Vector3 pieceStart = piece.position;
        l.Enter(l.puzzle);
        // Everything changed after the save must be undone by Reset. That covers position,
        // rotation, velocity, gravity and the moved piece. It also re-arms the puzzle, with the
        // piece's gravity off and its trigger on. The collected souvenir stays in the list.
        piece.position += Vector3.up;
        l.player.transform.position = new Vector3(5, 3, 5);
        l.player.transform.rotation = Quaternion.identity;
        l.player.rigidbody.velocity = new Vector3(3, 0, 0);
        Physics.gravity = new Vector3(10, 0, 0);
        l.Click("Reset");
        Near(checkpoint, l.player.transform.position);
        Assert.Equal(45, l.player.transform.rotation.eulerAngles.y, 2);
        Near(new Vector3(0, -9.81f, 0), Physics.gravity);
        Near(Vector3.zero, l.player.rigidbody.velocity);
        Near(pieceStart, piece.position);
        Assert.False(piece.rigidbody.useGravity);
        Assert.True(l.puzzle.collider.enabled);
        Assert.Equal(new[] { souvenir }, l.logic.trinkets);

        // The save point removes itself on entry, and Reset then returns to (0, 0, 10).
        l.player.transform.position = l.savePoint.transform.position;
        l.Enter(l.savePoint);
        Assert.True(l.savePoint == null);
        l.player.transform.position = Vector3.zero;
        l.Click("Reset");
        Near(new Vector3(0, 0, 10), l.player.transform.position);
    }

    [Fact]
    public void Souvenirs_CollectedOnceWithCaptionSoundAndFade()
    {
        Level l = Start();
        trinketCollector t = l.trinkets[0];
        Transform text = t.transform.Find("Text Mesh");
        l.player.transform.position = t.transform.position - Vector3.up;
        // Entering twice still collects once. The souvenir hides, and its caption shows and plays
        // the chime.
        l.Enter(t);
        l.Enter(t);
        Assert.Single(l.logic.trinkets);
        Assert.True(text.renderer.enabled);
        Assert.False(t.renderer.enabled);
        Assert.Equal("chime", LastSound(t.transform.Find("Effects")));
        // The caption fades to 0.5 alpha after 25 frames and to 0.25 after 40 more frames with the
        // player 15 farther off. It keeps facing the camera.
        l.Step(25);
        Assert.Equal(.5f, text.renderer.material.GetColor("_Color").a, 1);
        l.player.transform.position += new Vector3(0, 0, 15);
        l.Step(40);
        Assert.Equal(.25f, text.renderer.material.GetColor("_Color").a, 2);
        Assert.True(Vector3.Angle(text.forward, l.cam.transform.position - text.position) < .1f);
    }

    [Fact]
    public void Souvenirs_LineHelperEasesUpAgainstGravity()
    {
        Level l = Start();
        // With gravity along −x, the helper's up must turn to +x, against gravity, within 100
        // frames.
        Physics.gravity = new Vector3(-10, 0, 0);
        l.Step(100);
        Assert.True(Vector3.Angle(l.lineHelper.transform.up, Vector3.right) < 5);
    }

    [Fact]
    public void NarrativeText_ShowsTheLineForReadTimeThenRemovesThePoint()
    {
        Level l = Start();
        narrativeActivate point = l.narrative;
        l.Enter(point);
        Assert.True(l.narrativeText.enabled);
        Assert.Equal(point.narrativeTextLine, l.narrativeText.text);
        // The line shows at (.5, .6, 0) with a whisper, and the point's light turns off. It still
        // shows after 140 frames, is gone by 160, and the point is removed.
        Near(new Vector3(.5f, .6f, 0), l.narrativeText.transform.position);
        Assert.Equal("whisper", LastSound(point));
        Assert.False(point.GetComponent<Light>().enabled);
        l.Step(140);
        Assert.True(l.narrativeText.enabled);
        l.Step(20);
        Assert.False(l.narrativeText.enabled);
        Assert.True(point == null);
    }

    [Fact]
    public void Puzzles_PiecesHangUntilThePlayerEntersThenFallAwake()
    {
        Level l = Start();
        Rigidbody piece = l.puzzle.transform.Find("Piece").rigidbody;
        Assert.False(piece.useGravity);
        // Entering the puzzle turns gravity on for the hanging piece, wakes it and disables the
        // puzzle's trigger so it fires once.
        l.Enter(l.puzzle);
        Assert.True(piece.useGravity);
        Assert.False(piece.IsSleeping());
        Assert.False(l.puzzle.collider.enabled);
    }

    [Fact]
    public void CrowFlock_BurstSpawnsNineCrowsOntoSouvenirsThatRoamAndFlee()
    {
        Level l = Start();
        // Entering the director plays one clip, disables its trigger and starts its particles. By
        // 51 frames the giant crow is hidden.
        l.Enter(l.director);
        Assert.Single(l.director.audio.played);
        Assert.False(l.director.collider.enabled);
        Assert.True(l.director.particleSystem.isPlaying);
        l.Step(51);
        Assert.False(l.director.giantCrow.enabled);
        // After 160 more frames there are nine crows, crow i idle on trinket i, and only the first
        // has played a sound.
        l.Step(160);
        CrowNew[] crows = Program.Crows();
        Assert.Equal(9, crows.Length);
        Assert.Single(crows[0].audio.played);
        Assert.Empty(crows[1].audio.played);
        for (int i = 0; i < 9; i++)
        {
            Assert.Same(l.trinkets[i], crows[i].target);
            Assert.True(crows[i].isIdle);
            Near(l.trinkets[i].transform.position, crows[i].transform.position);
        }
        // The player entering crow 4's trigger sends it on to trinket 9. Trinket 4 touching the
        // crow trigger retargets crow 0 to trinket 4.
        l.Contact(crows[4], "OnTriggerEnter", l.player.collider);
        l.Step();
        l.Contact(crows[4], "OnTriggerExit", l.player.collider);
        Assert.Same(l.trinkets[9], crows[4].target);
        l.Contact(l.crowTriggerObject.GetComponent<CrowTrigger>(), "OnTriggerEnter", l.trinkets[4].collider);
        Assert.Same(l.trinkets[4], crows[0].target);
        // Over 1100 more frames the crows must play more clips than they had so far.
        int calls = crows.Sum(c => c.audio.played.Count);
        l.Step(1100);
        Assert.True(crows.Sum(c => c.audio.played.Count) > calls);
    }

    [Fact]
    public void CrowFlock_EveryPeckQueuesAPeckAndTheNextComesLater()
    {
        Level l = Start();
        // The 750 frames before the burst check that landing still works when the level has run a
        // while.
        l.Step(750);
        l.Enter(l.director);
        var landed = new System.Collections.Generic.Dictionary<CrowNew, int>();
        for (int frame = 0; frame < 250; frame++)
        {
            l.Step();
            foreach (CrowNew crow in Program.Crows())
            {
                if (crow.isIdle && !landed.ContainsKey(crow))
                    landed[crow] = frame;
                if (landed.ContainsKey(crow) && landed[crow] + 2 == frame)
                {
                    // The landing's idle, then one peck call: its pecks and idle, and no other so soon.
                    var queued = crow.transform.Find("model").animation.queued;
                    Assert.Equal(2, queued.Count(c => c == "idle"));
                    Assert.Contains("peck", queued);
                }
            }
        }
        // All nine crows must land within 250 frames.
        Assert.Equal(9, landed.Count);
    }

    [Fact]
    public void SingleCrow_TakesOffFliesThePathAndAnswersByState()
    {
        Level l = Start();
        Animation a = l.singleCrowModel.GetComponent<Animation>();
        l.Enter(l.singleCrow);
        // Take-off lasts 10 frames before the state reads fly. A peck while flying leaves the
        // take-off animation playing.
        Assert.Equal("takeOff", l.singleCrow.getState());
        l.Step(9);
        Assert.Equal("takeOff", l.singleCrow.getState());
        l.Step();
        Assert.Equal("fly", l.singleCrow.getState());
        l.singleCrow.peck();
        Assert.Equal("takeOff", a.current);
        l.Step(40);
        // After 40 frames of flight the crow is at (−10, 12, 10).
        Near(new Vector3(-10, 12, 10), l.singleCrowModel.transform.position);
        l.singleCrow.land();
        Assert.Equal("idle", l.singleCrow.getState());
        Assert.Equal("land", a.current);
        // Once the crow has landed, a peck plays peck and queues idle behind it.
        l.singleCrow.peck();
        Assert.Equal("peck", a.current);
        Assert.Equal(new[] { "idle" }, a.queued);
    }

    [Fact]
    public void Carry_HoldsATouchedTrinketTwoAheadUntilDropped()
    {
        Level l = Start();
        GameObject item = l.trinkets[9].gameObject;
        // A touched trinket is held two units ahead of the player with its collider off.
        l.Contact(l.carry, "OnCollisionEnter", new Collision { gameObject = item });
        l.player.transform.position = new Vector3(1, 0, 0);
        l.Step();
        Near(new Vector3(1, 0, 2), item.transform.position);
        Assert.False(item.collider.enabled);
        // Dropping turns its collider back on and leaves it in place while the player moves away.
        l.carry.dropItem();
        Assert.True(item.collider.enabled);
        l.player.transform.position = new Vector3(5, 0, 0);
        l.Step();
        Near(new Vector3(1, 0, 2), item.transform.position);
    }

    [Fact]
    public void Push_ShovesPushablesSidewaysNotBelowAndWakesThemOnGravityChange()
    {
        Level l = Start();
        Rigidbody crate = l.pushable.rigidbody;
        // A push from above leaves the crate still. A sideways hit along (.6, .2, .8) gives (1.2,
        // 0, 1.6), twice the move direction with its vertical part dropped.
        l.Contact(l.carry, "OnControllerColliderHit", new ControllerColliderHit { collider = crate.collider, moveDirection = new Vector3(0, -1, 0) });
        Near(Vector3.zero, crate.velocity);
        l.Contact(l.carry, "OnControllerColliderHit", new ControllerColliderHit { collider = crate.collider, moveDirection = new Vector3(.6f, .2f, .8f) });
        Near(new Vector3(1.2f, 0, 1.6f), crate.velocity);
        // A gravity change must wake a sleeping pushable.
        crate.Sleep();
        Physics.gravity = new Vector3(0, 0, 10);
        l.Step();
        Assert.False(crate.IsSleeping());
    }

    [Fact]
    public void ScriptedFall_SetsGravityPlacesSavesAndTurnsTheView()
    {
        Level l = Start();
        l.player.rigidbody.velocity = new Vector3(0, -10, 0);
        // Entering sets gravity to +x, damps the vertical speed from −10 to −9.85, and places the
        // player at (−20, 6.5, 0) as the new save. It also disables its trigger, and within 20
        // frames the player's up turns to −x.
        l.Enter(l.scriptedFall);
        Near(new Vector3(10, 0, 0), Physics.gravity);
        Assert.Equal(-9.85f, l.player.rigidbody.velocity.y, 3);
        Near(new Vector3(-20, 6.5f, 0), l.player.transform.position);
        Assert.False(l.scriptedFall.collider.enabled);
        l.Step(20);
        Near(new Vector3(-1, 0, 0), l.player.transform.up);
        l.player.transform.position = Vector3.zero;
        l.Click("Reset");
        Near(new Vector3(-20, 6.5f, 0), l.player.transform.position);
    }

    [Fact]
    public void ScriptedFall_LeavesThePlayerInPlaceWithoutScriptedTeleport()
    {
        Level l = Start();
        // With scriptedTeleport off, the fall still runs but the player stays where they are.
        l.scriptedFall.scriptedTeleport = false;
        l.player.transform.position = new Vector3(-20, 5, 0);
        l.Enter(l.scriptedFall);
        Near(new Vector3(-20, 5, 0), l.player.transform.position);
    }

    [Fact]
    public void SkyboxZones_EaseInsideBackOutsideAndRestoreOnQuit()
    {
        Level l = Start();
        // A second zone is in the scene, and it must not undo the eased fog and tint of the zone
        // the player is in.
        new GameObject("Other Zone").AddComponent<SkyboxTrigger>();
        l.Enter(l.skyZone);
        l.Step(100);
        // After 100 frames inside, the fog start eases into 23 to 30. After leaving, it eases back
        // into 10.1 to 20 without reaching 10. Quitting restores a fog start of 10 and a tint of
        // 0.5 at once.
        Assert.InRange(RenderSettings.fogStartDistance, 23, 30);
        Assert.True(RenderSettings.skybox.GetColor("_Tint").r > .6f);
        l.Contact(l.skyZone, "OnTriggerExit", l.player.collider);
        l.Step(100);
        Assert.InRange(RenderSettings.fogStartDistance, 10.1f, 20);
        l.skyZone.gameObject.SendMessage("OnApplicationQuit");
        Assert.Equal(10, RenderSettings.fogStartDistance);
        Assert.Equal(.5f, RenderSettings.skybox.GetColor("_Tint").r);
    }

    [Fact]
    public void SkyAndHaze_SkyTurnsEachFrameAndHazeTakesHalfTheFog()
    {
        Level l = Start();
        // Start's frame plus ten more make 11 frames, so a yaw of 5.5 means the sky turns 0.5
        // degrees each frame.
        l.Step(10);
        Assert.Equal(5.5f, l.god.transform.rotation.eulerAngles.y, 2);
        // The haze takes half the fog's green and a fixed alpha of 0.4.
        Color haze = l.haze.particleSystem.startColor;
        Assert.Equal(RenderSettings.fogColor.g / 2, haze.g, 3);
        Assert.Equal(.4f, haze.a, 3);
    }

    [Fact]
    public void ImpactSounds_ACollisionPlaysOneOfItsClips()
    {
        Level l = Start();
        // A collision plays exactly one clip, and it must be one of the impact's own sounds.
        l.Contact(l.impact, "OnCollisionEnter", new Collision { gameObject = l.player });
        Assert.Contains(l.impact.audio.played.Single(), l.impact.sounds);
    }
}
