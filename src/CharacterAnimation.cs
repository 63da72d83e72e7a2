// A looping sound cue (XACT Cue wrapper) that the entities start, pause, resume and stop: the jetpack, rocket, propeller and "monster/UFO nearby" loops.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

public sealed class CharacterAnimation
{
	static List<CharacterAnimation> playing = new List<CharacterAnimation>();

	string cueName;
	Cue cue;

	public CharacterAnimation( ContentManager content, string cueName )
	{
		this.cueName = cueName;
	}

	// Once per frame, after AudioManager.UpdateAudio: drop finished cues, and stop everything while the sound is off.
	public static void UpdateAll()
	{
		// Walked backwards because Stop removes the item from the list.
		lock ( playing ) {
			for ( int i = playing.Count - 1; i >= 0; i-- ) {
				CharacterAnimation item = playing[ i ];
				try {
					// A cue keeps going only while sound is on and it is still playing. An error
					// here falls through to Stop.
					if ( Doodle_Jump_PC.Properties.Settings.Default.useSound && item.cue != null && !item.cue.IsStopped ) {
						continue;
					}
				} catch {
				}
				item.Stop();
			}
		}
	}

	// True while the loop is not playing (never started, finished or stopped).
	public bool IsStopped()
	{
		try {
			return cue == null || cue.IsStopped;
		} catch {
			return true;
		}
	}

	// Plays the cue from the start (a stopped XACT cue cannot be replayed, so a fresh one is fetched).
	public void Play()
	{
		// Stopping first means an instance is never in the list twice and never leaves an old cue
		// running.
		Stop();
		try {
			if ( !Doodle_Jump_PC.Properties.Settings.Default.useSound || AudioManager.Sounds == null ) {
				return;
			}
			cue = AudioManager.Sounds.GetCue( cueName );
			cue.Play();
			lock ( playing ) {
				playing.Add( this );
			}
		} catch {
			// On failure the instance counts as stopped and is not tracked.
			cue = null;
		}
	}

	public void Pause()
	{
		try {
			if ( cue != null && !cue.IsPaused && !cue.IsStopped ) {
				cue.Pause();
			}
		} catch {
		}
	}

	public void Resume()
	{
		try {
			if ( cue != null && cue.IsPaused ) {
				cue.Resume();
			}
		} catch {
		}
	}

	public void Stop()
	{
		if ( cue == null ) {
			return;
		}
		try {
			if ( !cue.IsStopped ) {
				cue.Stop( AudioStopOptions.Immediate );
			}
			// A stopped cue cannot be replayed, so it is disposed and Play fetches a new one.
			cue.Dispose();
		} catch {
		}
		cue = null;
		// The list is static and shared, so every access is locked.
		lock ( playing ) {
			playing.Remove( this );
		}
	}
}
