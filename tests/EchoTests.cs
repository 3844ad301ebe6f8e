// Shadow echoes (echo mode, floor-light echoes, the nullifier) and phasing blocks, run in the example's level in loop mode.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a level with EchoLevel, or a plain LevelRun out of loop mode, adds its blocks
/// and lamps inside Host.Build, starts the level, then drives frames with Host.SetKeys/Host.Step or
/// level.Run and checks MgrShadowEcho, the recorded messages and the scene.
/// </summary>
public class EchoTests
{
	/// <summary>
	/// Corners of a unit cube centred on its origin. CUBE_TRIS indexes them as two triangles per
	/// face, twelve in all, so a Block's mesh matches its one-unit BoxCollider.
	/// </summary>
	static readonly Vector3[] CUBE = {
		new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, -0.5f, -0.5f), new Vector3(0.5f, 0.5f, -0.5f), new Vector3(-0.5f, 0.5f, -0.5f),
		new Vector3(-0.5f, -0.5f, 0.5f), new Vector3(0.5f, -0.5f, 0.5f), new Vector3(0.5f, 0.5f, 0.5f), new Vector3(-0.5f, 0.5f, 0.5f) };
	static readonly int[] CUBE_TRIS = { 0, 2, 1, 0, 3, 2, 4, 5, 6, 4, 6, 7, 0, 1, 5, 0, 5, 4, 3, 7, 6, 3, 6, 2, 0, 4, 7, 0, 7, 3, 1, 2, 6, 1, 6, 5 };

	// The level reloaded in loop mode, so echo mode is on; the test adds its objects, then starts the level.
	static LevelRun EchoLevel()
	{
		LevelRun level = new LevelRun();
		// Ten frames of the first load run before loop mode is set and "Level 01" is reloaded. Two
		// more frames follow so the reloaded scene is in place before the caller builds into it.
		level.Run(10);
		MgrSave.SetLoopMode(true);
		MgrLevel.Instance.LoadLevel("Level 01");
		Host.Step(2);
		return level;
	}

	// The echo's prefab: a mesh that fades in and out, its collider on a child (as ShadowEchoNullerCollision finds it).
	static GameObject EchoPrefab()
	{
		GameObject echo = new GameObject("Echo");
		echo.AddComponent<MeshFilter>();
		echo.AddComponent<MeshRenderer>();
		ShadowEchoMesh echoMesh = echo.AddComponent<ShadowEchoMesh>();
		echoMesh.m_shadowMat = new Material();
		echoMesh.m_shadowTransMat = new Material();
		echoMesh.m_shadowDissolveMat = new Material();
		GameObject collider = new GameObject("Collider");
		collider.transform.parent = echo.transform;
		// The collider child is put on layer 8, the same layer Box gives every block and wall. The
		// nullifier is the one object moved off it, to layer 0.
		collider.layer = 8;
		collider.AddComponent<MeshCollider>();
		// The prefab is registered as the resource "Echo" and also returned, so a caller can store
		// it in a prefab field.
		Host.RegisterResource("Echo", echo);
		return echo;
	}

	static GameObject OutlinePrefab()
	{
		GameObject outline = new GameObject("Outline");
		// Spawned outlines carry this tag, which is how the tests count them with
		// FindGameObjectsWithTag.
		outline.tag = "EchoOutline";
		outline.AddComponent<MeshRenderer>();
		Host.RegisterResource("Outline", outline);
		return outline;
	}

	static GameObject Box(string name, Vector3 position, Vector3 size)
	{
		// Block, LitPanel, PhaseWall, the shades and the nullifier all start from this: an
		// unparented named object on layer 8 with a BoxCollider of the given size.
		GameObject box = ExampleLevel.Make(name, null, position);
		box.layer = 8;
		box.AddComponent<BoxCollider>().size = size;
		return box;
	}

	// A one-unit block with ShadowEcho, lit by the given lights.
	static ShadowEcho Block(string name, Vector3 position, params GameObject[] lights)
	{
		GameObject block = Box(name, position, Vector3.one);
		MeshFilter filter = block.AddComponent<MeshFilter>();
		// ShadowEcho receives this filter as m_gobMesh. The shadow bounds asserted later follow
		// from these eight corners.
		filter.mesh.vertices = CUBE;
		filter.mesh.triangles = CUBE_TRIS;
		block.AddComponent<MeshRenderer>();
		ShadowEcho echo = block.AddComponent<ShadowEcho>();
		echo.m_light = lights;
		echo.m_gobMesh = filter;
		echo.m_inLight = ShadowEcho.LightDetection.CENTRE;
		echo.m_prefabEchoMesh = EchoPrefab();
		echo.m_prefabEchoOutline = OutlinePrefab();
		return echo;
	}

	static GameObject SpotLight(string name, Vector3 position, float spotAngle)
	{
		GameObject spot = ExampleLevel.Make(name, null, position);
		// Euler(90, 0, 0) turns the light's forward axis straight down. A lamp at height 5 shines
		// on the floor beneath it, and range 6 reaches past floor level.
		spot.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		Light light = spot.AddComponent<Light>();
		light.type = LightType.Spot;
		light.range = 6f;
		light.spotAngle = spotAngle;
		spot.AddComponent<LightHitFromPoint>();
		return spot;
	}

	static void Cast(LevelRun level)
	{
		// Holds LeftControl for five frames. The next run or step without the key releases it, and
		// the release is when the selected block casts, as the first test's level.Run(1) shows.
		level.Run(5, KeyCode.LeftControl);
	}

	[Fact]
	public void HoldingControlListsTheLitBlocksNearestFirstAndReleasingItCastsTheSelectedShadow()
	{
		using (LevelRun level = EchoLevel()) {
			ShadowEcho far = null, near = null;
			Host.Build(() => {
				GameObject spot = GameObject.Find("Spot Light");
				// Far sits under the level's "Spot Light". Near, at (7, 0.5, 1), is closer to the
				// character, so it is listed first and starts selected.
				far = Block("Far", new Vector3(8.5f, 0.5f, 0f), spot);
				near = Block("Near", new Vector3(7f, 0.5f, 1f), spot);
			});
			level.StartLevel();
			// Only these two message types are collected into level.m_messages, so index 0 is the
			// first echo-mode message.
			level.Record(typeof(MessageShadowEchoMode), typeof(MessageShadowEchoCreated));
			CharacterMove move = level.Character.GetComponent<CharacterMove>();
			Host.SetKeys(KeyCode.LeftControl);
			Host.Step(3);
			Assert.True(MgrShadowEcho.Instance.IsInActiveMode);
			// While echo mode is on, time runs at 0.2 and the character cannot move.
			Assert.Equal(0.2f, Time.timeScale);
			Assert.False(move.movable);
			Assert.True(((MessageShadowEchoMode)level.m_messages[0]).shadowEchoMode);
			Assert.Same(near.gameObject, MgrShadowEcho.Instance.CurrentSelection);
			// Space pressed with control still held moves the selection from near to far.
			Host.SetKeys(KeyCode.LeftControl, KeyCode.Space);
			Host.Step(2);
			Assert.Same(far.gameObject, MgrShadowEcho.Instance.CurrentSelection);
			// The facing is captured before the wait. After 30 more frames of holding control, the
			// model must point closer to the selected block than it did.
			Quaternion facing = move.m_model.rotation;
			Host.SetKeys(KeyCode.LeftControl);
			Host.Step(30);
			Assert.True(Quaternion.Angle(move.m_model.rotation, Quaternion.LookRotation(far.transform.position - level.Character.transform.position))
				< Quaternion.Angle(facing, Quaternion.LookRotation(far.transform.position - level.Character.transform.position)));
			// This frame has no keys held, which releases control, ends echo mode and casts far's
			// echo.
			level.Run(1);

			Assert.False(MgrShadowEcho.Instance.IsInActiveMode);
			Assert.Equal(1f, Time.timeScale);
			Assert.True(move.movable);
			// Two mode messages are expected: one turning the mode on and one turning it off.
			Assert.Equal(2, level.Count<MessageShadowEchoMode>());
			Assert.False(((MessageShadowEchoMode)level.m_messages.FindLast(m => m is MessageShadowEchoMode)).shadowEchoMode);
			MessageShadowEchoCreated created = (MessageShadowEchoCreated)level.m_messages.Find(m => m is MessageShadowEchoCreated);
			Assert.Same(far.gameObject, created.BlockingObject);
			GameObject echo = created.EchoObject;
			Assert.NotNull(echo.GetComponent<ShadowEchoMesh>());
			// An alpha below 0.5 shows the echo has only begun to fade in.
			Assert.True(echo.renderer.material.color.a < 0.5f);	// fading in
			// the block (x 8..9, top 1) in the light at (8, 5, 0) throws its shadow on the floor from x 8 to 9.25
			Bounds shadow = echo.GetComponentInChildren<MeshCollider>().bounds;
			// Worked numbers: the top corner (9, 1) lies on a ray from (8, 5). Dropping 4 to reach
			// height 1 moves it 1 in x, so the last unit of drop adds 0.25, ending at 9.25.
			// Likewise z ±0.5 ends at ±0.625, a width of 1.25.
			Assert.Equal(8f, shadow.min.x, 2);
			Assert.Equal(9.25f, shadow.max.x, 2);
			Assert.Equal(1.25f, shadow.size.z, 2);
			Assert.True(shadow.max.y < 0.2f);
			// The collider shares the rendered echo mesh, so its bounds measure the drawn shadow.
			Assert.Same(echo.GetComponent<MeshFilter>().mesh, echo.GetComponentInChildren<MeshCollider>().sharedMesh);
			Assert.Equal(6, GameObject.FindGameObjectsWithTag("EchoOutline").Length);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void BeingHurtByLightCastsAndTheNextCastOrARestoreRemovesTheEarlierEcho()
	{
		using (LevelRun level = EchoLevel()) {
			Light lamp = null;
			Host.Build(() => {
				Block("Block", new Vector3(8.5f, 0.5f, 0f), GameObject.Find("Spot Light"));
				// The lamp at (0, 5, 0) starts disabled. Enabling it later, while echo mode is on,
				// is what triggers the forced cast.
				lamp = SpotLight("Lamp", new Vector3(0f, 5f, 0f), 40f).light;
				lamp.enabled = false;
			});
			level.StartLevel();
			level.Record(typeof(MessageShadowEchoCreated), typeof(MessageLevelRestore));
			Cast(level);
			// Taken from the first cast so its removal can be checked after the second.
			GameObject first = MgrShadowEcho.Instance.GobShadowMesh[0];
			// RightControl enters echo mode as well as LeftControl.
			Host.SetKeys(KeyCode.RightControl);
			Host.Step(3);
			Assert.True(MgrShadowEcho.Instance.IsInActiveMode);
			lamp.enabled = true;
			Host.Step(15);
			Assert.False(MgrShadowEcho.Instance.IsInActiveMode);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(2, level.Count<MessageShadowEchoCreated>());
			// The second cast's echo now occupies index 0 of the list.
			GameObject second = MgrShadowEcho.Instance.GobShadowMesh[0];
			level.Run(60);
			// Unity's overloaded == reports a destroyed object as null, which is why these checks
			// use == rather than Assert.Null.
			Assert.True(first == null);
			Assert.False(second == null);
			// 600 frames under the lamp are expected to end in a level restore. The restore
			// removes the second echo, empties the list and leaves no outlines.
			level.Run(600);
			Assert.True(level.Count<MessageLevelRestore>() > 0);
			Assert.True(second == null);
			Assert.Empty(MgrShadowEcho.Instance.GobShadowMesh);
			Assert.Empty(GameObject.FindGameObjectsWithTag("EchoOutline"));
		}
	}

	[Fact]
	public void WithNoBlockInReachNothingIsCast()
	{
		using (LevelRun level = EchoLevel()) {
			Host.Build(() => {
				// At x 12 this block is outside the Spot Light's reach, so it never enters the
				// list.
				Block("Unlit", new Vector3(12f, 0.5f, 0f), GameObject.Find("Spot Light"));
				// lit, but out of the camera's view (20 units up, over the character)
				Block("Unseen", new Vector3(23f, 0.5f, 0f), SpotLight("Far Lamp", new Vector3(23f, 5f, 0f), 40f));
			});
			level.StartLevel();
			level.Record(typeof(MessageShadowEchoMode), typeof(MessageShadowEchoCreated));
			Cast(level);
			// Echo mode still turns on and then off even when nothing is listed.
			Assert.Equal(2, level.Count<MessageShadowEchoMode>());
			Assert.Equal(0, level.Count<MessageShadowEchoCreated>());
			Assert.Empty(MgrShadowEcho.Instance.GobShadowMesh);
			Assert.True(level.Character.GetComponent<CharacterMove>().movable);
		}
	}

	// A lit floor panel with ShadowEchoFloorLight; a ShadowEcho block lit by the given lights stands on it.
	static GameObject LitPanel(params GameObject[] lights)
	{
		// The panel is a unit trigger box centred at (-2, 0, 2). The block built later at (-2,
		// 0.5, 2) stands right on it.
		GameObject panel = Box("Floor Light", new Vector3(-2f, 0f, 2f), Vector3.one);
		panel.collider.isTrigger = true;
		FloorLightPanel floorLight = panel.AddComponent<FloorLightPanel>();
		// Turning auto change off and starting the panel on keep it lit for the whole test.
		floorLight.m_autoChange = false;
		floorLight.m_isOnFromStart = true;
		floorLight.m_panelRenderer = panel.AddComponent<MeshRenderer>();
		panel.AddComponent<LightHitFromFloor>();
		ShadowEchoFloorLight echoFloorLight = panel.AddComponent<ShadowEchoFloorLight>();
		echoFloorLight.m_shadowMeshObj = EchoPrefab();
		echoFloorLight.m_outlineObj = OutlinePrefab();
		ShadowEcho block = Block("Block", new Vector3(-2f, 0.5f, 2f), lights);
		// Unity raises trigger events only when one side has a Rigidbody. A kinematic one lets the
		// block register with the panel's trigger without falling or being pushed by physics.
		block.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		return panel;
	}

	// No spot light reaches the block.
	[Fact]
	public void ABlockOnALitFloorPanelCastsASquareEchoAtThePanel()
	{
		using (LevelRun level = EchoLevel()) {
			GameObject panel = null;
			// LitPanel is given no lights here, so only the floor panel can list the block.
			Host.Build(() => panel = LitPanel());
			level.StartLevel();
			level.Record(typeof(MessageShadowEchoCreated));
			Host.SetKeys(KeyCode.LeftControl);
			Host.Step(3);
			Assert.Equal("Block", MgrShadowEcho.Instance.CurrentSelection.name);
			level.Run(1);
			Assert.Equal(1, level.Count<MessageShadowEchoCreated>());
			MessageShadowEchoCreated created = (MessageShadowEchoCreated)level.m_messages[0];
			Assert.Same(panel.GetComponent<LightHitFromFloor>(), created.LightHitSource);
			Assert.Equal("Block", created.BlockingObject.name);
			// The echo is placed at the panel's centre, not under the block's own light geometry.
			Assert.Equal(new Vector3(-2f, 0f, 2f), created.EchoObject.transform.position);
			GameObject[] outlines = GameObject.FindGameObjectsWithTag("EchoOutline");
			Assert.Equal(4, outlines.Length);
			foreach (GameObject outline in outlines) {
				Vector3 offset = outline.transform.position - panel.transform.position;
				// |x| + |z| = 0.5 holds for the midpoints of a unit square's sides around the
				// panel, for example offsets (0.5, 0, 0) or (0, 0, -0.5).
				Assert.Equal(0.5f, Mathf.Abs(offset.x) + Mathf.Abs(offset.z), 3);
			}

			// pushed off the panel in echo mode, the block leaves the list, and echo mode ends with no echo and no error
			Host.SetKeys(KeyCode.LeftControl);
			Host.Step(3);
			// Moving the block to x -4 puts it two units off the panel while echo mode is still
			// on.
			GameObject.Find("Block").transform.position = new Vector3(-4f, 0.5f, 2f);
			Host.Step(2);
			Assert.Null(MgrShadowEcho.Instance.CurrentSelection);
			level.Run(1);
			// The count is still the single echo from the first cast.
			Assert.Equal(1, level.Count<MessageShadowEchoCreated>());
			Assert.Empty(Host.Exceptions);
		}
	}

	// The block's lamp casts its echo first, and the panel's echo replaces it in the same frame.
	[Fact]
	public void TheFloorPanelsEchoReplacesTheEchoCastInTheSameFrame()
	{
		using (LevelRun level = EchoLevel()) {
			// The lamp at (-2, 5, 2) is straight over the block, so both the lamp and the panel
			// can cast for it.
			Host.Build(() => LitPanel(SpotLight("Lamp", new Vector3(-2f, 5f, 2f), 40f)));
			level.StartLevel();
			level.Record(typeof(MessageShadowEchoCreated));
			Cast(level);
			level.Run(1);
			Assert.Equal(2, level.Count<MessageShadowEchoCreated>());
			// The lamp's echo came first and was already destroyed when the panel's echo replaced
			// it.
			Assert.True(((MessageShadowEchoCreated)level.m_messages[0]).EchoObject == null);
		}
	}

	[Fact]
	public void AnEchoEnteringANullifierIsDissolvedAndRemoved()
	{
		using (LevelRun level = EchoLevel()) {
			int audioFired = 0;
			Host.Build(() => {
				Block("Block", new Vector3(8.5f, 0.5f, 0f), GameObject.Find("Spot Light"));
				// The half-unit box centred at (9, 0, 0) spans x 8.75 to 9.25. That lies inside
				// the floor span of 8 to 9.25 that a block at x 8.5 casts under the Spot Light.
				GameObject nuller = Box("Nullifier", new Vector3(9f, 0f, 0f), new Vector3(0.5f, 0.5f, 0.5f));
				// It is moved to layer 0, unlike Box's default of 8. As a trigger with a kinematic
				// Rigidbody it reports overlaps without blocking anything.
				nuller.layer = 0;
				nuller.collider.isTrigger = true;
				nuller.AddComponent<Rigidbody>().isKinematic = true;
				// Counts every firing of the "audio" element on the nullifier's TriggerBase.
				nuller.AddComponent<TriggerBase>().AddFireCallBack("audio", () => ++audioFired);
				nuller.AddComponent<ShadowEchoNullerCollision>();
			});
			level.StartLevel();
			level.Record(typeof(MessageShadowEchoNullify));
			Cast(level);
			// The guarded read makes a missing echo fail on Assert.NotNull instead of throwing an
			// index error.
			GameObject echo = MgrShadowEcho.Instance.GobShadowMesh.Count > 0 ? MgrShadowEcho.Instance.GobShadowMesh[0] : null;
			Assert.NotNull(echo);
			level.Run(2);
			Assert.Equal(1, level.Count<MessageShadowEchoNullify>());
			Assert.Equal(1, audioFired);
			Assert.True(echo.GetComponent<ShadowEchoMesh>().m_dissolve);
			// The collider child is gone even while the mesh is still dissolving, so the echo can
			// no longer collide.
			Assert.Null(echo.GetComponentInChildren<MeshCollider>());
			Assert.Empty(MgrShadowEcho.Instance.GobShadowMesh);
			level.Run(60);
			Assert.True(echo == null);
		}
	}

	// A wall with PropertyPhaseable in the character's way, under a narrow lamp that does not reach the character.
	static PropertyPhaseable PhaseWall(GameObject lamp)
	{
		// The wall spans x 1.5 to 2.5 and z -2 to 2, across the character's path toward +x.
		GameObject wall = Box("Phase Wall", new Vector3(2f, 0.5f, 0f), new Vector3(1f, 1f, 4f));
		wall.AddComponent<TriggerBase>();
		PropertyPhaseable phaseable = wall.AddComponent<PropertyPhaseable>();
		phaseable.m_lightObjects.Add(lamp);
		phaseable.m_phasingOffEffectRenderer = ExampleLevel.Make("Effect", wall.transform).AddComponent<MeshRenderer>();
		return phaseable;
	}

	[Fact]
	public void APhaseableWallIsPassableOnlyWhileTheLightThatReachesItIsBlocked()
	{
		using (LevelRun level = EchoLevel()) {
			PropertyPhaseable wall = null;
			ObstacleDetectorPlus detector = null;
			Host.Build(() => {
				// The lamp at (2, 5, 0) has a narrow 20° cone aimed straight down onto the wall.
				wall = PhaseWall(SpotLight("Lamp", new Vector3(2f, 5f, 0f), 20f));
				// The detector trigger at (2, 0.5, 1) lies inside the wall's volume, so the solid
				// wall counts as one obstacle.
				GameObject detectorArea = ExampleLevel.Make("Detector", null, new Vector3(2f, 0.5f, 1f));
				detectorArea.AddComponent<BoxCollider>().isTrigger = true;
				detectorArea.AddComponent<Rigidbody>().isKinematic = true;
				detector = detectorArea.AddComponent<ObstacleDetectorPlus>();
			});
			level.StartLevel();
			level.Record(typeof(MessageShadowPhase));
			level.Run(60, KeyCode.RightArrow);
			Assert.False(wall.IsPhaseActive);
			// After 60 frames of walking right, the character is still held back before the wall
			// face at x 1.5.
			Assert.True(level.Character.transform.position.x < 1.2f);
			Assert.Equal(1, detector.ObstacleCount);

			GameObject shade = null;
			// The shade sits at height 3, between the lamp at 5 and the wall top at 1. At 3 by 3
			// it covers the whole cone over the wall.
			Host.Build(() => shade = Box("Shade", new Vector3(2f, 3f, 0f), new Vector3(3f, 0.2f, 3f)));
			level.Run(2);
			Assert.True(wall.IsPhaseActive);
			Assert.True(wall.collider.isTrigger);
			Assert.False(wall.m_phasingOffEffectRenderer.enabled);
			Assert.True(((MessageShadowPhase)level.m_messages[0]).IsPhasingActive);
			Assert.Equal(0, detector.ObstacleCount);
			level.Run(90, KeyCode.RightArrow);
			// With the wall a trigger, 90 frames of walking carry the character past its far face
			// at 2.5.
			Assert.True(level.Character.transform.position.x > 3f);

			Object.Destroy(shade);
			level.Run(2);
			Assert.False(wall.IsPhaseActive);
			Assert.True(wall.m_phasingOffEffectRenderer.enabled);
			Assert.Equal(2, level.Count<MessageShadowPhase>());
			Assert.False(((MessageShadowPhase)level.m_messages[1]).IsPhasingActive);
			Assert.Equal(1, detector.ObstacleCount);
			Assert.Empty(Host.Exceptions);

			// cleared (as a grabber does), the count follows the wall from nought
			detector.ClearObstacles();
			// Shading the wall again now removes the wall from a detector that no longer counts
			// it. The count must stay at 0 rather than going below it.
			Host.Build(() => shade = Box("Shade", new Vector3(2f, 3f, 0f), new Vector3(3f, 0.2f, 3f)));
			level.Run(2);
			Assert.True(wall.IsPhaseActive);
			Assert.Equal(0, detector.ObstacleCount);
		}
	}

	[Fact]
	public void SpacePastTheLastBlockSelectsNoneSoNothingIsCastAndOnceMoreSelectsTheFirst()
	{
		using (LevelRun level = EchoLevel()) {
			ShadowEcho block = null;
			Host.Build(() => block = Block("Block", new Vector3(8.5f, 0.5f, 0f), GameObject.Find("Spot Light")));
			level.StartLevel();
			level.Record(typeof(MessageShadowEchoCreated));
			Host.SetKeys(KeyCode.LeftControl);
			Host.Step(3);
			Host.SetKeys(KeyCode.LeftControl, KeyCode.Space);
			// A single Space press moves past the only listed block, so nothing is selected.
			Host.Step();
			Assert.Null(MgrShadowEcho.Instance.CurrentSelection);
			level.Run(1);
			Assert.Equal(0, level.Count<MessageShadowEchoCreated>());
			Host.SetKeys(KeyCode.LeftControl);
			Host.Step(3);
			Host.SetKeys(KeyCode.LeftControl, KeyCode.Space);
			Host.Step();
			// One step with Space released makes the next Space a new press.
			Host.SetKeys(KeyCode.LeftControl);
			Host.Step();
			Host.SetKeys(KeyCode.LeftControl, KeyCode.Space);
			Host.Step();
			Assert.Same(block.gameObject, MgrShadowEcho.Instance.CurrentSelection);
		}
	}

	[Fact]
	public void ABlockThatTheLightStopsReachingInEchoModeLeavesTheListAndComesBackWithIt()
	{
		using (LevelRun level = EchoLevel()) {
			ShadowEcho block = null;
			Host.Build(() => block = Block("Block", new Vector3(8.5f, 0.5f, 0f), GameObject.Find("Spot Light")));
			level.StartLevel();
			Light spot = GameObject.Find("Spot Light").light;
			Host.SetKeys(KeyCode.LeftControl);
			Host.Step(3);
			Assert.Same(block.gameObject, MgrShadowEcho.Instance.CurrentSelection);
			spot.enabled = false;
			// Two frames without the light are enough for the block to leave the list. Two frames
			// with it back are enough for it to be listed and selected again.
			Host.Step(2);
			Assert.Null(MgrShadowEcho.Instance.CurrentSelection);
			spot.enabled = true;
			Host.Step(2);
			Assert.Same(block.gameObject, MgrShadowEcho.Instance.CurrentSelection);
		}
	}

	[Fact]
	public void ABlockLeavingTheListBeforeTheSelectedOneLeavesThatOneSelected()
	{
		using (LevelRun level = EchoLevel()) {
			ShadowEcho far = null;
			Light lamp = null;
			Host.Build(() => {
				// The lamp at (5, 5, 0) lights the near block under it. Being nearer the
				// character, that block is listed first and the far one second.
				lamp = SpotLight("Lamp", new Vector3(5f, 5f, 0f), 20f).light;
				Block("Near", new Vector3(5f, 0.5f, 0f), lamp.gameObject);
				far = Block("Far", new Vector3(8.5f, 0.5f, 0f), GameObject.Find("Spot Light"));
			});
			level.StartLevel();
			Host.SetKeys(KeyCode.LeftControl);
			Host.Step(3);
			Host.SetKeys(KeyCode.LeftControl, KeyCode.Space);
			Host.Step();
			Assert.Same(far.gameObject, MgrShadowEcho.Instance.CurrentSelection);
			// Disabling the lamp removes the block listed before the selected one. The selection
			// must stay on far and not shift with the list.
			lamp.enabled = false;
			Host.SetKeys(KeyCode.LeftControl);
			Host.Step(2);
			Assert.Same(far.gameObject, MgrShadowEcho.Instance.CurrentSelection);
		}
	}

	[Fact]
	public void ALightObjectWithNoLightIsPassedOverAndTheOtherLightListsTheBlock()
	{
		using (LevelRun level = EchoLevel()) {
			ShadowEcho block = null;
			// The first entry, "No Light", has no Light component. The block must still be listed
			// through the Spot Light without an exception.
			Host.Build(() => block = Block("Block", new Vector3(8.5f, 0.5f, 0f), ExampleLevel.Make("No Light", null, Vector3.up), GameObject.Find("Spot Light")));
			level.StartLevel();
			Host.SetKeys(KeyCode.LeftControl);
			Host.Step(3);
			Assert.Same(block.gameObject, MgrShadowEcho.Instance.CurrentSelection);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void OutOfLoopModeControlDoesNothingAndAShadowEchoThatCannotBePushedRemovesItself()
	{
		// A plain LevelRun skips EchoLevel, so loop mode is never switched on.
		using (LevelRun level = new LevelRun()) {
			ShadowEcho block = null;
			Host.Build(() => block = Block("Block", new Vector3(8.5f, 0.5f, 0f), GameObject.Find("Spot Light")));
			level.StartLevel();
			Host.SetKeys(KeyCode.LeftControl);
			Host.Step(3);
			Assert.False(MgrShadowEcho.Instance.IsInActiveMode);
			Assert.Equal(1f, Time.timeScale);
			// Out of loop mode the ShadowEcho block is expected to be destroyed within these
			// frames.
			Assert.True(block == null);
		}
	}

	// A phaseable wall lit by a lamp, with a block between them that can cast an echo over it.
	static (PropertyPhaseable, ShadowEcho) WallUnderBlock()
	{
		PropertyPhaseable wall = null;
		ShadowEcho block = null;
		Host.Build(() => {
			GameObject lamp = SpotLight("Lamp", new Vector3(2f, 5f, 0f), 20f);
			wall = PhaseWall(lamp);
			// The block at (2, 3, 0) sits between the lamp at height 5 and the wall, so it shades
			// the wall from the start.
			block = Block("Block", new Vector3(2f, 3f, 0f), lamp);
		});
		return (wall, block);
	}

	[Fact]
	public void AnEchoCastOverAPhaseableWallKeepsItPassableUntilTheEchoIsGone()
	{
		using (LevelRun level = EchoLevel()) {
			(PropertyPhaseable wall, ShadowEcho block) = WallUnderBlock();
			level.StartLevel();
			Assert.True(wall.IsPhaseActive);
			Cast(level);
			GameObject echo = MgrShadowEcho.Instance.GobShadowMesh[0];
			// Destroying the block removes the real shade, leaving the cast echo as the only thing
			// keeping the wall passable.
			Object.Destroy(block.gameObject);
			level.Run(30);
			Assert.True(wall.IsPhaseActive);
			// CleanUpEchoes is given 60 frames to finish removing the echo before the checks.
			MgrShadowEcho.Instance.CleanUpEchoes();
			level.Run(60);
			Assert.True(echo == null);
			Assert.False(wall.IsPhaseActive);
		}
	}

	[Fact]
	public void APhaseableWallDeactivatedWhileTrackingAnEchoIsSolidAgainOnceTheEchoIsGone()
	{
		using (LevelRun level = EchoLevel()) {
			(PropertyPhaseable wall, ShadowEcho block) = WallUnderBlock();
			level.StartLevel();
			Cast(level);
			Object.Destroy(block.gameObject);
			// The wall is disabled for one frame while the echo still exists, then re-enabled
			// before the echo is cleaned up.
			wall.gameObject.SetActive(false);
			level.Run(1);
			wall.gameObject.SetActive(true);
			MgrShadowEcho.Instance.CleanUpEchoes();
			level.Run(60);
			Assert.False(wall.IsPhaseActive);
		}
	}

	[Fact]
	public void AShadeTaggedLightBlockerLeavesAPhaseableWallSolid()
	{
		using (LevelRun level = EchoLevel()) {
			PropertyPhaseable wall = null;
			Host.Build(() => {
				wall = PhaseWall(SpotLight("Lamp", new Vector3(2f, 5f, 0f), 20f));
				// This is the same shade that makes the wall passable in the phasing test. Tagged
				// "LightBlocker", it must leave the wall solid.
				Box("Shade", new Vector3(2f, 3f, 0f), new Vector3(3f, 0.2f, 3f)).tag = "LightBlocker";
			});
			level.StartLevel();
			Assert.False(wall.IsPhaseActive);
		}
	}

	[Fact]
	public void AVertexAboveTheLightIsCastToTheEdgeOfItsRangeBeyondTheBlock()
	{
		using (LevelRun level = EchoLevel()) {
			Host.Build(() => {
				// The low lamp at (2, 0.8, 0) is turned to shine along +x, below the block's top
				// at height 1.
				GameObject lamp = SpotLight("Low Lamp", new Vector3(2f, 0.8f, 0f), 60f);
				lamp.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
				Block("Block", new Vector3(4f, 0.5f, 0f), lamp);
			});
			level.StartLevel();
			Cast(level);
			// the base stays where it stands; the top corners, higher than the light, go 6 units (its range) from it, on the floor
			Bounds shadow = MgrShadowEcho.Instance.GobShadowMesh[0].GetComponentInChildren<MeshCollider>().bounds;
			// The base corner nearest the lamp, x 3.5, stays where it stands.
			Assert.Equal(3.5f, shadow.min.x, 2);
			// The far top corners (4.5, 1, ±0.5) lie (2.5, 0.2, ±0.5) from the lamp, a length of
			// √6.54 ≈ 2.557. Six units along that direction give x ≈ 2 + 6·2.5/2.557 ≈ 7.87.
			Assert.Equal(2f + 6f * 2.5f / Mathf.Sqrt(2.5f * 2.5f + 0.04f + 0.25f), shadow.max.x, 2);
			// The near top corners (3.5, 1, ±0.5) lie (1.5, 0.2, ±0.5) from the lamp, a length of
			// √2.54 ≈ 1.594. Their z reaches ±6·0.5/1.594 ≈ ±1.88, so the width is ≈ 3.76.
			Assert.Equal(2f * 6f * 0.5f / Mathf.Sqrt(1.5f * 1.5f + 0.04f + 0.25f), shadow.size.z, 2);
		}
	}
}
