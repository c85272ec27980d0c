/*
 * Build maps a scene name to one builder, and each builder assembles its scene from small helpers.
 * Make creates and places an object; Box, Source, Text, Button and Slider add its parts; Clip with
 * Animate gives it legacy animations. Script fields that a scene file would fill are set directly
 * after AddComponent. Prefab, Sfx and Fx return inactive objects for scripts to instantiate, and
 * several fields may share one of them. Only MainMenu, scene-commun and EndScene are known; any
 * other name throws.
 */
using System;
using UnityEngine;

/// <summary>
/// Builds each scene that the scripts load, as its scene file would: objects, components,
/// inspector fields, clips with their events, prefabs as inactive objects, and blank placeholder
/// materials, textures and sounds. It is the stand-in's Host.LoadScene.
/// </summary>
public static class Scenes
{
	public static void Build(string name)
	{
		switch (name) {
			case "MainMenu": MainMenu(); break;
			case "scene-commun": Level(); break;
			case "EndScene": EndScene(); break;
			default: throw new ArgumentException("No scene named " + name);
		}
	}

	static void MainMenu()
	{
		MainCamera(null, Vector3.zero);
		GameObject music = Make("MusicManager", null, Vector3.zero);
		music.AddComponent<AudioSource>();
		MusicManagerScript manager = music.AddComponent<MusicManagerScript>();
		// Four blank 20-second tracks, each 882000 samples at 44100 Hz.
		manager._musics = new[] { Sound("Music0", 20), Sound("Music1", 20), Sound("Music2", 20), Sound("Music3", 20) };
		manager._minTimeBeforeMusic = 2;
		manager._maxTimeBeforeMusic = 5;
		manager._maxTrack = 1;

		// The menu sits 10 units ahead of the camera at the origin. Its three groups are children
		// of it, and only MainGroup is left active.
		MenuScript menu = Make("Menu", null, new Vector3(0, 0, 10)).AddComponent<MenuScript>();
		menu.MainGroup = Group("MainGroup", menu.transform, "MainMenu", true);
		menu._startButton = Button("Play", menu.MainGroup.transform, 0, 3);
		menu._settingsButton = Button("Settings", menu.MainGroup.transform, 0, 1);
		menu._creditsButton = Button("Credits", menu.MainGroup.transform, 0, -1);
		menu._exitButton = Button("Exit", menu.MainGroup.transform, 0, -3);

		menu.CreditsGroup = Group("CreditsGroup", menu.transform, "CreditMenu", false);
		menu._backButton = Button("Back", menu.CreditsGroup.transform, 0, -3);
		Button("Link", menu.CreditsGroup.transform, 0, 0).gameObject.AddComponent<OpenUrlScript>().url = "http://localhost/credits";

		menu.SettingsGroup = Group("SettingsGroup", menu.transform, "MenuSettings", false);
		Transform group = menu.SettingsGroup.transform;
		MenuSettingsScript settings = menu.SettingsGroup.AddComponent<MenuSettingsScript>();
		settings._decreaseQuality = Button("QualityDown", group, -4, 4);
		settings._qualityText = Text("QualityText", group, new Vector3(0, 4, 0));
		settings._increaseQuality = Button("QualityUp", group, 4, 4);
		settings._invertMouseAxis = Button("InvertMouse", group, -4, 2.5f);
		settings._invertMouseText = Text("InvertMouseText", group, new Vector3(0, 2.5f, 0));
		settings._mouseSensitivity = Slider("Sensitivity", group, 1, 1, 20);
		settings._volume = Slider("Volume", group, -0.5f, 0, 1);
		string[] actions = { "Left", "Right", "Up", "Down", "Jump", "Sprint", "Fire", "IronSight", "QuickRestart" };
		for (int i = 0; i < actions.Length; i++) {
			// Five entries a row, 3 units apart from x -6. For example, i = 7 (IronSight) gives x
			// = -6 + 2 * 3 = 0 and y = -2 - 7 / 5 = -3, one row under the first row at y -2.
			GameObject key = Make("Key" + actions[i], group, new Vector3(-6 + i % 5 * 3, -2 - i / 5, 0));
			Box(key, new Vector3(2.5f, 0.8f, 0.1f), false);
			KeySettingsScript entry = key.AddComponent<KeySettingsScript>();
			entry._keyName = actions[i];
			entry._textMesh = key.AddComponent<TextMesh>();
		}
		menu._settingsToMain = Button("SettingsBack", group, 0, -4.5f);
	}

