/*
 * Runs the game end to end: each test clears shared static state with Fresh, opens a scene with
 * Load, then gives input through Host key presses and axes and Program clicks and moves time on
 * with Host.Frame, Host.Run or Program.RunUntil before asserting on scene objects, the Host log
 * and what was drawn. Helpers wrap the common sequences: Tap keeps a key down for one frame, Hold
 * keeps it down for a span of seconds, Drag moves the pointer across a slider, and Face and Floor
 * place the player and the ground. Host and the input and settings singletons are static, so tests
 * share them and must run one at a time, which the assembly attribute enforces.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs of the game, each from its start through the example's scenes and the frame loop,
/// with input given as a player gives it; then the rules and branches they rest on.
/// </summary>
public class GameTests
{
	/// <summary>
	/// Looks objects up by name on every call, so a reference is never held across a scene load.
	/// </summary>
	static GameObject Go(string name) { return GameObject.Find(name); }
	static T Get<T>(string name) where T : Component { return Go(name).GetComponent<T>(); }
	static GameObject Player { get { return Go("Player"); } }

	/// <summary>A fresh host and game singletons, with what was saved before.</summary>
	static void Fresh(System.Action saved = null)
	{
		// Clearing each singleton's private static _instance makes the next Instance access build
		// a new one, so bindings and settings from an earlier test are not carried over.
		Host.Reset();
		foreach (System.Type type in new[] { typeof(InputManager), typeof(SettingsManager) }) {
			type.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
		// A fixed seed keeps random choices, such as which music track starts, the same from run
		// to run.
		Random.seed = 1;
		if (saved != null) {
			// Runs after the reset but before any scene opens, so values it stores (prefs,
			// EndTriggerScript._finalTime) are already in place when the scene's scripts start.
			saved();
		}
	}

	/// <summary>The scene loaded and started.</summary>
	static void Load(string scene, System.Action saved = null)
	{
		Fresh(saved);
		// The scene builder is set again after each Fresh, before LoadLevel asks Host for the
		// scene.
		Host.LoadScene = Scenes.Build;
		Application.LoadLevel(scene);
		// Two frames pass before the test goes on, so the scene's objects exist and have had a
		// frame of their own before anything is asserted.
		Host.Frame();
		Host.Frame();
	}

	static void PlayToLevel()
	{
		Load("MainMenu");
		Program.Click(Go("Play"));
		// RunUntil returns false if two seconds pass without the level switching, which fails the
		// test here instead of later.
		Assert.True(Program.RunUntil(() => Application.loadedLevelName == "scene-commun", 2));
		Host.Frame();
	}

	static void OpenSettings()
	{
		Load("MainMenu");
		Program.Click(Go("Settings"));
		// One second lets the menu's group animations finish, the span the menu test also waits
		// before asserting that the main group is hidden.
		Host.Run(1);
	}

	static void Tap(KeyCode key)
	{
		// The key is down for exactly one frame and up on the next, so code that reacts to a key
		// going down sees it once.
		Host.Press(key);
		Host.Frame();
		Host.Release(key);
		Host.Frame();
	}

	/// <summary>
	/// Looks the key up in the current bindings, so a test still works after an action is rebound.
	/// </summary>
	static void Tap(string action) { Tap(InputManager.Instance.ButtonsMap[action]); }

	static void Hold(string action, float seconds)
	{
		Host.Press(InputManager.Instance.ButtonsMap[action]);
		Host.Run(seconds);
		Host.Release(InputManager.Instance.ButtonsMap[action]);
	}

	/// <summary>The player still, its camera 5 in front of the point and looking at it.</summary>
	static void Face(Vector3 target)
	{
		// Example: a target at (0, 0, 0) puts the player at (0, -0.5, -5); velocity is zeroed so
		// the player stays there for the frame that follows.
		Player.transform.position = target + new Vector3(0, -0.5f, -5);
		Player.rigidbody.velocity = Vector3.zero;
		Host.Frame();
	}

	/// <summary>The player 8 in front of the turret, for a frame.</summary>
	static TurretScript TurretSeesThePlayer()
	{
		Load("scene-commun");
		TurretScript turret = Get<TurretScript>("Turret");
		// The player stands 8 units along -z from the turret.
		Player.transform.position = turret.transform.position + new Vector3(0, 0, -8);
		Host.Frame();
		return turret;
	}

	static void Drag(GameObject slider, float fromX, float toX)
	{
		// The pointer is placed at offset fromX from the slider's centre, and the button goes down
		// only after a frame there.
		Program.MouseAt(slider.transform.position + new Vector3(fromX, 0, 0));
		Host.Frame();
		Host.Press(KeyCode.Mouse0);
		Host.Frame();
		Program.MouseAt(slider.transform.position + new Vector3(toX, 0, 0));
		Host.Frame();
		Host.Release(KeyCode.Mouse0);
		Host.Frame();
		// Moving the pointer away afterwards means later frames don't keep hovering the slider.
		Host.mousePosition = Vector3.zero;
		Host.Frame();
	}

	/// <summary>Solid ground just under the player's feet.</summary>
	static void Floor()
	{
		GameObject floor = new GameObject("Floor");
		floor.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
		// The box is 1 high, so its top sits 0.5 above its centre, 1.05 below the player's
		// position: with the player at y 1, the floor's centre is at -0.55 and its top at -0.05.
		floor.transform.position = Player.transform.position - new Vector3(0, 1.55f, 0);
	}

	/// <summary>
	/// True when any of Host's recorded drawings used this texture.
	/// </summary>
	static bool Drawn(Texture texture) { return Host.Drawn.Any(d => d.texture == texture); }

	[Fact]
	public void StartGoesFromTheMenuToTheEndText()
	{
		Fresh();
		// Program.Main plays the whole game through; a final text of 0 minutes shows it ended
		// quickly.
		Program.Main();
		Assert.Equal("EndScene", Application.loadedLevelName);
		Assert.StartsWith("This time the Cycle lasted 0 minutes", Get<TextMesh>("FinalText").text);
	}

	[Fact]
	public void MainMenuButtonsPlayTheGroupClipBackwardsThenSwitch()
	{
		Load("MainMenu");
		GameObject main = Go("MainGroup");
		// Hovering the Credits button swaps its material to the "over" one and plays its sound;
		// clicking swaps it back.
		Program.MouseAt(Go("Credits").transform.position);
		Host.Frame();
		Assert.Equal("CreditsOver", Get<Renderer>("Credits").material.name);
		Assert.True(Get<AudioSource>("Credits").isPlaying);
		Program.Click(Go("Credits"));
		Assert.Equal("Credits", Get<Renderer>("Credits").material.name);
		// The main group's clip plays backwards to close it, and after a second the group is
		// hidden.
		Assert.Equal(-1, main.animation["MainMenu"].speed);
		Assert.True(main.animation.IsPlaying("MainMenu"));
		Host.Run(1);
		Assert.False(main.activeInHierarchy);
		Program.Click(Go("Back"));
		Host.Run(1);
		Assert.True(main.activeInHierarchy);
		// A hidden group is no longer found by name.
		Assert.Null(Go("CreditsGroup"));
		Program.Click(Go("Settings"));
		Host.Run(1);
		Program.Click(Go("SettingsBack"));
		Host.Run(1);
		Assert.True(main.activeInHierarchy);
		Assert.Null(Go("SettingsGroup"));
		// Shown a second time, each group plays its clip again.
		MenuScript menu = Get<MenuScript>("Menu");
		// The groups come from the menu's fields because they can't be looked up by name while
		// hidden.
		foreach (GameObject group in new[] { menu.CreditsGroup, menu.SettingsGroup }) {
			Program.Click(Go(group == menu.CreditsGroup ? "Credits" : "Settings"));
			Assert.True(Program.RunUntil(() => group.activeInHierarchy, 2));
			Assert.True(group.animation.IsPlaying(group.animation.clip.name));
			Host.Run(1);
			// Clicked with the pointer left on it, the back button lets the main menu take clicks.
			Program.MouseAt(Go(group == menu.CreditsGroup ? "Back" : "SettingsBack").transform.position);
			// A single-frame press with the pointer already on the button, instead of
			// Program.Click, checks the back button in that case.
			Tap(KeyCode.Mouse0);
			Host.Run(1);
		}
		Program.Click(Go("Exit"));
		Host.Run(1);
		// Exit outside the web player logs a quit; the next test covers the web player.
		Assert.Contains("Application.Quit()", Host.Log);
		Program.Click(Go("Play"));
		Host.Run(1);
		Assert.Equal("scene-commun", Application.loadedLevelName);
	}

	[Fact]
	public void ExitInTheWebPlayerClosesThePageTab()
	{
		Load("MainMenu");
		Host.isWebPlayer = true;
		Program.Click(Go("Exit"));
		Host.Run(1);
		Assert.Contains("Application.ExternalCall(CloseTab)", Host.Log);
		Assert.DoesNotContain("Application.Quit()", Host.Log);
	}

	[Fact]
	public void MenuGroupOpensForwardsAndClosesBackwardsThenHides()
	{
		Load("EndScene");
		MenuGroupScript group = Get<CreditsAtEndScript>("Credits")._nextMenu.GetComponent<MenuGroupScript>();
		int opened = 0, closed = 0;
		group.Opened += () => opened++;
		group.Closed += () => closed++;
		group.Open();
		Host.Frame();
		Assert.True(group.gameObject.activeInHierarchy);
		// Open plays the clip forwards at speed 1, and Opened fires within a second.
		Assert.Equal(1, group.animation["EndMenu"].speed);
		Host.Run(1);
		Assert.Equal(1, opened);
		group.Close();
		Assert.Equal(-1, group.animation["EndMenu"].speed);
		// Closed fires between 0.9 and 1.1 seconds after Close, as the reversed clip finishes, and
		// only then is the group hidden.
		Host.Run(0.9f);
		Assert.Equal(0, closed);
		Host.Run(0.2f);
		Assert.Equal(1, closed);
		Assert.False(group.gameObject.activeInHierarchy);
	}

	[Fact]
	public void SettingsChangeQualitySlidersAndInversion()
	{
		OpenSettings();
		Behaviour flare = Camera.main.GetComponent<FlareLayer>();
		Assert.Equal("Good", Get<TextMesh>("QualityText").text);
		Program.Click(Go("QualityDown"));
		// One step down from "Good" gives level 2, named "Simple", which is saved under "Quality"
		// and turns the camera's flare layer off; one step up turns it back on.
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal("Simple", Get<TextMesh>("QualityText").text);
		Assert.Equal(2, PlayerPrefs.GetInt("Quality", -1));
		Assert.False(flare.enabled);
		Program.Click(Go("QualityUp"));
		Assert.Equal("Good", Get<TextMesh>("QualityText").text);
		Assert.True(flare.enabled);

		Drag(Go("Sensitivity"), -1, 1);
		// Dragging the knob from offset -1 to +1 leaves it at local x 1, and both sensitivity axes
		// take the same value, with Y saved too.
		Assert.Equal(15.25f, SettingsManager.Instance.MouseSensitivity.x, 0.05);
		Assert.Equal(SettingsManager.Instance.MouseSensitivity.x, SettingsManager.Instance.MouseSensitivity.y);
		Assert.Equal(SettingsManager.Instance.MouseSensitivity.x, PlayerPrefs.GetFloat("MouseSensitivityY", 0));
		Assert.Equal(1, Go("Knob").transform.localPosition.x, 0.01);
		Drag(Go("Volume"), 1, 0);
		// Dragging the volume knob from offset 1 to 0 gives a volume of 0.5, which is saved.
		Assert.Equal(0.5f, AudioListener.volume, 0.01);
		Assert.Equal(AudioListener.volume, PlayerPrefs.GetFloat("Volume", 0));

		Assert.Equal("Off", Get<TextMesh>("InvertMouseText").text);
		Program.Click(Go("InvertMouse"));
		Assert.Equal("On", Get<TextMesh>("InvertMouseText").text);
		Assert.True(SettingsManager.Instance.InvertYAxis);
	}

	[Fact]
	public void QualityAndSlidersStopAtEitherEnd()
	{
		OpenSettings();
		for (int i = 0; i < 4; i++) {
			// "Good" is level 3 (one step down gave 2), so four steps up would reach 7 but stop at
			// 5, "Fantastic"; seven steps down from 5 stop at the lowest level, "Fastest".
			Program.Click(Go("QualityUp"));
		}
		Assert.Equal("Fantastic", Get<TextMesh>("QualityText").text);
		Assert.Equal(5, PlayerPrefs.GetInt("Quality", -1));
		for (int i = 0; i < 7; i++) {
			Program.Click(Go("QualityDown"));
		}
		Assert.Equal("Fastest", Get<TextMesh>("QualityText").text);
		// A value above the range is clamped: volume 1, knob at local x 2.
		Get<SliderScript>("Volume").SetValue(3);
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal(2, Go("Volume").transform.Find("Knob").localPosition.x, 2);
	}

	[Fact]
	public void KeyEntryBindsTheNextKeyAndKeepsIt()
	{
		OpenSettings();
		Program.Click(Go("KeyUp"));
		Tap(KeyCode.UpArrow);
		Assert.Equal(KeyCode.UpArrow, InputManager.Instance.ButtonsMap["Up"]);
		Assert.Equal("UpArrow", Get<TextMesh>("KeyUp").text);
		// A new InputManager reads the binding back from what was saved.
		Assert.Equal(KeyCode.UpArrow, new InputManager().ButtonsMap["Up"]);
		Tap(KeyCode.Z);
		// Entry ends after one key, so a later Z doesn't rebind Up.
		Assert.Equal(KeyCode.UpArrow, InputManager.Instance.ButtonsMap["Up"]);
	}

	[Fact]
	public void KeyEntryTakesMouseButtonsAndShift()
	{
		OpenSettings();
		Program.Click(Go("KeyFire"));
		Tap(KeyCode.Mouse1);
		Assert.Equal(KeyCode.Mouse1, new InputManager().ButtonsMap["Fire"]);
		Assert.Equal("Mouse1", Get<TextMesh>("KeyFire").text);
		Program.Click(Go("KeyJump"));
		// Shift is accepted as a binding even though it also sprints.
		Tap(KeyCode.LeftShift);
		Assert.Equal(KeyCode.LeftShift, new InputManager().ButtonsMap["Jump"]);
	}

	[Fact]
	public void LinkButtonOpensItsUrl()
	{
		Load("MainMenu");
		Program.Click(Go("Credits"));
		Host.Run(1);
		Program.Click(Go("Link"));
		Assert.Contains("Application.OpenURL(http://localhost/credits)", Host.Log);
	}

	[Fact]
	public void PlayerMovesAndLooksFromTheBindingsAndMouse()
	{
		Load("scene-commun");
		Hold("Up", 0.5f);
		// Holding Up for 0.5 s gives a forward speed of 10, so the player covers about 10 × 0.5 =
		// 5 along z.
		Assert.Equal(10, Player.rigidbody.velocity.z, 2);
		Assert.Equal(5, Player.transform.position.z, 1);
		Host.SetAxis("Mouse X", 1);
		Host.SetAxis("Mouse Y", 1);
		Host.Frame();
		Host.SetAxis("Mouse X", 0);
		Host.SetAxis("Mouse Y", 0);
		// One frame with both mouse axes at 1 turns the body 10 degrees about y and pitches the
		// camera to 350, that is 10 degrees up; Y is not inverted by default.
		Assert.Equal(10, Player.transform.localEulerAngles.y, 2);
		Assert.Equal(350, Camera.main.transform.localEulerAngles.x, 2);
		Hold("Right", 0.2f);
		// Right now moves along the body's turned x axis: with a yaw of 10 degrees the velocity is
		// (10 cos 10°, 0, -10 sin 10°), about (9.85, 0, -1.74).
		Assert.Equal(10 * Mathf.Cos(10 * Mathf.Deg2Rad), Player.rigidbody.velocity.x, 0.01);
		Assert.Equal(-10 * Mathf.Sin(10 * Mathf.Deg2Rad), Player.rigidbody.velocity.z, 0.01);
	}

	[Fact]
	public void SprintIsFasterJumpNeedsGroundAndReboundKeysWork()
	{
		Load("scene-commun");
		Host.Press(KeyCode.LeftShift);
		Hold("Up", 0.5f);
		Host.Release(KeyCode.LeftShift);
		// Sprint doubles the forward speed from 10 to 20.
		Assert.Equal(20, Player.rigidbody.velocity.z, 2);
		Hold("Jump", 0.1f);
		// Without ground under the player, Jump leaves the vertical speed at 0.
		Assert.Equal(0, Player.rigidbody.velocity.y);
		Floor();
		Hold("Jump", 0.04f);
		// With the floor in place, a short hold gives a jump speed of 8.
		Assert.Equal(8, Player.rigidbody.velocity.y, 2);
		// Rebinding through SetButton takes effect at once: DownArrow moves the player back at
		// speed 10.
		InputManager.Instance.SetButton("Down", KeyCode.DownArrow);
		Host.Press(KeyCode.DownArrow);
		Host.Run(0.2f);
		Assert.Equal(-10, Player.rigidbody.velocity.z, 2);
	}

	[Fact]
	public void LookUsesTheSavedSensitivityInversionAndPitchClamp()
	{
		Load("scene-commun", () => {
			PlayerPrefs.SetFloat("MouseSensitivityX", 5);
			PlayerPrefs.SetFloat("MouseSensitivityY", 5);
			PlayerPrefs.SetInt("InvertYAxis", 1);
		});
		Host.SetAxis("Mouse X", 1);
		Host.SetAxis("Mouse Y", 1);
		Host.Frame();
		// A saved sensitivity of 5 gives 5 degrees per unit of axis, and inversion turns Mouse Y 1
		// into a pitch of +5 instead of 355.
		Assert.Equal(5, Player.transform.localEulerAngles.y, 2);
		Assert.Equal(5, Camera.main.transform.localEulerAngles.x, 2);
		Host.SetAxis("Mouse Y", -100);
		Host.Frame();
		// Inverted, an axis of -100 would pitch the camera down by 500 degrees, but it is clamped
		// to 60: 360 - 60 = 300.
		Assert.Equal(300, Camera.main.transform.localEulerAngles.x, 0.01);
	}

	[Fact]
	public void FireSpendsAmmoSpawnsEffectsAndSwitchesWhatItHits()
	{
		Load("scene-commun");
		Face(Go("Turret").transform.position);
		Tap("Fire");
		// One shot takes ammo from 30 to 29, updates the HUD, spawns muzzle and impact effects,
		// plays the reload gauge and switches off the turret it hit.
		Assert.Equal(29, Player.GetComponent<WeaponScript>().Ammos);
		Assert.Equal("29", Get<TextMesh>("AmmoCount").text);
		Assert.NotNull(Go("Muzzle(Clone)"));
		Assert.NotNull(Go("Impact(Clone)"));
		Assert.True(Go("Gauge").animation.IsPlaying("WeaponReload"));
		Assert.False(Get<SwitchableScript>("Turret").enabled);
		Player.GetComponent<WeaponScript>().Ammos = 0;
		Tap("Fire");
		// With no ammo left a shot only plays the empty click, and the count stays at 0.
		Assert.NotNull(Go("EmptyClick(Clone)"));
		Assert.Equal(0, Player.GetComponent<WeaponScript>().Ammos);
	}

	[Fact]
	public void IronSightPlaysTheClipsSwapsSoundsAndHudTexture()
	{
		Load("scene-commun");
		HUDScript hud = Camera.main.GetComponent<HUDScript>();
		Tap("IronSight");
		Assert.True(Go("Gun").animation.IsPlaying("go_ironsight"));
		Assert.Equal(1, Camera.main.animation["CameraIronSight"].speed);
		Assert.True(Get<AudioSource>("IronSightOn").isPlaying);
		Assert.True(Drawn(hud._ironSight));
		Host.Run(0.5f);
		Tap("IronSight");
		// The second press plays the same clips backwards, stops the "on" sound and plays the
		// "off" sound, and the HUD goes back to the crosshair.
		Assert.Equal(-1, Go("Gun").animation["go_ironsight"].speed);
		Assert.True(Camera.main.animation.IsPlaying("CameraIronSight"));
		Assert.True(Get<AudioSource>("IronSightOff").isPlaying);
		Assert.False(Get<AudioSource>("IronSightOn").isPlaying);
		Assert.True(Drawn(hud._crossHair));
	}

	[Fact]
	public void ShotMachineSwitchesOffThenBackOnAfterItsDuration()
	{
		Load("scene-commun");
		TurretScript turret = Get<TurretScript>("Turret");
		int on = 0, off = 0;
		turret._switchableObject.SwitchOn += () => on++;
		turret._switchableObject.SwitchOff += () => off++;
		Face(turret.transform.position);
		// From 25 units back, a shot still switches the turret off, stuns it and disables its
		// burst.
		Player.transform.position += new Vector3(0, 0, -20);
		Tap("Fire");
		Assert.Equal(1, off);
		Assert.Equal(EnemyScript.BehaviourEnum.Stunned, turret.CurrentBehaviour);
		Assert.False(turret._burstObject.enabled);
		Assert.NotNull(Go("SwitchOffFx(Clone)"));
		// The switch comes back on between 4.9 and 5.1 seconds after the shot, and the turret then
		// returns to Idle with its burst enabled.
		Host.Run(4.9f);
		Assert.Equal(0, on);
		Host.Run(0.2f);
		Assert.Equal(1, on);
		Assert.Equal(EnemyScript.BehaviourEnum.Idle, turret.CurrentBehaviour);
		Assert.True(turret._burstObject.enabled);
	}

	[Fact]
	public void TurretOpensFiresAndItsBulletBurstsOnThePlayer()
	{
		TurretScript turret = TurretSeesThePlayer();
		Assert.Equal(EnemyScript.BehaviourEnum.Active, turret.CurrentBehaviour);
		Assert.True(Go("TurretBase").animation.IsPlaying("open tourelle"));
		// A bullet appears within 1.1 s; when it bursts on the player it pushes the player at
		// about 20 and is gone.
		Assert.True(Program.RunUntil(() => Go("Bullet(Clone)") != null, 1.1f));
		int bursts = 0;
		Get<BurstBulletScript>("Bullet(Clone)").Burst += () => bursts++;
		Assert.True(Program.RunUntil(() => bursts == 1, 1));
		Assert.Equal(20, Player.rigidbody.velocity.magnitude, 0.5);
		Assert.Null(Go("Bullet(Clone)"));
	}

	[Fact]
	public void TurretOutOfSightGoesIdleAndAWallHidesThePlayer()
	{
		TurretScript turret = TurretSeesThePlayer();
		Player.transform.position += new Vector3(0, 0, -20);
		// With the player 28 units away the turret stays Active for at least 1.9 s and goes Idle
		// by 2.1 s, closing as it does.
		Host.Run(1.9f);
		Assert.Equal(EnemyScript.BehaviourEnum.Active, turret.CurrentBehaviour);
		Host.Run(0.2f);
		Assert.Equal(EnemyScript.BehaviourEnum.Idle, turret.CurrentBehaviour);
		Assert.True(Go("TurretBase").animation.IsPlaying("close tourelle"));
		GameObject wall = new GameObject("Wall");
		wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 0.5f);
		// The wall lies halfway between turret and player, so the player at 8 units is hidden and
		// the turret stays Idle.
		wall.transform.position = turret.transform.position + new Vector3(0, 0, -4);
		Player.transform.position = turret.transform.position + new Vector3(0, 0, -8);
		Host.Run(0.1f);
		Assert.Equal(EnemyScript.BehaviourEnum.Idle, turret.CurrentBehaviour);
	}

	[Fact]
	public void TrooperWandersHuntsBurstsAndFallsWhenShot()
	{
		Load("scene-commun");
		TrooperScript trooper = Get<TrooperScript>("Trooper");
		Vector3 spawn = trooper.transform.position;
		Host.Run(0.5f);
		// Left alone, the trooper wanders more than one unit from its spawn in 0.5 s.
		Assert.True((trooper.transform.position - spawn).sqrMagnitude > 1);
		Vector3 ahead = trooper.transform.forward;
		ahead.y = 0;
		// The player is placed 6 units ahead of the trooper on the ground plane, so it is seen on
		// the next frame.
		Player.transform.position = trooper.transform.position + ahead.normalized * 6;
		Host.Frame();
		Assert.Equal(EnemyScript.BehaviourEnum.Active, trooper.CurrentBehaviour);
		Assert.True(Go("Robot").animation.IsPlaying("open_robot"));
		Assert.True(Program.RunUntil(() => trooper.CurrentBehaviour == EnemyScript.BehaviourEnum.Bursting, 1));
		Assert.True(Program.RunUntil(() => trooper.CurrentBehaviour == EnemyScript.BehaviourEnum.Idle, 2.1f));
		Player.transform.position = new Vector3(0, 1, 0);
		Face(trooper.transform.position);
		Tap("Fire");
		// A hit stuns the trooper and turns its gravity on, so it drops more than 0.5 units in the
		// next 0.5 s.
		Assert.Equal(EnemyScript.BehaviourEnum.Stunned, trooper.CurrentBehaviour);
		Assert.True(trooper.rigidbody.useGravity);
		float y = trooper.transform.position.y;
		Host.Run(0.5f);
		Assert.True(trooper.transform.position.y < y - 0.5f);
	}

	[Fact]
	public void JumpPadLaunchesThePlayerOnlyWhileSwitchedOn()
	{
		Load("scene-commun");
		GameObject pad = Go("Jumper");
		Face(Go("JumperSwitch").transform.position);
		Tap("Fire");
		// Shooting the switch disables the pad and hides its effect; standing on it then gives no
		// launch.
		Assert.False(Go("JumperSwitch").GetComponent<SwitchableScript>().enabled);
		Assert.False(pad.transform.Find("JumperFx").gameObject.activeInHierarchy);
		Player.transform.position = pad.transform.position + new Vector3(0, 1, 0);
		Host.Run(0.2f);
		Assert.Equal(0, Player.rigidbody.velocity.y);
		Host.Run(5);
		// After 5 s the switch is back on and the effect can be found again.
		Assert.NotNull(Go("JumperFx"));
		Player.transform.position = pad.transform.position + new Vector3(0, 1, 0);
		Host.Run(0.06f);
		// On a live pad the player is launched upwards at 15 and motor input is locked.
		Assert.Equal(15, Player.rigidbody.velocity.y, 2);
		Assert.True(Player.GetComponent<CharacterMotorPhysicsScript>()._lockWhileJumper);
		Player.transform.position = new Vector3(50, 1, 50);
		Host.Frame();
		// The lock holds in the air away from the pad and clears only once the player is back on
		// the ground, here a new floor with velocity zeroed.
		Assert.True(Player.GetComponent<CharacterMotorPhysicsScript>()._lockWhileJumper);
		Floor();
		Player.rigidbody.velocity = Vector3.zero;
		Host.Frame();
		Assert.False(Player.GetComponent<CharacterMotorPhysicsScript>()._lockWhileJumper);
	}

	[Fact]
	public void LaserKillsThePlayerWhoRespawnsStillOnTheLastCheckpoint()
	{
		Load("scene-commun");
		GameObject checkPoint = Go("CheckPoint1");
		Player.transform.position = checkPoint.transform.position;
		Host.Run(2.1f);
		// After 2.1 s at the checkpoint the laser sits 10 below the checkpoint's height.
		Assert.Equal(checkPoint.transform.position.y - 10, Go("Game-obj_laser").transform.position.y, 2);
		Player.transform.position = new Vector3(3, 0, 3);
		Player.rigidbody.velocity = new Vector3(0, 0, 5);
		Host.Frame();
		Player.transform.position = Go("Game-obj_laser").transform.position;
		Host.Frame();
		Assert.NotNull(Go("DieSfx(Clone)"));
		// Touching the laser plays the death sound, stops the player and disables the motor.
		Assert.Equal(Vector3.zero, Player.rigidbody.velocity);
		Assert.False(Player.GetComponent<CharacterMotorPhysicsScript>().enabled);
		Host.Run(0.6f);
		// The player is back at the last checkpoint by 0.6 s, moves again by 1.1 s, and the sound
		// is gone by 1.6 s.
		Assert.Equal(checkPoint.transform.position, Player.transform.position);
		Host.Run(0.5f);
		Assert.True(Player.GetComponent<CharacterMotorPhysicsScript>().enabled);
		Host.Run(0.5f);
		Assert.Null(Go("DieSfx(Clone)"));
		Hold("Up", 0.5f);
		// QuickRestart kills the player in the same way.
		Tap("QuickRestart");
		Assert.NotNull(Go("DieSfx(Clone)"));
		Host.Run(0.6f);
		Assert.Equal(checkPoint.transform.position, Player.transform.position);
	}

	[Fact]
	public void ADeathUnderWayIgnoresAnotherAndNoCheckpointLeavesThePlayer()
	{
		Load("scene-commun");
		PlayerControllerScript player = Player.GetComponent<PlayerControllerScript>();
		Player.transform.position = new Vector3(5, 1, 5);
		player.PreKill();
		Host.Run(0.2f);
		// A second PreKill during the first death gives no extra sound that outlasts it, and with
		// no checkpoint reached the player stays where it was.
		player.PreKill();
		Host.Run(1.4f);
		Assert.Null(Go("DieSfx(Clone)"));
		Assert.Equal(new Vector3(5, 1, 5), Player.transform.position);
	}

	[Fact]
	public void EndTriggerPlaysTheEndThenEndSceneGivesTheTimeAndItsMenu()
	{
		PlayToLevel();
		Host.Run(1);
		Player.transform.position = Go("EndTrigger").transform.position;
		Host.Frame();
		Assert.True(Go("EndTrigger").animation.IsPlaying("End"));
		Assert.True(Get<AudioSource>("EndTrigger").isPlaying);
		// Entering the end trigger plays its clip and sound, mutes the music, removes LaserBase
		// and stores the run time, which is over a second after the wait above.
		Assert.True(MusicManagerScript.Instance.audio.mute);
		Assert.Null(Go("LaserBase"));
		float time = EndTriggerScript._finalTime;
		Assert.True(time > 1);
		Assert.True(Program.RunUntil(() => Application.loadedLevelName == "EndScene", 2.1f));
		Host.Frame();
		Assert.False(MusicManagerScript.Instance.audio.mute);
		// The end text shows whole minutes and the seconds left over.
		Assert.Contains("0 minutes and \n" + time + " seconds", Get<TextMesh>("FinalText").text);
		Host.Run(3);
		Program.Click(Go("Restart"));
		Assert.True(Program.RunUntil(() => Application.loadedLevelName == "MainMenu", 1.1f));
		Host.Frame();
		// After the restart there is still one music manager, playing.
		Assert.Equal("MusicManager", MusicManagerScript.Instance.name);
		Assert.True(MusicManagerScript.Instance.audio.isPlaying);
	}

	[Fact]
	public void FinalTextSplitsTheTimeIntoMinutesAndSeconds()
	{
		Load("EndScene", () => EndTriggerScript._finalTime = 135.5f);
		// Example: 135.5 s is 2 minutes (120 s) and 15.5 seconds.
		Assert.Contains("2 minutes and \n15.5 seconds", Get<TextMesh>("FinalText").text);
	}

	[Fact]
	public void HudShowsAmmoTimeAndTheCrossHairAtTheCentre()
	{
		Load("scene-commun");
		// 12000 frames of 0.05 s are 600 s, which the clock shows as 00:10:00.
		for (int i = 0; i < 12000; i++) {
			Host.Frame(0.05f);
		}
		HUDScript hud = Camera.main.GetComponent<HUDScript>();
		Assert.Equal("30", Get<TextMesh>("AmmoCount").text);
		Assert.Equal("00:10:00", Get<TextMesh>("Time").text);
		Host.Drawing cross = Host.Drawn.Single(d => d.texture == hud._crossHair);
		// The 32 by 32 crosshair is centred on (512, 384).
		Assert.Equal(new Rect(512 - 16, 384 - 16, 32, 32), cross.rect);
	}

	[Fact]
	public void MusicPlaysTracksOfItsRangeWithPausesAcrossLevels()
	{
		Load("MainMenu");
		AudioSource music = MusicManagerScript.Instance.audio;
		Assert.Contains(music.clip.name, new[] { "Music0", "Music1" });
		// The menu's track ends within 20 s, and after a pause of under 5 s music plays again.
		Host.Run(20);
		Assert.False(music.isPlaying);
		Assert.True(Program.RunUntil(() => music.isPlaying, 5));
		Program.Click(Go("Play"));
		Assert.True(Program.RunUntil(() => Application.loadedLevelName == "scene-commun", 2));
		Host.Frame();
		// The same AudioSource carries on in the level, now picking from its own two tracks
		// without looping.
		Assert.Same(music, MusicManagerScript.Instance.audio);
		Assert.Contains(music.clip.name, new[] { "Music2", "Music3" });
		Assert.False(music.loop);
		MusicManagerScript.Instance.ChangeTracks(1, 1, 2, 4);
		Assert.True(music.loop);
		Assert.Equal("Music1", music.clip.name);
	}

	[Fact]
	public void CinematicOpensWhiteAndItsEventsFlashAndUnmute()
	{
		PlayToLevel();
		CinematicScript cinematic = Get<CinematicScript>("Cinematic");
		Host.Drawing fade = Host.Drawn.Single(d => d.texture == cinematic._fadeTexture);
		// The cinematic opens with a nearly opaque white fade and the music muted.
		Assert.True(fade.color.a > 0.9f && fade.color.r == 1);
		Assert.True(MusicManagerScript.Instance.audio.mute);
		Host.Run(1.05f);
		Assert.Equal(Color.white.b, Host.Drawn.Single(d => d.texture == cinematic._fadeTexture).color.b);
		Host.Run(0.5f);
		// The fade is drawn white, then not at all, then flashes red at 1, then goes to red 0
		// while the music comes back.
		Assert.DoesNotContain(Host.Drawn, d => d.texture == cinematic._fadeTexture);
		Host.Run(0.5f);
		Assert.Equal(1, Host.Drawn.Single(d => d.texture == cinematic._fadeTexture).color.r);
		Host.Run(1);
		Assert.Equal(0, Host.Drawn.Single(d => d.texture == cinematic._fadeTexture).color.r);
		Assert.False(MusicManagerScript.Instance.audio.mute);
	}

	[Fact]
	public void OneShotEffectsPlayThenGoAndVoicesTalkUntilStopped()
	{
		Load("scene-commun");
		GameObject sfx = (GameObject)Object.Instantiate(Get<LaserScript>("Game-obj_laser")._killRobotSfx);
		Assert.True(sfx.audio.isPlaying);
		GameObject fx = (GameObject)Object.Instantiate(Player.GetComponent<WeaponScript>()._fxImpact);
		Host.Run(0.4f);
		// A destroyed Unity object tests false, so both effects are alive at 0.4 s and gone by 0.6
		// s.
		Assert.True(sfx && fx);
		Host.Run(0.2f);
		Assert.False(sfx || fx);
		VoiceStateScript voices = Get<TurretScript>("Turret")._voices;
		voices.Play();
		Assert.True(Program.RunUntil(() => voices.audio.isPlaying, 5.1f));
		voices.Stop();
		Host.Run(6);
		// After Stop, the voices stay silent for the next 6 seconds.
		Assert.False(voices.audio.isPlaying);
	}

	[Fact]
	public void PlatformAndViewHelpers()
	{
		Load("scene-commun");
		new GameObject("Desktop only").AddComponent<DestroyInWebPlayer>();
		Host.Frame();
		Assert.NotNull(Go("Desktop only"));
		Assert.Null(Go("WebPlayerHint"));
		// The cursor is locked, and locked again on the next frame after being released.
		Assert.True(Screen.lockCursor);
		Screen.lockCursor = false;
		Host.Frame();
		Assert.True(Screen.lockCursor);
		Renderer tower = Get<Renderer>("TowerTopMesh");
		Assert.False(tower.enabled);
		Player.transform.position = new Vector3(0, 20, 0);
		Host.Frame();
		// The tower's top shows only once the player is high up, here at y 20.
		Assert.True(tower.enabled);

		Load("scene-commun");
		// In the editor, DestroyInWebPlayer removes its object and WebPlayerScript draws its hint.
		Host.isEditor = true;
		new GameObject("Desktop only").AddComponent<DestroyInWebPlayer>();
		new GameObject("Hint").AddComponent<WebPlayerScript>();
		GameObject next = new GameObject("Next");
		AnimationClip clip = new AnimationClip();
		clip.SetCurve("", typeof(Transform), "localScale.x", AnimationCurve.Linear(0, 1, 1, 1));
		next.AddComponent<Animation>().clip = clip;
		// The clip lasts one second, so the next scene loads within the one second run below.
		next.AddComponent<LoadAfterAnimationScript>()._SceneToLoad = "EndScene";
		Host.Frame();
		Assert.Null(Go("Desktop only"));
		Assert.Contains(Host.Drawn, d => d.text == "During the game press escape to recover the mouse");
		Host.Run(1);
		Assert.Equal("EndScene", Application.loadedLevelName);
	}

	[Fact]
	public void SightTestLogsAsTheTargetEntersAndLeavesItsCone()
	{
		Fresh();
		GameObject target = new GameObject("Target");
		target.AddComponent<BoxCollider>();
		target.layer = LayerMask.NameToLayer("DetectionRay");
		// The watcher sits at the origin; at (1, 0, 5) the target is about 11.3 degrees off its
		// forward axis, and at (5, 0, 1) about 78.7, so it is in the cone and then out of it
		// whether 45 is the half or the full angle.
		target.transform.position = new Vector3(1, 0, 5);
		DetectionTestScript watcher = new GameObject("Watcher").AddComponent<DetectionTestScript>();
		watcher.target = target.transform;
		watcher.angle = 45;
		Host.Frame();
		Assert.Equal("On sight", Host.Log.Last());
		target.transform.position = new Vector3(5, 0, 1);
		Host.Frame();
		Assert.Equal("! on sight", Host.Log.Last());
	}
}
