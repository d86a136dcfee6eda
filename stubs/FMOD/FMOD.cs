// Plain stand-in for FMOD Studio and its Unity integration, not FMOD's code: event instances keep
// the state the game gives them, readable through FMOD's getters, and play no sound.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
	public enum RESULT { OK, ERR_INVALID_HANDLE }

	public struct VECTOR
	{
		public float x;
		public float y;
		public float z;
	}

	public struct ATTRIBUTES_3D
	{
		public VECTOR position;
	}
}

namespace FMOD.Studio
{
	public enum STOP_MODE { ALLOWFADEOUT }

	public enum PLAYBACK_STATE { PLAYING, STOPPED }

	// A handle: its copies share one state. A default handle is invalid.
	public struct EventInstance
	{
		private readonly State state;

		internal EventInstance(string path) { state = new State(); }

		public RESULT start() { return Change(s => s.playbackState = PLAYBACK_STATE.PLAYING); }
		// Stops at once: with no sound there is nothing to fade out.
		public RESULT stop(STOP_MODE mode) { return Change(s => s.playbackState = PLAYBACK_STATE.STOPPED); }
		// Nothing to free and no position to use: no sound is played.
		public RESULT release() { return Result; }
		public RESULT setVolume(float volume) { return Change(s => s.volume = volume); }
		public RESULT setTimelinePosition(int position) { return Change(s => s.timelinePosition = position); }
		public RESULT setParameterValue(string name, float value) { return Change(s => s.parameters[name] = value); }
		public RESULT set3DAttributes(ATTRIBUTES_3D attributes) { return Result; }

		public RESULT getVolume(out float volume)
		{
			volume = state != null ? state.volume : 0f;
			return Result;
		}

		public RESULT getPlaybackState(out PLAYBACK_STATE playbackState)
		{
			playbackState = state != null ? state.playbackState : PLAYBACK_STATE.STOPPED;
			return Result;
		}

		public RESULT getTimelinePosition(out int position)
		{
			position = state != null ? state.timelinePosition : 0;
			return Result;
		}

		public RESULT getParameterByName(string name, out float value)
		{
			value = 0f;
			return state != null && state.parameters.TryGetValue(name, out value) ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
		}

		private RESULT Result { get { return state != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE; } }

		private RESULT Change(Action<State> change)
		{
			if (state != null)
				change(state);
			return Result;
		}

		private class State
		{
			public PLAYBACK_STATE playbackState = PLAYBACK_STATE.STOPPED;
			public float volume = 1f;
			public int timelinePosition;
			public Dictionary<string, float> parameters = new Dictionary<string, float>();
		}
	}
}

namespace FMODUnity
{
	[AttributeUsage(AttributeTargets.Field)]
	public class EventRefAttribute : Attribute { }

	public static class RuntimeManager
	{
		public static FMOD.Studio.EventInstance CreateInstance(string path) { return new FMOD.Studio.EventInstance(path); }
	}

	public static class RuntimeUtils
	{
		public static FMOD.ATTRIBUTES_3D To3DAttributes(Vector3 position)
		{
			return new FMOD.ATTRIBUTES_3D { position = new FMOD.VECTOR { x = position.x, y = position.y, z = position.z } };
		}
	}
}
