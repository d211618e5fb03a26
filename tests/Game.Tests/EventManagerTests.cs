/*
 * Checks that an InsaneEvent dispatched from one InsaneMonoBehaviour reaches listeners added on
 * another with the dispatcher as target, that a callback added twice runs once, and that removed
 * listeners, or those on inactive or destroyed objects, are dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// L8: InsaneEventManager through InsaneMonoBehaviour's own calls.
public class EventManagerTests
{
	class Listener : InsaneMonoBehaviour {}

	static Listener Make(string pName)
	{
		return new GameObject(pName).AddComponent<Listener>();
	}

	[Fact]
	public void DispatchCallsListenersWithTargetAndRemoveStopsThem()
	{
		EngineHost.Reset();
		Listener dispatcher = Make("dispatcher"), a = Make("a");
		List<InsaneEvent> received = new List<InsaneEvent>();
		InsaneCallbacks.EventCallback callback = e => received.Add(e);
		a.AddEventListener("L8.ping", callback);
		// The second add of the same callback must not give a second call, as Assert.Single checks
		// after one dispatch.
		a.AddEventListener("L8.ping", callback);

		dispatcher.DispatchEvent(new InsaneEvent("L8.ping"));
		Assert.Single(received);
		Assert.Same(dispatcher, received[0].target);

		a.RemoveEventListener("L8.ping", callback);
		dispatcher.DispatchEvent(new InsaneEvent("L8.ping"));
		Assert.Single(received);
	}

	[Fact]
	public void InactiveOrDestroyedListenersAreDroppedOnDispatch()
	{
		EngineHost.Reset();
		Listener dispatcher = Make("dispatcher"), inactive = Make("inactive"), destroyed = Make("destroyed"), live = Make("live");
		List<string> calls = new List<string>();
		inactive.AddEventListener("L8.drop", e => calls.Add("inactive"));
		destroyed.AddEventListener("L8.drop", e => calls.Add("destroyed"));
		live.AddEventListener("L8.drop", e => calls.Add("live"));

		inactive.gameObject.SetActive(false);
		Object.Destroy(destroyed.gameObject);
		// Runs one frame so the runtime processes the queued destroy before the dispatch.
		EngineHost.Step();
		dispatcher.DispatchEvent(new InsaneEvent("L8.drop"));
		Assert.Equal(new[] { "live" }, calls);

		// Reactivating does not bring the listener back: the earlier dispatch dropped it rather
		// than skipping it.
		inactive.gameObject.SetActive(true);
		dispatcher.DispatchEvent(new InsaneEvent("L8.drop"));
		Assert.Equal(new[] { "live", "live" }, calls);
	}
}
