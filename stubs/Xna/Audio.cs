// Stand-in for XNA Framework 3.1 (XACT audio): the engine and banks only check that their file exists; cues keep their play state and make no sound.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
	public class NoAudioHardwareException : Exception
	{
	}

	public enum AudioStopOptions { AsAuthored, Immediate }

	static class AudioFile
	{
		internal static void Check(string path)
		{
			if (path == null) throw new ArgumentNullException("path");
			if (!File.Exists(path)) throw new FileNotFoundException("Audio file not found.", path);
		}
	}

	public class AudioEngine : IDisposable
	{
		public AudioEngine(string settingsFile) { AudioFile.Check(settingsFile); }
		public void Update() { }
		public void Dispose() { }
	}

	public class WaveBank : IDisposable
	{
		public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
		{
			if (audioEngine == null) throw new ArgumentNullException("audioEngine");
			AudioFile.Check(nonStreamingWaveBankFilename);
		}
		public void Dispose() { }
	}

	public class SoundBank : IDisposable
	{
		public SoundBank(AudioEngine audioEngine, string filename)
		{
			if (audioEngine == null) throw new ArgumentNullException("audioEngine");
			AudioFile.Check(filename);
		}
		public Cue GetCue(string name)
		{
			if (name == null) throw new ArgumentNullException("name");
			return new Cue();
		}
		public void PlayCue(string name) { GetCue(name).Play(); }
		public void Dispose() { }
	}

	/// <summary>A silent cue: Play/Pause/Resume/Stop only move its state.</summary>
	public sealed class Cue : IDisposable
	{
		enum State { Prepared, Playing, Paused, Stopped }
		State state;

		public bool IsPaused { get { return state == State.Paused; } }
		public bool IsStopped { get { return state == State.Stopped; } }
		public void Play() { state = State.Playing; }
		public void Pause() { if (state == State.Playing) state = State.Paused; }
		public void Resume() { if (state == State.Paused) state = State.Playing; }
		public void Stop(AudioStopOptions options) { state = State.Stopped; }
		public void Dispose() { state = State.Stopped; }
	}
}

namespace Microsoft.Xna.Framework.Media
{
	/// <summary>The game imports this namespace but plays no music through it.</summary>
	public static class MediaPlayer
	{
	}
}

namespace Microsoft.Xna.Framework.GamerServices
{
	/// <summary>The game imports this namespace but calls nothing in it; no guide is ever shown.</summary>
	public static class Guide
	{
	}
}
