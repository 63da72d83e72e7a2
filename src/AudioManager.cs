/*
 * Static holder for an audio engine, wave bank and sound bank loaded from files under the
 * application data path. PlaySound plays a named cue when the sound setting is on, and UpdateAudio
 * reloads the banks whenever Engine is still null before updating it. Each method discards any
 * exception.
 */
using System;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

public sealed class AudioManager
{
	public static AudioEngine Engine;
	public static WaveBank Waves;
	public static SoundBank Sounds;

	public static void InitializeAudio()
	{
		try {
			Engine = new AudioEngine( Bootstrap.AppDataPath + "/Audio/DoodleJumpSounds.xgs" );
			Waves = new WaveBank( Engine, Bootstrap.AppDataPath + "/Audio/DoodleJump_Sounds.xwb" );
			Sounds = new SoundBank( Engine, Bootstrap.AppDataPath + "/Audio/DoodleJump_Sounds.xsb" );
		} catch {
		}
	}

	public static void PlaySound( ContentManager content, String sound )
	{
		try {
			if ( !Doodle_Jump_PC.Properties.Settings.Default.useSound ) {
				return;
			}
			if ( Sounds != null ) {
				Sounds.PlayCue( sound );
			}
		} catch {
		}
	}

	public static void UpdateAudio()
	{
		try {
			if ( Engine == null ) {
				InitializeAudio();
			}
			Engine.Update();
		} catch {
		}
	}
}