	/// <summary>
	/// Along x = 0 the player starts at z 0, CheckPoint1 is at z 10, CheckPoint2 at z 25 and the
	/// EndTrigger at z 40. The turret at x 30 stays farther than its 15-unit detection radius from
	/// that line, and the trooper and the jumper pad lie off it as well.
	/// </summary>
	static void Level()
	{
		// One shared one-shot sound serves the laser and every enemy sfx field below.
		GameObject sfx = Sfx("Sfx");
		GameObject player = Make("Player", null, new Vector3(0, 1, 0));
		// Gravity is off, so the player, which has no floor under it, does not fall.
		player.AddComponent<Rigidbody>().useGravity = false;
		Box(player, new Vector3(1, 2, 1), false);
		// The die effect's 1.5 s clip plays by itself on each copy. Its events freeze the player
		// at 0, respawn it at 0.5 s, unfreeze it at 1 s and send End at 1.5 s.
		// PlayerControllerScript.PreKill subscribes to the first three on the copy.
		GameObject die = Prefab("DieSfx", "Die", 1.5f, true, "FreezePlayer@0", "Respawn@0.5", "UnfreezePlayer@1", "End@1.5");
		die.AddComponent<DieSfxScript>();
		player.AddComponent<PlayerControllerScript>()._dieSfx = die;
		// The body turns left and right, while the camera made next as its child pitches with
		// MouseY, so looking is split across the two objects.
		player.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseX;

		// As a child at 0.5 up, the camera sits at world y 1.5 while the player is at y 1.
		GameObject cam = MainCamera(player.transform, new Vector3(0, 0.5f, 0));
		cam.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseY;
		Animate(cam, false, Clip("CameraIronSight", 0.3f));
		HUDScript hud = cam.AddComponent<HUDScript>();
		hud._crossHair = new Texture2D(32, 32);
		hud._crossHairSize = new Vector2(32, 32);
		hud._ironSight = new Texture2D(512, 512);
		hud._ironSightSize = new Vector2(512, 512);
		hud._ammoCount = Text("AmmoCount", cam.transform, new Vector3(-1, -0.5f, 1));
		hud._timeHud = Text("Time", cam.transform, new Vector3(1, 0.5f, 1));

		WeaponScript weapon = player.AddComponent<WeaponScript>();
		// The gun hangs from the camera, so it follows both look axes.
		weapon._weapon = Make("Gun", cam.transform, new Vector3(0.25f, -0.25f, 0.3f));
		Box(weapon._weapon, new Vector3(0.1f, 0.1f, 0.3f), false);
		Animate(weapon._weapon, false, Clip("Gun_shoot", 0.2f), Clip("go_ironsight", 0.3f));
		GameObject gauge = Make("Gauge", weapon._weapon.transform, Vector3.zero);
		// The reload clip lasts 1 s, the same as _timeToReload.
		Animate(gauge, false, Clip("WeaponReload", 1));
		weapon._weaponGauges = new[] { gauge };
		weapon._timeToReload = 1;
		weapon._fxFire = Fx("Muzzle");
		weapon._fxImpact = Fx("Impact");
		weapon._sfxUnload = Sfx("EmptyClick");
		weapon._sfxIronSightOn = Source("IronSightOn", weapon._weapon.transform);
		weapon._sfxIronSightOff = Source("IronSightOff", weapon._weapon.transform);

		// A 400 by 400 trigger is spread at y -20 under the whole level. EndTriggerScript receives
		// its parent object as _laser.
		GameObject laserBase = Make("LaserBase", null, new Vector3(0, -20, 0));
		Source(laserBase);
		GameObject laser = Make("Game-obj_laser", laserBase.transform, Vector3.zero);
		Box(laser, new Vector3(400, 1, 400), true);
		laser.AddComponent<LaserScript>()._killRobotSfx = sfx;

		CheckPoint("CheckPoint1", new Vector3(0, 1, 10), null);
		// Only the second checkpoint has a laser target, placed at y -5 under it.
		CheckPoint("CheckPoint2", new Vector3(0, 1, 25), Make("LaserTarget2", null, new Vector3(0, -5, 25)));

		GameObject turretObject = Make("Turret", null, new Vector3(30, 1, 20));
		TurretScript turret = Enemy<TurretScript>(turretObject, sfx, "TurretIdleToActive", "TurretActiveToStun", "TurretIdleToStun");
		turret._detectionAngle = 360;
		turret._bulletPrefab = Prefab("Bullet", null, 0, false);
		turret._bulletPrefab.AddComponent<Rigidbody>().useGravity = false;
		// The bullet's own box is a trigger, so BurstBulletScript gets trigger entries. It bursts
		// on the player, or is destroyed on anything solid; otherwise DestroyInSecondsScript
		// removes it after 5 s.
		Box(turret._bulletPrefab, new Vector3(0.2f, 0.2f, 0.2f), true);
		turret._bulletPrefab.AddComponent<BurstBulletScript>();
		turret._bulletPrefab.AddComponent<DestroyInSecondsScript>()._seconds = 5;
		turret._fireDelay = 1;
		turret._firePower = 1000;
		turret._baseToAnimate = Make("TurretBase", turretObject.transform, Vector3.zero);
		Animate(turret._baseToAnimate, false, Clip("open tourelle", 0.5f), Clip("close tourelle", 0.5f));
		// This is a chained assignment: all five fields get the one shared sfx prefab.
		turret._openSfx = turret._closeSfx = turret._shootSfx = turret._burstedVoicesSfx = turret._stunnedVoicesSfx = sfx;
		turret._voices = Voices(turretObject.transform);

		GameObject trooperObject = Make("Trooper", null, new Vector3(200, 1, 0));
		// Unlike the turret, the trooper gets a rigidbody of its own, without gravity.
		trooperObject.AddComponent<Rigidbody>().useGravity = false;
		TrooperScript trooper = Enemy<TrooperScript>(trooperObject, sfx, "RobotIdleToActive", "RobotActiveToStun", "RobotIdleToStun");
		trooper._detectionAngle = 60;
		trooper._robotToAnimate = Make("Robot", trooperObject.transform, Vector3.zero);
		Animate(trooper._robotToAnimate, false, Clip("open_robot", 0.5f), Clip("close_robot", 0.5f));
		trooper._openSfx = trooper._closeSfx = trooper._stunnedVoicesSfx = trooper._burstedVoicesSfx = trooper._collisionSfx = sfx;
		trooper._voicesAttack = Voices(trooperObject.transform);
		trooper._loopMove = Source("LoopMove", trooperObject.transform);
		trooper._loopAttackMove = Source("LoopAttackMove", trooperObject.transform);

		// The pad's solid box spans x 9 to 11 and z 4 to 6. Its switch child at local (0, 1, 2)
		// lands at world (10, 1, 7).
		GameObject pad = Make("Jumper", null, new Vector3(10, 0, 5));
		Box(pad, new Vector3(2, 1, 2), false);
		Jumper jumper = pad.AddComponent<Jumper>();
		jumper.jumpAcceleration = 15;
		jumper.switchDuration = 5;
		jumper.Fx = Make("JumperFx", pad.transform, Vector3.zero);
		jumper.Fx.AddComponent<ParticleSystem>();
		jumper._sfx = jumper._activateSfx = jumper._desactivateSfx = sfx;
		GameObject padSwitch = Make("JumperSwitch", pad.transform, new Vector3(0, 1, 2));
		Box(padSwitch, new Vector3(0.5f, 0.5f, 0.5f), false);
		jumper._switchableObject = padSwitch.AddComponent<SwitchableScript>();
		padSwitch.AddComponent<DesactivateFeedbackScript>()._desactivateSfx = Fx("SwitchOffFx");

		GameObject end = Make("EndTrigger", null, new Vector3(0, 1, 40));
		// The trigger is 2 deep, so the end is crossed between z 39 and z 41. Source then gives
		// the object a 1-second blank clip named EndTrigger.
		Box(end, new Vector3(6, 4, 2), true);
		Source(end);
		EndTriggerScript ending = end.AddComponent<EndTriggerScript>();
		// Animate returns the component, so _animEnd holds the End clip, which does not play until
		// started.
		ending._animEnd = Animate(end, false, Clip("End", 2));
		ending._laser = laserBase;

		MusicTransformerScript transformer = Make("MusicTransformer", null, Vector3.zero).AddComponent<MusicTransformerScript>();
		transformer._minTrack = 2;
		transformer._maxTrack = 3;
		transformer._minTime = 1;
		transformer._maxTime = 3;

		GameObject cinematic = Make("Cinematic", null, Vector3.zero);
		// Intro plays on its own. Its events at 1, 2 and 3 s are sent to the Cinematic object,
		// where CinematicScript is added.
		Animate(cinematic, true, Clip("Intro", 3.5f, "WhiteFlash@1", "Flash@2", "BlackFlash@3"));
		CinematicScript flashes = cinematic.AddComponent<CinematicScript>();
		flashes._fadeTexture = new Texture2D(1, 1);
		flashes._muteMusic = true;

		Make("WebPlayerHint", null, Vector3.zero).AddComponent<WebPlayerScript>().style = new GUIStyle();
		GameObject top = Make("TowerTop", null, new Vector3(0, 100, 60));
		top.AddComponent<DesactivateScript>();
		Make("TowerTopMesh", top.transform, Vector3.zero).AddComponent<MeshRenderer>().material = new Material("Tower");
	}

