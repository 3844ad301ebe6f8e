/*
 * Checks the pickup behaviour. MakePickup builds, in one Host.Build call, a display prefab
 * registered as a resource and a pickup object whose BhvrShowPickup points at that prefab and at a
 * child bag standing in for the item in the world. One test fires the pickup's "showPickup" id and
 * follows the freeze until Space is pressed. The other sets loop mode before building and expects
 * no bag, no behaviour and no display instance.
 */
using UnityEngine;
using Xunit;

public class PickupTests
{
	// A pickup as a scene holds it: the item in the world under it, and the prefab of its display.
	static GameObject MakePickup()
	{
		GameObject gob = null;
		Host.Build(() => {
			GameObject display = ExampleLevel.Make("Pickup Display");
			display.AddComponent<DisplayItemPickup>();
			ExampleLevel.Make("Item", display.transform).AddComponent<MeshRenderer>();
			// The test later finds this prefab's instance by Unity's clone name, "Pickup
			// Display(Clone)".
			Host.RegisterResource("Pickup Display", display);

			gob = ExampleLevel.Make("Pickup", null, new Vector3(2f, 0f, 2f));
			gob.AddComponent<TriggerBase>();
			GameObject bag = ExampleLevel.Make("Bag", gob.transform);
			bag.AddComponent<MeshRenderer>();
			BhvrShowPickup pickup = gob.AddComponent<BhvrShowPickup>();
			pickup.m_itemDisplayPrefab = display;
			pickup.m_itemInWorld = bag;
		});
		return gob;
	}

	[Fact]
	public void ShowingAPickupFreezesTheGameUntilAcceptAndTakesTheItemOutOfTheWorld()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			level.Record(typeof(MessageGameFreeze), typeof(MessageGameUnfreeze));
			GameObject gob = MakePickup();
			level.Run(2);
			// The instance already exists two frames after the build, with its renderer hidden
			// until the pickup is shown.
			Renderer shown = GameObject.Find("Pickup Display(Clone)").GetComponentInChildren<Renderer>();
			Assert.False(shown.enabled);
			gob.GetComponent<TriggerBase>().Fire(new TriggerElement("showPickup"));
			level.Run(2);
			Assert.Equal(1, level.Count<MessageGameFreeze>());
			Assert.Equal(0f, Time.timeScale);
			Assert.True(shown.enabled);
			Assert.Null(GameObject.Find("Bag"));
			// Without input nothing unfreezes in 120 frames; only the Space press ends the freeze
			// and scales the display's parent to zero.
			level.Run(120);
			Assert.Equal(0, level.Count<MessageGameUnfreeze>());
			Assert.Equal(new Vector3(1f, 1f, 1f), shown.transform.parent.localScale);
			level.Run(1, KeyCode.Space);
			level.Run(40);
			Assert.Equal(1, level.Count<MessageGameUnfreeze>());
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(Vector3.zero, shown.transform.parent.localScale);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void InLoopModeThePickupIsGoneFromTheStart()
	{
		using (LevelRun level = new LevelRun()) {
			MgrSave.SetLoopMode(true);
			GameObject gob = MakePickup();
			level.Run(2);
			Assert.Null(GameObject.Find("Bag"));
			Assert.Null(gob.GetComponent<BhvrShowPickup>());
			Assert.Null(GameObject.Find("Pickup Display(Clone)"));
			Assert.Empty(Host.Exceptions);
		}
	}
}
