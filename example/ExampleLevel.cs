// The host's part of a level, as a Unity scene would hold it: the objects of the level built in code
// from the game's own classes. Program.cs and the tests start the game through it.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ExampleLevel
{
	/// <summary>
	/// Scene name under which ExampleScenes.Register adds the loading screen, between the main menu
	/// and the levels.
	/// </summary>
	public const string SCREEN_LOADING = "Screen Loading";
	/// <summary>
	/// Points along the corridor's x axis: the character starts at 0, crosses the checkpoint at 4
	/// and reaches the exit at 14, all between the inner faces of the west and east walls at x -4
	/// and 18.
	/// </summary>
	public static readonly Vector3 CHARACTER_START = new Vector3(0f, 0f, 0f);
	public static readonly Vector3 CHECKPOINT_POS = new Vector3(4f, 0f, 0f);
	public static readonly Vector3 LIGHT_POS = new Vector3(8f, 5f, 0f);
	public static readonly Vector3 EXIT_POS = new Vector3(14f, 0f, 0f);

	// Registers the game's scenes in the build's order (ExampleScenes), the level under every name of MgrLevel.LEVELS.
	public static void Register()
	{
		ExampleScenes.Register();
	}

	// Starts the game at the first level through MgrLevel, as the menu does.
	public static void Start()
	{
		// Scenes are registered before LoadLevel asks for one by name.
		Register();
		BuildAudio();
		MgrLevel.Instance.IsFirstLoad = true;
		MgrLevel.Instance.LoadLevel("Level 01");
	}

	/// <summary>
	/// Builds one level scene, registered under each name of MgrLevel.LEVELS and reused by Level
	/// 00; its GUI gets the level's HUD (BuildScreens with false) rather than the main menu's
	/// screens.
	/// </summary>
	public static void Build()
	{
		Make("Main").AddComponent<Main>();

		GameObject cameraRig = Make("Camera Rig");
		cameraRig.AddComponent<AudioSource>();
		cameraRig.AddComponent<TriggerBase>();
		cameraRig.AddComponent<CameraMain>();
		// The rig's scenic position is the same point ExampleScenes exposes as SCENIC_CAM_POS.
		cameraRig.GetComponent<CameraMain>().m_scenicCamPos = ExampleScenes.SCENIC_CAM_POS;
		GameObject mainCamera = Make("Main Camera", cameraRig.transform);
		mainCamera.tag = "MainCamera";
		// Turned 90 degrees about x, the camera looks straight down onto the floor.
		mainCamera.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		mainCamera.AddComponent<Camera>();

		GameObject gui = BuildGUI();
		ExampleScenes.BuildScreens(gui, false);

		BuildAudio();

		GameObject checkpoints = Make("Checkpoints");
		checkpoints.AddComponent<MgrCheckpoint>();
		GameObject checkpoint = Make("Checkpoint 1", checkpoints.transform, CHECKPOINT_POS);
		BoxCollider checkpointArea = checkpoint.AddComponent<BoxCollider>();
		checkpointArea.isTrigger = true;
		// The trigger is 10 deep in z, spanning -5 to 5 like the space between the north and south
		// walls, so the character cannot reach x 4 without entering it.
		checkpointArea.size = new Vector3(1f, 2f, 10f);
		Checkpoint cp = checkpoint.AddComponent<Checkpoint>();
		cp.m_index = 1;
		cp.m_facingAngle = 90f;

		BuildCharacter();

		// Each Solid's position is its box's centre and its size the full extents: the floor's top
		// lies at y 0, and the walls leave an inner space of x -4 to 18 and z -5 to 5.
		Solid("Floor", new Vector3(4f, -0.5f, 0f), new Vector3(40f, 1f, 12f));
		Solid("Wall North", new Vector3(4f, 1f, 5.5f), new Vector3(40f, 2f, 1f));
		Solid("Wall South", new Vector3(4f, 1f, -5.5f), new Vector3(40f, 2f, 1f));
		Solid("Wall West", new Vector3(-4.5f, 1f, 0f), new Vector3(1f, 2f, 12f));
		Solid("Wall East", new Vector3(18.5f, 1f, 0f), new Vector3(1f, 2f, 12f));

		GameObject spot = Make("Spot Light", null, LIGHT_POS);
		spot.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		Light light = spot.AddComponent<Light>();
		light.type = LightType.Spot;
		// The light sits 5 above the floor pointing down, so a range of 6 reaches past the floor's
		// surface.
		light.range = 6f;
		light.spotAngle = 40f;
		spot.AddComponent<LightHitFromPoint>();

		GameObject exit = Make("Exit", null, EXIT_POS);
		exit.tag = "Finish";
		BoxCollider exitArea = exit.AddComponent<BoxCollider>();
		exitArea.isTrigger = true;
		exitArea.size = new Vector3(1f, 2f, 10f);
		// The exit's only trigger element is named endlevel, and BhvrEndLevel sits on the same
		// object; BuildLevel00 finds this object by the name Exit to set its next level.
		TriggerAreaEnter exitTrigger = exit.AddComponent<TriggerAreaEnter>();
		exitTrigger.m_triggerData.id = "exit";
		exitTrigger.m_triggerData.triggers = new TriggerElement[] { new TriggerElement("endlevel") };
		exit.AddComponent<BhvrEndLevel>();

		Make("Journal").AddComponent<DestroyIfLoop>();
		Make("Loop Sign").AddComponent<DestroyIfNotLoop>();
	}

	// The GUI as every scene holds it: MgrGUI with its camera, the screen fade and the dialogue panel (three lines).
	public static GameObject BuildGUI()
	{
		GameObject gui = Make("GUI");
		gui.AddComponent<TriggerBase>();
		gui.AddComponent<MgrGUI>();
		Make("GUI Camera", gui.transform).AddComponent<Camera>();
		Make("Screen Fade", gui.transform).AddComponent<ScreenFadeTransition>().m_fadeDuration = 1f;
		GameObject dialogue = Make("Dialogue Panel", gui.transform);
		DialoguePanel panel = dialogue.AddComponent<DialoguePanel>();
		panel.m_continueIndicator = Make("Continue", dialogue.transform).AddComponent<MeshRenderer>();
		// Three DialogueText lines, each with its own MeshRenderer, are added to m_dialogueText in
		// order 0 to 2.
		for (int i = 0; i < 3; i++) {
			GameObject line = Make("Line " + i, dialogue.transform);
			line.AddComponent<MeshRenderer>();
			panel.m_dialogueText.Add(line.AddComponent<DialogueText>());
		}
		return gui;
	}

	public static void BuildAudio()
	{
		GameObject audio = Make("Audio");
		// One child per AudioLayerName value, named by it and given its own AudioSource;
		// AudioManager is added only after all layers exist.
		foreach (AudioLayerName layerName in Enum.GetValues(typeof(AudioLayerName))) {
			GameObject layer = Make(layerName.ToString(), audio.transform);
			layer.AddComponent<AudioSource>();
			layer.AddComponent<AudioLayer>().layerName = layerName.ToString();
		}
		audio.AddComponent<AudioManager>();
	}

	static void BuildCharacter()
	{
		GameObject character = Make("Character", null, CHARACTER_START);
		character.layer = LayerMask.NameToLayer("Character");
		Rigidbody body = character.AddComponent<Rigidbody>();
		// Gravity is off, and the sphere's centre 0.5 with radius 0.4 spans y 0.1 to 0.9, clear of
		// the floor's top at 0.
		body.useGravity = false;
		SphereCollider sphere = character.AddComponent<SphereCollider>();
		sphere.center = new Vector3(0f, 0.5f, 0f);
		sphere.radius = 0.4f;

		GameObject model = Make("Model", character.transform);
		Animation anim = model.AddComponent<Animation>();
		foreach (string clipName in CharacterAnimation.ANIMATIONS) {
			// Each animation name gets four clips: a name X gives X, X_01, X_02 and X_03, as
			// PadLeft turns 1 into 01.
			for (int i = 0; i <= 3; ++i) {
				anim.AddClip(new AnimationClip("clip", 1f), i == 0 ? clipName : clipName + "_" + i.ToString().PadLeft(2, '0'));
			}
		}
		model.AddComponent<SkinnedMeshRenderer>();
		CharacterReplaceModelIfLoop loopModel = model.AddComponent<CharacterReplaceModelIfLoop>();
		loopModel.m_mesh = new Mesh();
		loopModel.m_material = new Material();

		character.AddComponent<CharacterInit>();
		CharacterMove move = character.AddComponent<CharacterMove>();
		move.m_model = model.transform;
		CharacterLightHandler lightHandler = character.AddComponent<CharacterLightHandler>();
		lightHandler.m_particleHurt = Make("Hurt", character.transform).AddComponent<ParticleSystem>();
		lightHandler.m_particleDeath = Make("Death", character.transform).AddComponent<ParticleSystem>();
		lightHandler.m_matInDark = new Material();
		lightHandler.m_matInLight = new Material();
		character.AddComponent<CharacterAnimation>();
		AudioCue footsteps = new AudioCue();
		footsteps.m_clips = new AudioClip[] { new AudioClip("footstep", 0.2f) };
		CharacterFootstep footstep = character.AddComponent<CharacterFootstep>();
		footstep.m_defaultSoundSet = footsteps;
		footstep.m_triggerFootstep = new TriggerElement("audio");
	}

	static void Solid(string name, Vector3 position, Vector3 size)
	{
		GameObject solid = Make(name, null, position);
		solid.layer = LayerMask.NameToLayer("World");
		solid.AddComponent<BoxCollider>().size = size;
	}

	// Scenes are built while the stand-in holds Awake back, so the values set here are there before Awake, as in a scene.
	public static GameObject Make(string name, Transform parent = null, Vector3 position = default(Vector3))
	{
		GameObject gob = new GameObject(name);
		// The parent is set before localPosition, so the position is relative to it; with a null
		// parent it is a world position.
		gob.transform.parent = parent;
		gob.transform.localPosition = position;
		return gob;
	}
}
