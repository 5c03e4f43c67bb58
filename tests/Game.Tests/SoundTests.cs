using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SoundTests
	{
		static AudioClip Clip(string name) { return new AudioClip { name = name }; }

		// The host's first level, started afresh with this configuration, with a two-track playlist that changes on the way
		// to "street"; the level's own content when content is given.
		static List<string> StartLevel(string config, System.Action content)
		{
			return MenuTests.Start("opening", null, config, level => {
				AudioSetup setup = GameObject.Find("GameManager").GetComponent<AudioSetup>();
				setup.mTracks = new AudioClip[] { Clip(level + " theme"), Clip(level + " song") };
				setup.mConfigs = new AudioSetup.NextLevelConfig[] { new AudioSetup.NextLevelConfig { mLevel = "street", mChangeTrack = true } };
				if (level == "opening" && content != null)
					content();
			});
		}

		// Job 23: with the music at half volume and the effects at 0.4 in the configuration, the level plays its playlist,
		// the ambient loop goes round its sounds, an animation event plays its sound by code, a sound with a fade-in ends
		// and calls back, a line's voice is the clip of the chosen voice language, and the playlist changes track on the
		// way to a level that asks for it and keeps it on the way back.
		[Fact]
		public void MusicAmbienceEffectsAndVoices()
		{
			tk2dAnimatedSprite walker = null;
			List<string> lines = StartLevel("VolMusic;0.5\nVolFX;0.4\n", () => {
				ActionTests.Place<AudioSource>("Ambience", Vector3.zero, s => s.gameObject.AddComponent<AmbientSoundSystem>().mAmbientSounds = new AudioClip[] { Clip("wind"), Clip("rain") });
				AudioSource steps = ActionTests.Place<AudioSource>("Steps", Vector3.zero, s => { });
				ActionTests.Place<SoundReference>("Sounds", Vector3.zero, r => r.mSoundConfigs = new SoundReference.SoundConfigs[] {
					new SoundReference.SoundConfigs { mCode = "step", mClip = Clip("step.wav"), mAudioSource = steps },
					new SoundReference.SoundConfigs { mCode = "creak", mClip = Clip("creak.wav"), mAudioSource = steps, mFadeIn = 0.2f, mFadeOut = 0.2f } });
				walker = ActionTests.Place<EventTriggeredSound>("Walker", Vector3.zero, e => {
					e.mSprite = e.gameObject.AddComponent<tk2dAnimatedSprite>();
					e.mRelations = new EventTriggeredSound.EventSoundRelation[] { new EventTriggeredSound.EventSoundRelation { mEventName = "foot down", mSound = "step" } };
				}).mSprite;
			});
			Resources.Register("Audio/en/0_1_1_1", Clip("randal en"));
			Resources.Register("Audio/es/0_1_1_1", Clip("randal es"));
			AudioSource music = SoundSystem.GetInstance().audio;
			float musicVolume = music.volume;

			tk2dSpriteAnimationClip walk = tk2dSpriteAnimation.CreatePlaceholderClip("walk");
			walk.frames[3].triggerEvent = true;
			walk.frames[3].eventInfo = "foot down";
			walker.anim.clips = new tk2dSpriteAnimationClip[] { walk };
			walker.Play("walk");
			Engine.Run(1f);
			float stepVolume = GameObject.Find("Steps").audio.volume;
			bool creaked = false;
			SoundReference.Play("creak", () => creaked = true);
			Engine.Run(1.5f);

			AudioSource voice = null;
			DialogAction.ShowPhrase(-101001, true, true, ref voice);
			Engine.Run(1f);
			LanguageManager.SSetAudioLanguageString("es");
			DialogAction.ShowPhrase(-101001, true, true, ref voice);
			Engine.Run(1f);
			LanguageManager.sInstance = null;

			GameData.ChangeLevel("street");
			Engine.Run(2f);
			string streetTrack = music.clip.name;
			GameData.ChangeLevel("opening");
			Engine.Run(2f);

			Assert.Equal(0.3f, musicVolume, 3);
			Assert.Contains("sound: opening song", lines);
			Assert.Contains("sound: rain", lines);
			Assert.Contains("sound: step.wav", lines);
			Assert.Equal(0.52f, stepVolume, 3);
			Assert.True(creaked);
			Assert.InRange(lines.IndexOf("sound: randal en"), 0, lines.IndexOf("sound: randal es"));
			Assert.Equal("street theme", streetTrack);
			Assert.Equal("street theme", music.clip.name);
			Assert.True(music.isPlaying);
		}

		// At the effects' full volume (1.3 with the compensation, which the source holds as 1), a sound with a fade-in
		// still ends and calls back.
		[Fact]
		public void FadeInAtFullEffectsVolumeEnds()
		{
			StartLevel(null, () => ActionTests.Place<SoundReference>("Sounds", Vector3.zero, r => r.mSoundConfigs = new SoundReference.SoundConfigs[] {
				new SoundReference.SoundConfigs { mCode = "creak", mClip = Clip("creak.wav"), mAudioSource = r.gameObject.AddComponent<AudioSource>(), mFadeIn = 0.2f } }));
			bool creaked = false;
			SoundReference.Play("creak", () => creaked = true);
			Engine.Run(1.5f);
			Assert.True(creaked);
		}

		// Sound actions of a level's event: one on a scene's source plays again as loud (the source keeps its volume at
		// effects below 1), and a scene skip while one of SoundReference's waits stops it and goes on to the event's end.
		[Fact]
		public void SoundActionsPlayAgainAsLoudAndSkip()
		{
			ActionTests.StartLevel("sounds", "", level => {
				ActionTests.Place<AudioSource>("Radio", Vector3.zero, s => s.volume = 0.8f);
				ActionTests.Place<ReferenceKeeper>("References", Vector3.zero, r => { r.mSceneReferences = new int[] { 0 }; r.mSceneElements = new string[] { "Radio" }; });
				ActionTests.Place<SoundReference>("Sounds", Vector3.zero, r => r.mSoundConfigs = new SoundReference.SoundConfigs[] {
					new SoundReference.SoundConfigs { mCode = "click", mClip = Clip("click.wav") },
					new SoundReference.SoundConfigs { mCode = "creak", mClip = Clip("creak.wav"), mAudioSource = r.gameObject.AddComponent<AudioSource>() } });
			}, new IEvent { mID = 1, mSimultaneousActions = new IAction[] { ActionTests.Chain(
				new SoundSystemAction(0, "click"),
				new SoundSystemAction(0, "click"),
				new SoundSystemAction(-1, "creak") { mEndWaitSeconds = 10f },
				new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "skipped" },
				new ControlAction(ControlAction.Mode.SKIP_SCENE_END),
				new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "after" }) } });
			GameConfiguration.SetFloat(SliderButton.GetConfigString(SliderButton.ButtonMode.FX), 0.5f);
			bool ended = false;
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => ended = true);
			Engine.Run(0.5f);
			new GameObject("Removal").AddComponent<ActionRemoval>();
			Engine.Frame();

			Assert.Equal(0.8f, GameObject.Find("Radio").audio.volume);
			Assert.False(GameObject.Find("Sounds").audio.isPlaying);
			Assert.True(GameData.IsSetVariable("skipped") && GameData.IsSetVariable("after") && ended);
		}

		// A stinger (SoundSystem.MusicEvent, as the intro music and the cinematics play it) fades the track out, plays,
		// with a fade-in or at once, locked against other music, then gives the track back.
		[Theory]
		[InlineData(0f)]
		[InlineData(0.5f)]
		public void StingerLocksThenGivesTheTrackBack(float fadeIn)
		{
			List<string> lines = StartLevel(null, null);
			SoundSystem music = SoundSystem.GetInstance();
			Engine.Run(0.5f);
			music.MusicEvent(Clip("sting"), 0.2f, fadeIn);
			Engine.Run(0.5f);
			music.PlayMusic(Clip("other"));
			string playing = music.audio.isPlaying ? music.audio.clip.name : "";
			bool locked = music.IsLocked();
			Engine.Run(1f);

			Assert.Contains("sound: sting", lines);
			Assert.Equal("sting", playing);
			Assert.True(locked);
			Assert.False(music.IsLocked());
			Assert.Equal("opening song", music.audio.clip.name);
			Assert.True(music.audio.isPlaying);
		}
	}
}