	/// <summary>
	/// Program waits for this scene and then prints the text of the object named FinalText.
	/// </summary>
	static void EndScene()
	{
		MainCamera(null, Vector3.zero);
		Make("FinalText", null, new Vector3(0, 3, 10)).AddComponent<FinalScript>();
		GameObject endMenu = Group("EndMenu", null, "EndMenu", false);
		// Group places its object at local zero, so the end menu is moved 10 ahead of the camera
		// afterwards.
		endMenu.transform.position = new Vector3(0, 0, 10);
		endMenu.AddComponent<MenuGroupScript>();
		MenuScript menu = endMenu.AddComponent<MenuScript>();
		menu.MainGroup = endMenu;
		menu._restartButton = Button("Restart", endMenu.transform, 0, -1);
		menu._exitButton = Button("Exit", endMenu.transform, 0, -3);
		GameObject credits = Make("Credits", null, Vector3.zero);
		// The Credits clip's GoNext event falls at 3 s, its very end, and goes to this object,
		// whose CreditsAtEndScript holds the inactive end menu as _nextMenu.
		Animate(credits, true, Clip("Credits", 3, "GoNext@3"));
		credits.AddComponent<CreditsAtEndScript>()._nextMenu = endMenu;
	}

	/// <summary>
	/// The MainCamera tag lets Camera.main find this camera, which Program.MouseAt relies on. The
	/// FlareLayer added inside the initializer is the one effect AdaptGraphicsScript switches off
	/// below its default quality of 3.
	/// </summary>
	static GameObject MainCamera(Transform parent, Vector3 position)
	{
		GameObject cam = Make("Main Camera", parent, position);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AdaptGraphicsScript>()._effects = new Behaviour[] { cam.AddComponent<FlareLayer>() };
		return cam;
	}

