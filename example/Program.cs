/*
 * Runs a fixed list of feature checks in order, each on a newly built Level, and prints the values
 * the scripts produced. Each check calls Begin, which records the feature name for the output,
 * builds the level and steps it once. Each check then drives the level through Input axes and
 * buttons, Level's contact and movement helpers, and direct field writes, and reports through
 * Show. Input axes and Physics.gravity are static, so a check that changes them sets some of them
 * back itself before going on.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays each feature of the level in turn through the scripts, on a fresh level each, and prints what
/// the scripts computed. The host sets input, delivers contacts and moves the player where the
/// physics engine would; public calls that no script makes are made as another script would.
/// </summary>
public static class Program
{
    /// <summary>
    /// The current feature's name, set by Begin and put in front of every printed line.
    /// </summary>
    static string feature;

    /// <summary>
    /// Prints lines such as "[Walk] velocity on the axes: (x, y, z)", with the values joined by ",
    /// ".
    /// </summary>
    static void Show(string what, params object[] values) { Console.WriteLine("[" + feature + "] " + what + ": " + string.Join(", ", values)); }

    /// <summary>
    /// Returns the name of the clip played most recently on the component's audio source. LINQ's
    /// Last throws if nothing has been played yet.
    /// </summary>
    static string Last(Component c) { return c.audio.played.Last().name; }

    /// <summary>
    /// Steps once before returning, so every script has run a frame before the check starts.
    /// </summary>
    static Level Begin(string name)
    {
        feature = name;
        Level l = new Level();
        l.Step();
        return l;
    }

    public static void Main()
    {
        // Each feature builds its own Level, so the order changes nothing that the level holds.
        Action[] features = { Walk, MouseLook, Aim, GravitySwitch, FloorAlignment, PlayerEffects, FootstepsHeadbob,
            Checkpoints, Souvenirs, NarrativeText, Puzzles, CrowFlock, SingleCrow, Carry, Push, ScriptedFall,
            SkyboxZones, SkyAndHaze, ImpactSounds };
        foreach (Action a in features)
            a();
    }

    public static void Walk()
    {
        // Walk is first in Main, so gravity still points down here.
        Level l = Begin("Walk");
        Input.SetAxis("Vertical", 1);
        Input.SetAxis("Horizontal", -.5f);
        // At speed 6, Vertical 1 and Horizontal -0.5 make a walk of (-3, 0, 6) in the player's
        // frame. The player is unrotated, so FPSWalker sets that as the world x and z velocity.
        l.Step();
        Show("velocity on the axes", l.player.rigidbody.velocity);
        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Horizontal", 0);
        // At y = 5, FPSWalker's ray starts at y = 6 and reaches only to y = 4.9, short of the
        // floor top at y = 0. The player turns ungrounded, and the fall starts from here.
        l.player.transform.position = new Vector3(0, 5, 0);
        l.Step();
        Show("grounded off a ledge", l.walker.grounded);
        // At y = 0.5 the ray spans from 1.5 down to 0.4 and still misses, so fallDistance reads
        // 4.5 from the start at y = 5.
        l.Fly(new Vector3(0, .5f, 0), 9);
        Show("fallDistance before landing", l.walker.fallDistance);
        // At y = 0 the ray reaches y = -0.1 and hits the floor. No shift happened, so OnLandedFall
        // is broadcast and fallDistance goes back to zero.
        l.Fly(Vector3.zero, 1);
        Show("grounded, fallDistance after landing", l.walker.grounded, l.walker.fallDistance);
        Show("landing sound (OnLandedFall)", Last(l.effects));
    }

    public static void MouseLook()
    {
        Level l = Begin("Mouse look");
        // Both mouse axes are set to 2 for one frame, turning the body in yaw and the camera in
        // pitch.
        Input.SetAxis("Mouse X", 2);
        Input.SetAxis("Mouse Y", 2);
        l.Step();
        Show("body yaw, camera pitch", l.player.transform.localEulerAngles.y, l.cam.transform.localEulerAngles.x);
        Input.SetAxis("Mouse X", 0);
        // A deliberately large Y value, used to show the pitch limit.
        Input.SetAxis("Mouse Y", 20);
        l.Step();
        Input.SetAxis("Mouse Y", 0);
        Show("pitch clamped to maximumY, camera x", l.lookY.rotationY, l.cam.transform.localEulerAngles.x);
        l.Click("Invert Y");
        Show("camera x after Invert Y", l.cam.transform.localEulerAngles.x);
        Input.SetButton("Invert Y Gamepad", true);
        // 50 frames make a one second hold before the release.
        l.Step(50);
        l.Click("Invert Y Gamepad");
        Show("camera x after a 1 s gamepad hold", l.cam.transform.localEulerAngles.x);
        Input.SetButton("Invert Y Gamepad", true);
        // 200 frames make a four second hold.
        l.Step(200);
        l.Click("Invert Y Gamepad");
        Show("camera x after a 4 s gamepad hold", l.cam.transform.localEulerAngles.x);
        l.cam.transform.localEulerAngles = new Vector3(30, 0, 0);
        // Disabling and re-enabling the script makes it read the pitch back from the camera's x of
        // 30.
        l.lookY.enabled = false;
        l.lookY.enabled = true;
        Show("rotationY read back on re-enable", l.lookY.rotationY);
    }

    public static void Aim()
    {
        Level l = Begin("Aim");
        // An extra frame so the surface tester exists and stands under the reticule.
        l.Step();
        SurfaceTester tester = l.vvvvvv.getSurfaceTester();
        Show("reticule position, facing", tester.transform.position, tester.transform.forward);
        Show("canGravitize untouched, crosshair", tester.canGravitize, l.crosshair.color);
        // Touches only the two non-veto probes, as a wall under the reticule would.
        l.TouchProbes(false);
        l.Step(2);
        Show("canGravitize touched, test, crosshair", tester.canGravitize, l.vvvvvv.GravitySwitchTest(), l.crosshair.color);
        Show("aiming aids when not aiming", tester.spike.enabled);
        // Holding Fire1 makes FPSWalker set aimingActive.
        Input.SetButton("Fire1", true);
        l.Step(2);
        Show("aiming aids while aiming", tester.spike.enabled);
        // Adds the veto probe's contact to the two already touching.
        l.TouchProbes(true);
        l.Step(2);
        Show("canGravitize under a veto, aids", tester.canGravitize, tester.spike.enabled);
        // Only the veto probe is released, so the other two still count as touching.
        foreach (SurfaceTesterProbe p in tester.probes)
            if (p.vetoMode) p.gameObject.SendMessage("OnTriggerExit");
        l.player.transform.Rotate(new Vector3(0, 30, 0));
        l.Step(2);
        Show("turned 30 degrees: test, crosshair", l.vvvvvv.GravitySwitchTest(), l.crosshair.color);
        // 150 degrees more makes 180 in all, so the player faces away from the wall.
        l.player.transform.Rotate(new Vector3(0, 150, 0));
        l.Step();
        Show("nothing aimed: reticule", tester.transform.position);
        Input.SetButton("Fire1", false);
        // Lifted to y = 5, the player is ungrounded by the same ray as in Walk, and FPSWalker
        // passes false to handleCrosshair.
        l.player.transform.position = new Vector3(0, 5, 0);
        l.Step();
        Show("crosshair shown airborne", l.crosshair.enabled);
        l.player.transform.position = Vector3.zero;
        l.Step();
        Show("crosshair shown grounded", l.crosshair.enabled);
        // destroyScript is called directly, and then aiming resumes facing the wall to show what
        // the tester looks like afterwards.
        l.vvvvvv.destroyScript();
        Show("surface tester after destroyScript", l.vvvvvv.getSurfaceTester() == null ? "none" : "kept");
        l.player.transform.rotation = Quaternion.identity;
        l.Step(2);
        Show("surface tester when aiming again", l.vvvvvv.getSurfaceTester().transform.position);
    }

    public static void GravitySwitch()
    {
        Level l = Begin("Gravity switch");
        // Find returns the first child named Piece, the one at x = -10.
        Rigidbody piece = l.puzzle.transform.Find("Piece").rigidbody;
        l.Enter(l.puzzle);
        l.Step();
        l.TouchProbes(false);
        l.Step();
        // Both bodies are put to sleep so the printed values show whether the switch woke them.
        l.pushable.rigidbody.Sleep();
        piece.Sleep();
        // FPSWalker calls GravitySwitch on the release frame, because the player is grounded on
        // the floor.
        l.Click("Fire1");
        Show("gravity, its length", Physics.gravity, Physics.gravity.magnitude);
        Show("velocity after the impulse", l.player.rigidbody.velocity);
        Show("shift sound", Last(l.effects));
        Show("player up", l.player.transform.up);
        Show("puzzle piece, crate woken", !piece.IsSleeping(), !l.pushable.rigidbody.IsSleeping());
        // 20 frames bring the player to z = 20, the wall's near face, where the landing after a
        // shift gets its sound.
        l.Fly(new Vector3(0, 1.6f, 20), 20);
        Show("landing sound (OnLandedShift)", Last(l.effects));
        l.player.transform.position = new Vector3(0, 1.6f, 15);
        l.Step();
        Vector3 gravity = Physics.gravity;
        // FPSWalker only calls GravitySwitch while grounded. The printed comparison shows whether
        // gravity stayed unchanged.
        l.Click("Fire1");
        Show("released airborne: sound, gravity kept", Last(l.effects), Physics.gravity == gravity);
        l.Click("Reset");
        Show("checkpoint saved at the shift", l.player.transform.position);

        l = Begin("Gravity switch");
        // A second fresh level, run with newShiftMode off.
        l.vvvvvv.newShiftMode = false;
        l.Step();
        l.TouchProbes(false);
        Input.SetButton("Fire1", true);
        l.Step(3);
        LineRenderer line = l.player.GetComponent<LineRenderer>();
        // Index 4 is the last of the five points given in linePts.
        Show("old mode: trajectory drawn, last point", line.enabled, line.positions[4]);
        Input.SetButton("Fire1", false);
        l.Step();
        Show("old mode: gravity", Physics.gravity);
    }

    public static void FloorAlignment()
    {
        Level l = Begin("Floor alignment");
        // Places the player on the 5 degree floor at x = 40. After 20 frames (0.4 s) the printed
        // angle shows how far it has aligned.
        l.player.transform.position = new Vector3(40, 1, 0);
        l.Step(20);
        Show("player up, floor up", l.player.transform.up, l.tiltedFloor.transform.up);
        Show("angle left, gravity", Vector3.Angle(l.player.transform.up, l.tiltedFloor.transform.up), Physics.gravity);
    }

    public static void PlayerEffects()
    {
        Level l = Begin("Player effects");
        Input.SetAxis("Vertical", 1);
        // The low and high start outside any camera height, so the first reading sets both.
        float low = 9, high = -9;
        // 40 frames of walking forward, with the camera's lowest and highest local y recorded.
        for (int i = 0; i < 40; i++)
        {
            l.Step();
            low = Math.Min(low, l.cam.transform.localPosition.y);
            high = Math.Max(high, l.cam.transform.localPosition.y);
        }
        Input.SetAxis("Vertical", 0);
        Show("head bob between", low, high);
        Show("footsteps played", l.effects.audio.played.Count);
        // A fall from y = 40 to y = 10 puts 30 into fallDistance before the shake is read.
        l.player.transform.position = new Vector3(0, 40, 0);
        l.Step();
        l.Fly(new Vector3(0, 10, 0), 10);
        ParticleEmitter shake = l.effects.shakeParticles;
        Show("fall 30: shake particles, volume", shake.minEmission, shake.audio.volume);
        // Landing over five frames plus one more, so the landing sound and the camera dip can be
        // read.
        l.Fly(Vector3.zero, 5);
        l.Step();
        Show("landing sound, camera dip", Last(l.effects), l.cam.transform.localPosition.y);
    }

    public static void FootstepsHeadbob()
    {
        Level l = Begin("Footsteps head bob");
        float low = 9, high = -9;
        for (int i = 0; i < 40; i++)
        {
            // 0.1 per frame over 40 frames moves the rig 4 units, which is 5 units per second at
            // 0.02 s a frame.
            l.rigController.Move(new Vector3(0, 0, .1f));
            l.Step();
            low = Math.Min(low, l.headbob.transform.localPosition.y);
            high = Math.Max(high, l.headbob.transform.localPosition.y);
        }
        Show("head bob between", low, high);
        Show("footsteps played", l.headbob.audio.played.Count);
    }

    public static void Checkpoints()
    {
        Level l = Begin("Checkpoints");
        l.player.transform.position = l.savePoint.transform.position;
        // Turned 90 degrees at the save point, so Reset can show whether the rotation was saved
        // too.
        l.player.transform.Rotate(new Vector3(0, 90, 0));
        l.Enter(l.savePoint);
        Show("save point removed", l.savePoint == null);
        // Position, rotation, velocity and gravity are all changed away from the saved state
        // before Reset.
        l.player.transform.position = new Vector3(5, 3, 5);
        l.player.transform.rotation = Quaternion.identity;
        l.player.rigidbody.velocity = new Vector3(3, 0, 0);
        Physics.gravity = new Vector3(10, 0, 0);
        l.Click("Reset");
        Show("after Reset: position, rotation", l.player.transform.position, l.player.transform.rotation);
        Show("after Reset: gravity, velocity", Physics.gravity, l.player.rigidbody.velocity);
    }

    public static void Souvenirs()
    {
        Level l = Begin("Souvenirs");
        trinketCollector t = l.trinkets[0];
        // Sideways gravity for 25 frames (0.5 s) shows which way the line helper turns.
        Physics.gravity = new Vector3(-10, 0, 0);
        l.Step(25);
        Show("line helper up", l.lineHelper.transform.up);
        Physics.gravity = new Vector3(0, -9.81f, 0);
        // The player stands one unit below the souvenir and is entered twice, so the count in
        // Logic shows whether the second contact is ignored.
        l.player.transform.position = t.transform.position - Vector3.up;
        l.Enter(t);
        l.Enter(t);
        Transform text = t.transform.Find("Text Mesh");
        Show("caption shown, souvenir hidden", text.renderer.enabled, !t.renderer.enabled);
        Show("effects sound, souvenirs in Logic", t.transform.Find("Effects").audio.played[0].name, l.logic.trinkets.Count);
        l.Step(25);
        Show("caption fading in", text.renderer.material.GetColor("_Color"));
        // The player moves 15 units away along z, and 40 frames later the caption's colour and
        // facing are read.
        l.player.transform.position += new Vector3(0, 0, 15);
        l.Step(40);
        Show("caption 15 away", text.renderer.material.GetColor("_Color"));
        Show("caption faces the camera", Vector3.Angle(text.forward, l.cam.transform.position - text.position));
        l.Click("Reset");
        Show("checkpoint at the souvenir", l.player.transform.position);
    }

    public static void NarrativeText()
    {
        Level l = Begin("Narrative text");
        Light light = l.narrative.GetComponent<Light>();
        AudioSource sound = l.narrative.audio;
        // savePosition is set so Reset should return the player to this point.
        l.narrative.savePosition = true;
        l.player.transform.position = l.narrative.transform.position;
        l.Enter(l.narrative);
        Show("text, at", l.narrativeText.text, l.narrativeText.transform.position);
        Show("shown, sound, light", l.narrativeText.enabled, sound.played[0].name, light.enabled);
        // 140 frames make 2.8 s. The 20 frames that follow reach 3.2 s.
        l.Step(140);
        Show("shown after 2.8 s", l.narrativeText.enabled);
        l.Step(20);
        Show("shown after 3.2 s, point kept", l.narrativeText.enabled, l.narrative != null);
        l.player.transform.position = Vector3.zero;
        l.Click("Reset");
        Show("checkpoint at the point", l.player.transform.position);
    }

    public static void Puzzles()
    {
        Level l = Begin("Puzzles");
        Rigidbody piece = l.puzzle.transform.Find("Piece").rigidbody;
        Vector3 start = piece.transform.position;
        Show("piece hangs: useGravity", piece.useGravity);
        l.Enter(l.puzzle);
        Show("entered: useGravity, woken, trigger", piece.useGravity, !piece.IsSleeping(), l.puzzle.collider.enabled);
        // The piece is pushed 3 down and given speed, so Reset has both a position and a velocity
        // to undo.
        piece.transform.position += new Vector3(0, -3, 0);
        piece.velocity = new Vector3(0, -5, 0);
        l.Click("Reset");
        Show("after Reset: at start, useGravity, trigger", piece.transform.position == start, piece.useGravity, l.puzzle.collider.enabled);
    }

    public static void CrowFlock()
    {
        Level l = Begin("Crow flock");
        l.Enter(l.director);
        Show("burst: sound, trigger, particles", l.director.audio.played.Count, l.director.collider.enabled, l.director.particleSystem.isPlaying);
        // 51 frames make 1.02 s after the burst.
        l.Step(51);
        Show("giant crow shown", l.director.giantCrow.enabled);
        l.Step(60);
        CrowNew[] crows = Crows();
        Show("crows, calls of the first, of the second", crows.Length, crows[0].audio.played.Count, crows[1].audio.played.Count);
        // Reading index 8 assumes at least nine crows were found.
        Show("last crow flying: model height", crows[8].transform.Find("model").localPosition.y);
        l.Step(100);
        // IndexOf gives -1 for a target that is not one of the ten souvenirs.
        for (int i = 0; i < crows.Length; i++)
            Show("crow " + i + " on souvenir, idle, clip", l.trinkets.IndexOf(crows[i].target), crows[i].transform.position == crows[i].target.transform.position, crows[i].isIdle, Clips(crows[i]));
        // The player comes near crow 4. The exit is sent afterwards so that it does not affect the
        // next check.
        l.Contact(crows[4], "OnTriggerEnter", l.player.collider);
        l.Step();
        Show("crow 4 with the player near: souvenir, idle", l.trinkets.IndexOf(crows[4].target), crows[4].isIdle);
        l.Contact(crows[4], "OnTriggerExit", l.player.collider);
        // The player's moving trigger meets souvenir 4, so the count shows how many crows head for
        // it.
        l.Contact(l.crowTriggerObject.GetComponent<CrowTrigger>(), "OnTriggerEnter", l.trinkets[4].collider);
        l.Step();
        Show("souvenir 4 met by the player's trigger: crows bound for it", Array.FindAll(crows, c => c.target == l.trinkets[4]).Length);
        // 1200 frames make 24 seconds of roaming.
        l.Step(1200);
        Show("calls, souvenirs after 24 s of roaming", crows.Sum(c => c.audio.played.Count), string.Join(" ", crows.Select(c => l.trinkets.IndexOf(c.target))));
    }

    /// <summary>
    /// FindObjectsOfType returns only active objects, so the inactive crow prefab is not counted.
    /// </summary>
    public static CrowNew[] Crows() { return (CrowNew[])UnityEngine.Object.FindObjectsOfType(typeof(CrowNew)); }

    static string Clips(CrowNew crow)
    {
        // Reads the clip playing now and then the queued ones, in order.
        Animation a = crow.transform.Find("model").animation;
        return a.current + " then " + string.Join(" ", a.queued);
    }

    public static void SingleCrow()
    {
        Level l = Begin("Single crow");
        Animation a = l.singleCrowModel.GetComponent<Animation>();
        l.Enter(l.singleCrow);
        Show("state, clip", l.singleCrow.getState(), a.current);
        // 10 frames make 0.2 s after take-off began.
        l.Step(10);
        Show("at 48% of take-off: state, queued", l.singleCrow.getState(), string.Join(" ", a.queued));
        l.Step(40);
        Show("crow at the last path point", l.singleCrowModel.transform.position);
        // land and peck are called directly, the way another script would call them.
        l.singleCrow.land();
        Show("land: state, clip, queued", l.singleCrow.getState(), a.current, string.Join(" ", a.queued));
        l.singleCrow.peck();
        Show("peck: state, clip", l.singleCrow.getState(), a.current);
    }

    public static void Carry()
    {
        Level l = Begin("Carry");
        // Souvenir 9 is the far one that no crow takes.
        GameObject item = l.trinkets[9].gameObject;
        l.Contact(l.carry, "OnCollisionEnter", new Collision { gameObject = item });
        l.Step();
        Show("carried at, collider", item.transform.position, item.collider.enabled);
        l.carry.dropItem();
        // The player moves 5 away after dropping, so the item's position shows whether it stayed
        // put.
        l.player.transform.position = new Vector3(5, 0, 0);
        l.Step();
        Show("dropped, left at", item.transform.position);
    }

    public static void Push()
    {
        Level l = Begin("Push");
        Rigidbody crate = l.pushable.rigidbody;
        // The first hit comes from straight above (down direction -1) and the second from the
        // side, so the two velocities can be compared.
        l.Contact(l.carry, "OnControllerColliderHit", new ControllerColliderHit { collider = crate.collider, moveDirection = new Vector3(0, -1, 0) });
        Show("hit from above: velocity", crate.velocity);
        l.Contact(l.carry, "OnControllerColliderHit", new ControllerColliderHit { collider = crate.collider, moveDirection = new Vector3(.6f, .2f, .8f) });
        Show("hit from the side: velocity", crate.velocity);
        crate.Sleep();
        // The crate is asleep when gravity changes. The next frame shows whether it was woken.
        Physics.gravity = new Vector3(0, 0, 10);
        l.Step();
        Show("gravity changed: crate woken", !crate.IsSleeping());
    }

    public static void ScriptedFall()
    {
        Level l = Begin("Scripted fall");
        // A downward speed of 10 before entering shows what the scripted fall does to the existing
        // velocity.
        l.player.rigidbody.velocity = new Vector3(0, -10, 0);
        l.Enter(l.scriptedFall);
        Show("gravity, velocity", Physics.gravity, l.player.rigidbody.velocity.y);
        Show("player at, trigger", l.player.transform.position, l.scriptedFall.collider.enabled);
        l.Step(20);
        Show("player up", l.player.transform.up);
        // The player is moved away before Reset so the printed checkpoint shows where it was
        // saved.
        l.player.transform.position = Vector3.zero;
        l.Click("Reset");
        Show("checkpoint", l.player.transform.position);
    }

    public static void SkyboxZones()
    {
        Level l = Begin("Skybox zones");
        l.Enter(l.skyZone);
        // 100 frames make 2 s for the sky and fog to settle inside the zone.
        l.Step(100);
        Show("inside: tint, fog, fog start", RenderSettings.skybox.GetColor("_Tint"), RenderSettings.fogColor, RenderSettings.fogStartDistance);
        l.Contact(l.skyZone, "OnTriggerExit", l.player.collider);
        l.Step(100);
        Show("outside: fog start", RenderSettings.fogStartDistance);
        // Sends OnApplicationQuit directly to show what the zone restores on quit.
        l.skyZone.gameObject.SendMessage("OnApplicationQuit");
        Show("on quit: tint, fog start", RenderSettings.skybox.GetColor("_Tint"), RenderSettings.fogStartDistance);
    }

    public static void SkyAndHaze()
    {
        Level l = Begin("Sky and haze");
        // 10 frames (0.2 s) of sky rotation.
        l.Step(10);
        Show("sky turned", l.god.transform.rotation);
        Show("haze", l.haze.particleSystem.startColor);
    }

    public static void ImpactSounds()
    {
        Level l = Begin("Impact sounds");
        // One collision with the player, so played[0] is the first knock chosen.
        l.Contact(l.impact, "OnCollisionEnter", new Collision { gameObject = l.player });
        Show("played", l.impact.audio.played[0].name);
    }
}
