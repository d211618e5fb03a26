using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using Xunit;

// L6: SoundManager's channels, its queue for looped clips, pause/resume/stop with fades, soundsEnabled;
// and HOTween driving a fade as the library asks it to.
public class SoundManagerTests
{
	// The scene's SoundManager with its channels and items (EnumSounds 1, 2... in order), sounds on.
	static SoundManager MakeSounds(int channels, params SoundItem[] items)
	{
		HOTween.Kill();
		GameObject go = new GameObject("SoundManager");
		go.SetActive(false);
		SoundManager sounds = go.AddComponent<SoundManager>();
		sounds.maxChannels = channels;
		sounds.soundItems = items;
		go.SetActive(true);
		sounds.soundsEnabled = true;
		return sounds;
	}

	static SoundItem Item(string name, float seconds, bool loop)
	{
		SoundItem item = new SoundItem();
		item.clip = new AudioClip(name, (int)(seconds * 44100));
		item.isLoop = loop;
		return item;
	}

	// What is heard: the clips of the channels that are playing.
	static List<string> Playing(SoundManager sounds)
	{
		List<string> names = new List<string>();
		foreach (AudioSource s in sounds.GetComponentsInChildren<AudioSource>())
			if (s.isPlaying) names.Add(s.clip.name);
		names.Sort();
		return names;
	}

	[Fact]
	public void ChannelsQueueALoopAtItsLimitAndPauseResumeStopAndSwitchOffWork()
	{
		EngineHost.Reset();
		SoundManager sounds = MakeSounds(3, Item("shot", 0.5f, false), Item("wind", 10f, true));
		SoundObject shot = sounds.CreateSound((EnumSounds)1, true), wind1 = sounds.CreateSound((EnumSounds)2), wind2 = sounds.CreateSound((EnumSounds)2);
		bool shotDone = false;
		shot.OnSoundComplete = () => shotDone = true;
		shot.Play();
		wind1.Play();
		wind2.Play();   // "wind" may use one channel: this one waits for it
		EngineHost.Step();
		Assert.Equal(new[] { "shot", "wind" }, Playing(sounds));

		EngineHost.Run(0.6f);
		Assert.True(shotDone);
		Assert.Equal(new[] { "wind" }, Playing(sounds));
		wind1.Stop();
		EngineHost.Step();
		Assert.Equal(new[] { "wind" }, Playing(sounds));   // now wind2's

		wind2.Pause(0.5f);
		EngineHost.Run(0.6f);
		Assert.Empty(Playing(sounds));
		wind2.Resume();
		EngineHost.Step();
		Assert.Equal(new[] { "wind" }, Playing(sounds));

		// Pausing and resuming all: wind1 (stopped) and a sound that has ended stay silent.
		SoundObject once = sounds.CreateSound((EnumSounds)1);
		once.Play();
		EngineHost.Run(0.6f);
		sounds.PauseAll();
		EngineHost.Step();
		Assert.Empty(Playing(sounds));
		sounds.ResumeAll();
		EngineHost.Step();
		Assert.Equal(new[] { "wind" }, Playing(sounds));

		sounds.soundsEnabled = false;
		EngineHost.Run(0.3f);
		Assert.Empty(Playing(sounds));
		wind1.Play();
		EngineHost.Step();
		Assert.Empty(Playing(sounds));
		Gui.AssertNoErrors();
	}

	// A fade-out lowers the volume over its time down to 0, then OnStopComplete is called once and the
	// channel stops.
	[Fact]
	public void AFadeOutLowersTheVolumeThenStopsAndCallsItsCompletionOnce()
	{
		EngineHost.Reset();
		SoundManager sounds = MakeSounds(1, Item("music", 10f, true));
		SoundObject music = sounds.CreateSound((EnumSounds)1);
		int stopped = 0;
		music.OnStopComplete = () => stopped++;
		music.Play();
		AudioSource channel = music.channel;
		music.Stop(1f, EaseType.EaseOutQuad);

		EngineHost.Run(0.5f);
		Assert.InRange(music.volume, 0.05f, 0.95f);
		Assert.True(channel.isPlaying);
		Assert.Equal(0, stopped);
		EngineHost.Run(1f);
		Assert.Equal(0f, music.volume);
		Assert.Equal(1, stopped);
		Assert.Empty(Playing(sounds));
		Gui.AssertNoErrors();
	}
}