	/// <summary>
	/// Each checkpoint is a 6 by 4 by 2 trigger with an animated respawn base and emitters. It also
	/// has three audio sources, each a child object with a 1-second blank clip named after it.
	/// </summary>
	static void CheckPoint(string name, Vector3 position, GameObject laserTarget)
	{
		GameObject point = Make(name, null, position);
		Box(point, new Vector3(6, 4, 2), true);
		CheckPointScript checkPoint = point.AddComponent<CheckPointScript>();
		checkPoint._laserTarget = laserTarget;
		checkPoint._respawnBase = Make("RespawnBase", point.transform, Vector3.zero);
		Animate(checkPoint._respawnBase, false, Clip("on_teleport", 0.5f), Clip("off_teleport", 0.5f));
		checkPoint._emmiters = Make("Emmiters", point.transform, Vector3.zero);
		Animate(checkPoint._emmiters, false, Clip("Emit", 1));
		Make("Particles", checkPoint._emmiters.transform, Vector3.zero).AddComponent<ParticleSystem>();
		checkPoint._openSfx = Source("OpenSfx", point.transform);
		checkPoint._closeSfx = Source("CloseSfx", point.transform);
		checkPoint._activeSfx = Source("ActiveSfx", point.transform);
	}

	/// <summary>A solid box, a burst trigger around it, its clips, its switch and its burst.</summary>
	static T Enemy<T>(GameObject go, GameObject sfx, params string[] clips) where T : EnemyScript
	{
		// Two boxes share one object: the unit solid body and a 2-unit trigger around it.
		// BurstScript turns the trigger's player entries into bursts while it is enabled.
		Box(go, Vector3.one, false);
		Box(go, new Vector3(2, 2, 2), true);
		// All three state clips last 0.5 s, and the first becomes the default clip.
		Animate(go, false, Array.ConvertAll(clips, c => Clip(c, 0.5f)));
		T enemy = go.AddComponent<T>();
		enemy._switchableObject = go.AddComponent<SwitchableScript>();
		// Switched off, the enemy comes back on after 5 s through SwitchBackOn.
		enemy._switchableObject._switchDuration = 5;
		go.AddComponent<DesactivateFeedbackScript>()._desactivateSfx = Fx("SwitchOffFx");
		enemy._burstObject = go.AddComponent<BurstScript>();
		enemy._detectionRadius = 15;
		enemy._detectionDirection = Vector3.forward;
		enemy._timeToLoseSight = 2;
		return enemy;
	}

