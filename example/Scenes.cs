// Builds the scenes in place of the editor's scene files: the objects, their components and the links
// that the scripts' public fields and names want. Art and sound are blank placeholders with a name.
using System.Reflection;
using UnityEngine;

internal static class Scenes
{
	/// <summary>
	/// The position of each name is the index that AudioManager.PlayAudio takes, so CollideDetect's
	/// PlayAudio(7) plays the clip named "bump"; inserting or removing a name shifts every sound
	/// after it.
	/// </summary>
	private static readonly string[] clipNames = { "none", "countdown", "ram", "coin", "door", "fan", "laser", "bump", "camera zone", "jump", "mine", "pick-up", "activate" };

	/// <summary>Scene 0 is the menu; every other index is a level, built the same way.</summary>
	public static void Build(int index)
	{
		// Only scene 0 is the menu, so level 1, level 2 and any later index all get the same level
		// from Level().
		if (index == 0) {
			// The MainCamera tag is what lets the stub's Camera.main find this camera.
			Make("MainCamera", 0, 0, 0, "MainCamera").AddComponent<Camera>();
			Placeholders(Make("MenuManager", 0, 0, 0).AddComponent<MenuManager>());
		} else
			Level();
	}

	/// <summary>
	/// Builds one level holding each kind of object the scripts handle. Objects are made first and
	/// then wired together through the scripts' public fields, because those fields are what the
	/// scripts read instead of the editor's links.
	/// </summary>
	private static void Level()
	{
		GameObject cameraObject = Make("MainCamera", 0, 0.5f, -1.5f, "MainCamera");
		cameraObject.AddComponent<Camera>();
		CameraManager cameraManager = cameraObject.AddComponent<CameraManager>();

		// The box is 1 high and centred at y -0.5, so the floor's top is at y 0, where the start
		// and the marble sit.
		Solid(Make("Floor", 0, -0.5f, 0), 40, 1, 40);
		GameObject start = Make("StartLocation", 0, 0, 0);

		// The inner Make runs first, so MarbleHolder exists before the marble; the marble's
		// position is then local to that holder.
		GameObject marble = Make("Marble", 0, 0.25f, 0, "Player", Make("MarbleHolder", 0, 0, 0));
		marble.transform.localScale = new Vector3(0.14f, 0.14f, 0.14f);
		marble.AddComponent<Rigidbody>().drag = 0.5f;
		marble.AddComponent<SphereCollider>().material.bounciness = 0.9f;
		marble.AddComponent<Renderer>();
		marble.AddComponent<AudioSource>();
		CollideDetect collideDetect = marble.AddComponent<CollideDetect>();
		PlayerManager player = marble.AddComponent<PlayerManager>();
		cameraManager.target = marble.transform;

		GameObject managers = Make("GameManager", 0, 0, 0);
		LevelManager level = managers.AddComponent<LevelManager>();
		TimeManager time = managers.AddComponent<TimeManager>();
		GUIManager gui = managers.AddComponent<GUIManager>();
		GameObject audioObject = Make("AudioManager", 0, 0, 0);
		audioObject.AddComponent<AudioSource>();
		AudioManager audio = audioObject.AddComponent<AudioManager>();
		// The AudioSource sits on the same object, so PlayOneShot prints, for example,
		// "AudioManager plays coin" for index 3.
		audio.clips = System.Array.ConvertAll(clipNames, clipName => new AudioClip { name = clipName });
		time.gameTime = 120;
		time.guiManager = gui;
		collideDetect.audioManager = audio;

		player.timeManager = time;
		player.levelManager = level;
		player.guiManager = gui;
		player.audioManager = audio;
		player.cameraManager = cameraManager;
		player.collideDetect = collideDetect;
		player.mainCamera = cameraObject;
		// As a child of the marble, the shadow's position of (0, 1, 0) is local to the marble.
		player.shadowProjector = Make("Shadow", 0, 1, 0, parent: marble).AddComponent<Projector>();
		player.startLocation = start.transform;
		// Prefabs are not in Engine.objects, so the particles get no Awake, Start or updates and
		// cannot be found by name.
		player.laserParticle = Prefab("LaserParticle");
		player.mineParticle = Prefab("MineParticle");

		// Placeholders comes first and fills only GUIStyle and Texture2D fields, so it leaves the
		// string powerUp to be set on the next line.
		Placeholders(gui);
		gui.powerUp = string.Empty;
		gui.levelManager = level;
		gui.timeManager = time;
		gui.cameraManager = cameraManager;
		gui.audioManager = audio;
		gui.playerManager = player;

		level.playerManager = player;
		level.timeManager = time;
		level.guiManager = gui;
		level.cameraManager = cameraManager;
		level.musicPlayerPrefab = Prefab("MusicPlayer");
		// The components are added after Prefab has taken the object out of the scene, so
		// MusicPlayer does not run here.
		level.musicPlayerPrefab.AddComponent<AudioSource>();
		level.musicPlayerPrefab.AddComponent<MusicPlayer>();
		level.coins = new[] { Trigger("Coin1", 0, 0.1f, 2, "Coin"), Trigger("Coin2", 1, 0.1f, 3, "Coin"), Trigger("Coin3", -1, 0.1f, 4, "Coin") };
		level.timeModifiers = new[] { Trigger("TimeModifier", 2, 0.1f, 6, "PowerUp") };

		// GameInput finds each button with GameObject.Find and reads the GUITexture of its child.
		// Each pixelInset keeps its default empty rect, which HitTest never hits until something
		// sets the rect.
		foreach (string buttonName in new[] { "JumpButton", "ActivateButton", "MoveJoystick" })
			Make(buttonName + "Texture", 0, 0, 0, parent: Make(buttonName, 0, 0, 0)).AddComponent<GUITexture>();

		// The host finds objects by these names, so a command such as "touch Marble ExtraSpeed"
		// sends OnTriggerEnter to both objects.
		Trigger("ExtraSpeed", 2, 0.1f, 2, "PowerUp");
		Trigger("ExtraJump", 2, 0.1f, 3, "PowerUp");
		Trigger("AntiRecoil", 2, 0.1f, 4, "PowerUp");
		Trigger("Bouncer", 2, 0.1f, 5, "PowerUp");
		Trigger("Mine", -2, 0.05f, 2, "Obstacle");
		GameObject laser = Trigger("LaserBeam", -2, 0.2f, 4, "Obstacle");
		laser.AddComponent<LineRenderer>();
		laser.AddComponent<LaserBeam>();
		Trigger("FanForce", -2, 0.2f, 6, "Obstacle");
		GameObject ram = Make("Rammer", -3, 0.2f, 8);
		Rammer rammer = ram.AddComponent<Rammer>();
		// The front and back boxes sit 0.1 above and below the rammer's own position.
		rammer.colliderFront = Trigger("ColliderFront", 0, 0.1f, 0, "Obstacle", ram);
		rammer.colliderBack = Trigger("ColliderBack", 0, -0.1f, 0, "Obstacle", ram);

		GameObject buttonBase = Make("DoorButton", 3, 0, 8);
		buttonBase.AddComponent<Renderer>();
		// DoorButton goes on the trigger child; parent points it back to the base that carries the
		// Renderer.
		DoorButton door = Trigger("DoorButtonTriggerer", 0, 0.05f, 0, "Obstacle", buttonBase).AddComponent<DoorButton>();
		Placeholders(door);
		door.parent = buttonBase;
		door.doorLeft = Make("DoorLeft", 2.5f, 0.5f, 9);
		door.doorRight = Make("DoorRight", 3.5f, 0.5f, 9);
		// The stub's Animation records the last clip that was played.
		door.doorLeft.AddComponent<Animation>();
		door.doorRight.AddComponent<Animation>();
		level.doors = new[] { door };

		// The contact lift's top is flush with the floor, so the marble rolls onto it; it goes along z
		// until a pointer turns or stops it. The self-running lift goes up by itself.
		LiftManager contactLift = Solid(Make("Lift", 0, -0.05f, -3), 1, 0.1f, 1).AddComponent<LiftManager>();
		contactLift.startingAxis = LiftManager.StartAxis.z;
		// The triggerer is a child of the lift, so its box moves with the lift, and parent tells
		// it which lift to start.
		Trigger("LiftTriggerer", 0, 0.1f, 0, "Untagged", contactLift.gameObject).AddComponent<LiftTriggerer>().parent = contactLift;
		LiftManager selfLift = Solid(Make("SelfLift", 4, -0.05f, -3), 1, 0.1f, 1).AddComponent<LiftManager>();
		selfLift.startingAxis = LiftManager.StartAxis.y;
		selfLift.startOnContact = false;
		level.lifts = new[] { contactLift, selfLift };
		// The pointers lie on the contact lift's path along z, at z -1 and z -5, on either side of
		// the lift's start at z -3.
		LiftPointer pause = Trigger("PointerPause", 0, 0, -1, "Pointer").AddComponent<LiftPointer>();
		pause.newAxis = LiftPointer.NewAxisX.z;
		pause.newDir = LiftPointer.NewDirX.negative;
		LiftPointer stop = Trigger("PointerStop", 0, 0, -5, "Pointer").AddComponent<LiftPointer>();
		stop.changeDir = false;
		stop.stopAmmount = 0;

		// The checkpoint gives respawn camera angles of 90 and 30 and a restart time of 90.
		Checkpoint checkpoint = Trigger("Checkpoint", 0, 0.25f, 8, "Checkpoint").AddComponent<Checkpoint>();
		checkpoint.newCamX = 90;
		checkpoint.newCamY = 30;
		checkpoint.setGameTime = true;
		checkpoint.restartGameTime = 90;
		Trigger("CamCollider", 0, 0.5f, 10, "CamCollider");
		Trigger("OceanCollider", 0, -5, 0, "OceanCollider");
		Trigger("Finish", 0, 0.5f, 15, "Finish");
		Make("FinishPos", 0, 0.07f, 15.5f);
	}

