using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests : IDisposable {
	public GameTests() {
		Host.Reset();
	}

	public void Dispose() {
		Host.Reset();
	}

	[Fact]
	public void EventBusCallsListenersOfEachArityUntilRemoved() {
		var calls = new List<string>();
		Action none = () => calls.Add("none");
		Action<int> one = a => calls.Add("one " + a);
		Action<int, string> two = (a, b) => calls.Add("two " + a + b);
		Action<int, string, bool> three = (a, b, c) => calls.Add("three " + a + b + c);
		EventManager.AddListener(EVENT.CLOSE_UI, none);
		EventManager.AddListener(EVENT.ADD_TO_INVENTORY, one);
		EventManager.AddListener(EVENT.PLAY_AUDIO, two);
		EventManager.AddListener(EVENT.PLAY_3D_AUDIO, three);

		EventManager.TriggerEvent(EVENT.CLOSE_UI);
		EventManager.TriggerEvent(EVENT.ADD_TO_INVENTORY, 1);
		EventManager.TriggerEvent(EVENT.PLAY_AUDIO, 2, "x");
		EventManager.TriggerEvent(EVENT.PLAY_3D_AUDIO, 3, "y", true);
		EventManager.RemoveListener(EVENT.CLOSE_UI, none);
		EventManager.RemoveListener(EVENT.ADD_TO_INVENTORY, one);
		EventManager.RemoveListener(EVENT.PLAY_AUDIO, two);
		EventManager.RemoveListener(EVENT.PLAY_3D_AUDIO, three);
		EventManager.TriggerEvent(EVENT.CLOSE_UI);
		EventManager.TriggerEvent(EVENT.ADD_TO_INVENTORY, 1);
		EventManager.TriggerEvent(EVENT.PLAY_AUDIO, 2, "x");
		EventManager.TriggerEvent(EVENT.PLAY_3D_AUDIO, 3, "y", true);

		Assert.Equal(new[] { "none", "one 1", "two 2x", "three 3yTrue" }, calls);
	}
}