	static VoiceStateScript Voices(Transform parent)
	{
		VoiceStateScript voices = Make("Voices", parent, Vector3.zero).AddComponent<VoiceStateScript>();
		voices._voices = new[] { Sound("Voice0", 1), Sound("Voice1", 1.5f) };
		return voices;
	}

	static GameObject Group(string name, Transform parent, string clip, bool active)
	{
		GameObject group = Make(name, parent, Vector3.zero);
		// Group clips play automatically. SetActiveRecursively covers only the children that exist
		// now; buttons made later under the group are inactive through their parent.
		Animate(group, true, Clip(clip, 1));
		if (!active) {
			group.SetActiveRecursively(false);
		}
		return group;
	}

	static MenuButtonScript Button(string name, Transform group, float x, float y)
	{
		GameObject go = Make(name, group, new Vector3(x, y, 0));
		// Buttons use a flat 2.5 by 0.8 box, the same size as the key entries.
		Box(go, new Vector3(2.5f, 0.8f, 0.1f), false);
		go.AddComponent<MeshRenderer>().material = new Material(name);
		MenuButtonScript button = go.AddComponent<MenuButtonScript>();
		// Materials are named placeholders: the button's own, and name + "Over", such as PlayOver.
		button._overMaterial = new Material(name + "Over");
		button._overSound = Sound("Over", 0.2f);
		button._clicSound = Sound("Click", 0.2f);
		return button;
	}

