/*
 * Provides a global publish-subscribe hub that stores listeners of any delegate type per EVENT
 * value in one dictionary of untyped lists. Subscribers add and remove handlers through the static
 * overloads, which reach the shared dictionary through Singleton<EventManager>.Instance.
 * Publishers call the TriggerEvent overload whose arity and types match the handlers, and
 * listeners run in the order they were added. Because the lists hold object, nothing checks at
 * subscribe time that publishers and listeners agree on parameter types. The cast happens only
 * when an event fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventManager : Singleton<EventManager> {
	/// <summary>
	/// A list may hold the same delegate twice. It is then invoked twice per trigger, and each
	/// RemoveListener call takes out one copy.
	/// </summary>
	public Dictionary<EVENT, List<object>> GeneralEventDictionary;

	private void Awake() {
		// Created only if still null, so a dictionary that is already assigned is kept.
		if (GeneralEventDictionary == null)
			GeneralEventDictionary = new Dictionary<EVENT, List<object>>();
	}

	/// <summary>
	/// Creates the list on first use of an event type, so later Remove and Trigger calls for that
	/// type find a key. Every AddListener overload below follows these same steps and differs only
	/// in delegate type.
	/// </summary>
	public static void AddListener(EVENT eventType, Action listener) {
		if(!Singleton<EventManager>.Instance.GeneralEventDictionary.ContainsKey(eventType))
			Singleton<EventManager>.Instance.GeneralEventDictionary.Add(eventType, new List<object>());

		Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Add(listener);
	}

	public static void AddListener<T>(EVENT eventType, Action<T> listener) {
		if(!Singleton<EventManager>.Instance.GeneralEventDictionary.ContainsKey(eventType))
			Singleton<EventManager>.Instance.GeneralEventDictionary.Add(eventType, new List<object>());

		Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Add(listener);
	}

	public static void AddListener<T1, T2>(EVENT eventType, Action<T1, T2> listener) {
		if(!Singleton<EventManager>.Instance.GeneralEventDictionary.ContainsKey(eventType))
			Singleton<EventManager>.Instance.GeneralEventDictionary.Add(eventType, new List<object>());

		Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Add(listener);
	}

	public static void AddListener<T1, T2, T3>(EVENT eventType, Action<T1, T2, T3> listener) {
		if(!Singleton<EventManager>.Instance.GeneralEventDictionary.ContainsKey(eventType))
			Singleton<EventManager>.Instance.GeneralEventDictionary.Add(eventType, new List<object>());

		Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Add(listener);
	}

	public static void AddListener<TResult>(EVENT eventType, Func<TResult> listener) {
		if(!Singleton<EventManager>.Instance.GeneralEventDictionary.ContainsKey(eventType))
			Singleton<EventManager>.Instance.GeneralEventDictionary.Add(eventType, new List<object>());

		Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Add(listener);
	}

	public static void AddListener<T, TResult>(EVENT eventType, Func<T, TResult> listener) {
		if(!Singleton<EventManager>.Instance.GeneralEventDictionary.ContainsKey(eventType))
			Singleton<EventManager>.Instance.GeneralEventDictionary.Add(eventType, new List<object>());

		Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Add(listener);
	}

	public static void AddListener<T1, T2, TResult>(EVENT eventType, Func<T1, T2, TResult> listener) {
		if(!Singleton<EventManager>.Instance.GeneralEventDictionary.ContainsKey(eventType))
			Singleton<EventManager>.Instance.GeneralEventDictionary.Add(eventType, new List<object>());

		Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Add(listener);
	}

	/// <summary>
	/// Empties the list but keeps the key, so later triggers of this type find it and call nothing.
	/// </summary>
	public static void RemoveListeners(EVENT eventType) {
		if(Singleton<EventManager>.Instance == null)
			return;

		if(Singleton<EventManager>.Instance.GeneralEventDictionary.ContainsKey(eventType)) {
			for(int i = Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Count - 1; i >= 0; i--)
				Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].RemoveAt(i);
		}
	}

	/// <summary>
	/// Unlike the add path, the dictionary is indexed without ContainsKey, so removal for an event
	/// type that was never subscribed throws KeyNotFoundException. Matching uses delegate equality,
	/// so a method group passed again matches the delegate created from it when it was added.
	/// </summary>
	public static void RemoveListener(EVENT eventType, Action listener) {
		if(Singleton<EventManager>.Instance == null)
			return;

		if(Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Contains(listener))
			Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Remove(listener);
	}

	public static void RemoveListener<T>(EVENT eventType, Action<T> listener) {
		if(Singleton<EventManager>.Instance == null)
			return;

		if(Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Contains(listener))
			Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Remove(listener);
	}

	public static void RemoveListener<T1, T2>(EVENT eventType, Action<T1, T2> listener) {
		if(Singleton<EventManager>.Instance == null)
			return;

		if(Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Contains(listener))
			Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Remove(listener);
	}

	public static void RemoveListener<T1, T2, T3>(EVENT eventType, Action<T1, T2, T3> listener) {
		if(Singleton<EventManager>.Instance == null)
			return;

		if(Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Contains(listener))
			Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Remove(listener);
	}

	public static void RemoveListener<TResult>(EVENT eventType, Func<TResult> listener) {
		if(Singleton<EventManager>.Instance == null)
			return;

		if(Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Contains(listener))
			Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Remove(listener);
	}

	public static void RemoveListener<T, TResult>(EVENT eventType, Func<T, TResult> listener) {
		if(Singleton<EventManager>.Instance == null)
			return;

		if(Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Contains(listener))
			Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Remove(listener);
	}

	public static void RemoveListener<T1, T2, TResult>(EVENT eventType, Func<T1, T2, TResult> listener) {
		if(Singleton<EventManager>.Instance == null)
			return;

		if(Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Contains(listener))
			Singleton<EventManager>.Instance.GeneralEventDictionary[eventType].Remove(listener);
	}

	/// <summary>
	/// The foreach casts each stored object to the loop type, so a listener registered under this
	/// event with another signature throws InvalidCastException here. A listener that adds or
	/// removes handlers for the same event while it runs changes the list during enumeration, which
	/// throws InvalidOperationException.
	/// </summary>
	public static void TriggerEvent(EVENT eventType) {
		if(Singleton<EventManager>.Instance.GeneralEventDictionary.ContainsKey(eventType)) {
			foreach(Action action in Singleton<EventManager>.Instance.GeneralEventDictionary[eventType])
				action();
		}
	}

	/// <summary>
	/// T is inferred from the argument, so passing null needs an explicit type, as in
	/// TriggerEvent&lt;GameObject&gt;(EVENT.HIGHLIGHT_OBJECT, null), for it to reach the
	/// Action&lt;GameObject&gt; listeners.
	/// </summary>
	public static void TriggerEvent<T>(EVENT eventType, T parameter) {
		if(Singleton<EventManager>.Instance.GeneralEventDictionary.ContainsKey(eventType)) {
			foreach(Action<T> action in Singleton<EventManager>.Instance.GeneralEventDictionary[eventType])
				action(parameter);
		}
	}

	/// <summary>
	/// Invokes each Func&lt;TResult&gt; listener and discards its return value. The result argument
	/// serves only to fix TResult.
	/// </summary>
	public static void TriggerEventFunction<TResult>(EVENT eventType, TResult result) {
		if(Singleton<EventManager>.Instance.GeneralEventDictionary.ContainsKey(eventType)) {
			foreach(Func<TResult> func in Singleton<EventManager>.Instance.GeneralEventDictionary[eventType])
				func();
		}
	}

	public static void TriggerEvent<T1, T2>(EVENT eventType, T1 parameter1, T2 parameter2) {
		if(Singleton<EventManager>.Instance.GeneralEventDictionary.ContainsKey(eventType)) {
			foreach(Action<T1, T2> action in Singleton<EventManager>.Instance.GeneralEventDictionary[eventType])
				action(parameter1, parameter2);
		}
	}

	/// <summary>
	/// The types come from the arguments, so MOVE_PLAYER sent with Vector2.zero, false and false
	/// reaches only listeners stored as Action&lt;Vector2, bool, bool&gt;.
	/// </summary>
	public static void TriggerEvent<T1, T2, T3>(EVENT eventType, T1 parameter1, T2 parameter2, T3 parameter3) {
		if(Singleton<EventManager>.Instance.GeneralEventDictionary.ContainsKey(eventType)) {
			foreach(Action<T1, T2, T3> action in Singleton<EventManager>.Instance.GeneralEventDictionary[eventType])
				action(parameter1, parameter2, parameter3);
		}
	}
}