	/// <summary>
	/// The parent is set before localPosition, so x, y and z are relative to the parent when there
	/// is one, and are world coordinates when there is none.
	/// </summary>
	private static GameObject Make(string name, float x, float y, float z, string tag = "Untagged", GameObject parent = null)
	{
		GameObject o = new GameObject(name) { tag = tag };
		o.transform.parent = parent?.transform;
		o.transform.localPosition = new Vector3(x, y, z);
		return o;
	}

	/// <summary>An object with a trigger box, for the contacts that the host delivers.</summary>
	private static GameObject Trigger(string name, float x, float y, float z, string tag, GameObject parent = null)
	{
		GameObject o = Make(name, x, y, z, tag, parent);
		o.AddComponent<BoxCollider>().isTrigger = true;
		return o;
	}

	private static GameObject Solid(GameObject o, float width, float height, float depth)
	{
		// Only the size is set; unlike Trigger, this box stays solid.
		o.AddComponent<BoxCollider>().size = new Vector3(width, height, depth);
		return o;
	}

	/// <summary>An object kept outside the scene, as a prefab is, until Instantiate copies it.</summary>
	private static GameObject Prefab(string name)
	{
		// A new GameObject registers itself in Engine.objects, so removing it keeps it out of
		// Live(), Find and the clean-up in Load.
		GameObject o = new GameObject(name);
		Engine.objects.Remove(o);
		return o;
	}

	/// <summary>Each GUIStyle and Texture2D field gets a blank one named after the field.</summary>
	private static void Placeholders(MonoBehaviour script)
	{
		// GetFields() without flags returns only public fields, and the match is on the exact
		// type, so private fields and subclasses are left null.
		foreach (FieldInfo field in script.GetType().GetFields())
			if (field.FieldType == typeof(GUIStyle))
				field.SetValue(script, new GUIStyle { name = field.Name });
			else if (field.FieldType == typeof(Texture2D))
				field.SetValue(script, new Texture2D { name = field.Name });
	}
}