	static SliderScript Slider(string name, Transform group, float y, float min, float max)
	{
		GameObject go = Make(name, group, new Vector3(0, y, 0));
		// The slider box is 4 wide and centred, so SliderScript's Left() is -2. A hit at local x 1
		// on Sensitivity gives 1 + (1 + 2) / 4 * (20 - 1) = 15.25.
		Box(go, new Vector3(4, 0.4f, 0.1f), false);
		SliderScript slider = go.AddComponent<SliderScript>();
		slider._minValue = min;
		slider._maxValue = max;
		slider._knob = Make("Knob", go.transform, Vector3.zero).transform;
		return slider;
	}

	static GameObject Make(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		// The parent is set before the local position, so the position is relative to that parent.
		// With a null parent it is a world position.
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	static void Box(GameObject go, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
	}

	static TextMesh Text(string name, Transform parent, Vector3 localPosition)
	{
		return Make(name, parent, localPosition).AddComponent<TextMesh>();
	}

	static AudioSource Source(string name, Transform parent)
	{
		return Source(Make(name, parent, Vector3.zero));
	}

	static AudioSource Source(GameObject go)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = Sound(go.name, 1);
		return source;
	}

	/// <summary>A blank sound of that length.</summary>
	static AudioClip Sound(string name, float seconds)
	{
		// The sound is mono at 44100 Hz, so the sample count is seconds times 44100, truncated:
		// 0.2 s gives 8820.
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}

	/// <summary>A clip of that length, with events written "Function@time".</summary>
	static AnimationClip Clip(string name, float length, params string[] events)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		// A flat curve from 0 to length gives the clip its length, since a clip lasts until its
		// last key. The scale it drives stays 1.
		clip.SetCurve("", typeof(Transform), "localScale.x", AnimationCurve.Linear(0, 1, length, 1));
		foreach (string e in events) {
			string[] parts = e.Split('@');
			// The time is parsed with the invariant culture, so "0.5" reads the same under any
			// locale. An entry without '@' throws IndexOutOfRangeException at parts[1].
			clip.AddEvent(new AnimationEvent { functionName = parts[0], time = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) });
		}
		return clip;
	}

	static Animation Animate(GameObject go, bool playAutomatically, params AnimationClip[] clips)
	{
		// An existing Animation is reused, so a second call adds clips to the same component.
		// AddClip replaces any state of the same name.
		Animation animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (AnimationClip clip in clips) {
			animation.AddClip(clip, clip.name);
		}
		// The first clip becomes the default that Play() starts, so at least one clip must be
		// passed.
		animation.clip = clips[0];
		animation.playAutomatically = playAutomatically;
		return animation;
	}

	/// <summary>An inactive object to instantiate, with an optional clip.</summary>
	static GameObject Prefab(string name, string clip, float length, bool playAutomatically, params string[] events)
	{
		GameObject prefab = Make(name, null, Vector3.zero);
		if (clip != null) {
			Animate(prefab, playAutomatically, Clip(clip, length, events));
		}
		// The prefab is deactivated after its parts are added, so the template itself stays out of
		// play. Scripts instantiate copies of it, as PreKill does with the die effect.
		prefab.SetActiveRecursively(false);
		return prefab;
	}

	/// <summary>A one-shot sound: it plays and goes.</summary>
	static GameObject Sfx(string name)
	{
		// With no clip, the length argument is never used.
		GameObject prefab = Prefab(name, null, 0, false);
		prefab.AddComponent<OneShotSfxScript>()._sfxs = new[] { Sound(name, 0.5f) };
		return prefab;
	}

	/// <summary>A visual effect that goes after half a second.</summary>
	static GameObject Fx(string name)
	{
		GameObject prefab = Prefab(name, null, 0, false);
		prefab.AddComponent<DestroyInSecondsScript>()._seconds = 0.5f;
		return prefab;
	}
}
