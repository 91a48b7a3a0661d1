/*
 * Drives the audio manager through one session. Background music starts on the frame after the
 * request. Asking again for the playing track keeps its position, and an unknown track leaves the
 * current one playing. A timed stop fades the music out, and an effect plays and ends. Switching
 * sound off mutes and stops both, and the setting is still off after a restart that keeps the
 * save. The music source is the manager's own source; any other child audio source counts as an
 * effect player.
 */
using System;
using UnityEngine;
using Xunit;

public class AudioTests
{
	[Fact]
	public void MusicAndEffectsFollowTheScenesCallsAndTheSavedSoundSetting()
	{
		World.Fresh();
		Assert.True(AudioManager.isSoundOn());
		// As StageSelect makes it.
		GameObject go = Game.loadGameObject("Code/AudioManager", true);
		go.GetComponent<AudioManager>().init();
		AudioSource music = AudioManager.getInstance().myAudioSource;
		AudioSource[] all = go.GetComponentsInChildren<AudioSource>();
		Func<bool> effectPlaying = () => Array.Exists(all, s => s != music && s.isPlaying);
		Assert.False(music.mute);

		AudioManager.playBGM("Stage select loop");
		Assert.False(music.isPlaying);
		Host.Frame(1f / 60);
		Assert.True(music.isPlaying);
		World.Run(0.2f);
		AudioManager.playBGM("Stage select loop");
		World.Run(0.1f);
		// The track has run about 0.2 + 0.1 = 0.3 s. If the second request had restarted it, the
		// time would read near 0.1 instead.
		Assert.InRange(music.time, 0.25f, 0.35f);
		AudioManager.playBGM("no such track");
		World.Run(1);
		Assert.True(music.isPlaying);
		Assert.Equal("Stage select loop", music.clip.name);

		AudioManager.stopBGM(true, 2);
		World.Run(1);
		Assert.True(music.isPlaying);
		Assert.InRange(music.volume, 0.45f, 0.55f);
		World.Run(1.1f);
		Assert.False(music.isPlaying);

		AudioManager.playEff("button_press_light");
		Assert.True(effectPlaying());
		World.Run(0.6f);
		Assert.False(effectPlaying());

		AudioManager.playBGM("Stage_BGM_loop");
		Host.Frame(1f / 60);
		Assert.True(music.isPlaying);
		AudioManager.setSound(false);
		AudioManager.playEff("button_press_light");
		Host.Frame(1f / 60);
		Assert.True(music.mute);
		Assert.False(music.isPlaying);
		Assert.False(effectPlaying());

		World.Fresh(keepSave: true);
		Assert.False(AudioManager.isSoundOn());
	}
}
