using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SpeechTests
	{
		static Transform Child(string name, Transform parent)
		{
			Transform child = new GameObject(name).transform;
			child.parent = parent;
			child.localPosition = Vector3.zero;
			return child;
		}

		static T Part<T>(string name, Transform parent) where T : Component
		{
			return Child(name, parent).gameObject.AddComponent<T>();
		}

		// A talking body as a scene gives an NPC: arms in their idle pose, a head with the face (eyelids, eyebrows with
		// their expression transitions, the mouth with its voice source, the pupils).
		internal static BodyExpression Body(Transform owner)
		{
			BodyExpression body = Part<BodyExpression>("Body", owner);
			body.mArms = Part<ArmsControl>("Arms", body.transform).transform;
			body.mArms.gameObject.AddComponent<tk2dAnimatedSprite>();
			body.mHead = Child("Head", body.transform);
			body.mPoses = new BodyExpression.BodyPose[] { new BodyExpression.BodyPose { mName = "Idle", mNextPoses = new BodyExpression.BodyPoseTransition[] {
				new BodyExpression.BodyPoseTransition { mAnimation = "Rest", mIsTalking = false, mEyeBrowAnimation = "" },
				new BodyExpression.BodyPoseTransition { mAnimation = "Cheer", mExpressionMask = 1 << (int)FacialExpression.Expressions.CONTENTO, mNextPose = 1, mLength = 0.5f, mEyeBrowAnimation = "" },
				new BodyExpression.BodyPoseTransition { mAnimation = "Fist", mExpressionMask = 1 << (int)FacialExpression.Expressions.ENFADO, mNextPose = 1, mLength = 0.5f, mEyeBrowAnimation = "" } } },
				new BodyExpression.BodyPose { mName = "Raised", mNextPoses = new BodyExpression.BodyPoseTransition[] {
				new BodyExpression.BodyPoseTransition { mAnimation = "Lower", mLength = 0.5f, mEyeBrowAnimation = "" } } } };
			Transform face = Part<FacialExpression>("Face", body.mHead).transform;
			EyelidControl lids = Part<EyelidControl>("Eyelids", face);
			lids.mTopTransform = Child("Top", lids.transform);
			lids.mBottomTransform = Child("Bottom", lids.transform);
			EyebrowControl brows = Part<EyebrowControl>("Eyebrows", face);
			brows.gameObject.AddComponent<tk2dAnimatedSprite>();
			brows.mTransitionAnimations = new EyebrowControl.Transition[] { new EyebrowControl.Transition { mForward = "HappyIn", mBackward = "HappyOut" },
				new EyebrowControl.Transition { mForward = "AngryIn", mBackward = "AngryOut" } };
			MouthControl mouth = Part<MouthControl>("Mouth", face);
			mouth.gameObject.AddComponent<AudioSource>();
			mouth.mouth = mouth.gameObject;
			mouth.gameObject.AddComponent<tk2dAnimatedSprite>();
			mouth.mAnimations = new string[] { "Closed", "A", "O", "E" };
			PupilControl pupils = Part<PupilControl>("Pupils", face);
			pupils.mOwnTransform = pupils.transform;
			pupils.mScaleReferenceTransform = owner;
			return body;
		}

		static T Talker<T>(string id, Vector3 at) where T : NPC
		{
			return ActionTests.Place<T>(id, at, n => {
				n.mID = id; n.mShowAid = false; n.mDontScale = true;
				n.gameObject.AddComponent<tk2dSprite>();
				n.gameObject.AddComponent<BoxCollider>();
				n.mEyeTransform = Body(n.transform).mHead.Find("Face").Find("Pupils");
			});
		}

		// Job 13: an NPC of the room says a line of an event: its subtitle over the talker's head, its voice (the clip of
		// the line's code in the audio language) on the talker's mouth, which opens while it sounds, the eyebrows and an
		// arm pose taking the line's emotion, the listeners' eyes turning to the talker; a click cuts it all and the event goes on.
		[Fact]
		public void NpcSaysALine()
		{
			NPC bum = null;
			PupilControl listener = null;
			ActionTests.StartLevel("street", "", level => {
				Resources.Register("text/" + LanguageManager.SGetTextLanguageString().ToLower() + "/1_1", new TextAsset(
					"<textos><frase><id>1010002</id><codigo>BUM_1</codigo><personaje>bum</personaje><emocion>ENFADADO</emocion><texto>Get off my bench</texto></frase></textos>"));
				AudioClip voice = AudioClip.Create("BUM_1", 4 * 48000, 1, 48000, false, false);
				float[] tone = new float[voice.samples];
				for (int i = 0; i < tone.Length; i++)
					tone[i] = Mathf.Sin(2f * Mathf.PI * 440f * i / 48000f);
				voice.SetData(tone, 0);
				Resources.Register("Audio/" + LanguageManager.SGetAudioLanguageString() + "/BUM_1", voice);
				bum = Talker<NPC>("bum", new Vector3(300f, -300f, 0f));
				listener = Part<PupilControl>("ListenerPupils", new GameObject("Listener").transform);
				listener.mScaleReferenceTransform = listener.transform.parent;
			}, new IEvent { mID = 1, mSimultaneousActions = new IAction[] { new DialogAction(1010002, "BUM_1", true, true) {
				mNextActions = new IAction[] { new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "heard" } } } } });
			Input.SetMousePosition(new Vector3(640f, 360f, 0f));
			Engine.Frame();

			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL);
			Engine.Run(0.2f);
			tk2dTextMesh subtitle = System.Array.Find((tk2dTextMesh[])Object.FindObjectsOfType(typeof(tk2dTextMesh)), t => t.text == "Get off my bench" && t.renderer.enabled);
			MouthControl mouth = bum.GetComponentInChildren<MouthControl>();
			Vector3 top = Camera.main.WorldToScreenPoint(bum.GetTopPosition()), shown = SecondaryCamera.sInstance.camera.WorldToScreenPoint(subtitle.transform.position);
			Assert.True(Mathf.Abs(shown.x - top.x) < 2f && shown.y > top.y);
			Assert.Equal(bum.mTextUIColor, subtitle.color);
			Assert.True(mouth.audio.isPlaying && mouth.audio.clip.name == "BUM_1" && mouth.enabled);
			Assert.NotEqual("Closed", mouth.GetComponent<tk2dAnimatedSprite>().CurrentSprite.name);
			Assert.Equal("AngryIn", bum.GetComponentInChildren<EyebrowControl>().GetComponent<tk2dAnimatedSprite>().CurrentClip.name);
			Assert.NotEqual(Vector3.zero, listener.transform.localPosition);
			Engine.Run(0.3f);
			tk2dAnimatedSprite arms = bum.GetComponentInChildren<ArmsControl>().GetComponent<tk2dAnimatedSprite>();
			Assert.Equal("Fist", arms.CurrentClip.name);

			Input.SetMouseButton(0, true);
			Engine.Frame();
			Input.SetMouseButton(0, false);
			Engine.Run(0.2f);
			Assert.False(subtitle.renderer.enabled || mouth.audio.isPlaying || mouth.enabled);
			Assert.Equal("Closed", mouth.GetComponent<tk2dAnimatedSprite>().CurrentSprite.name);
			Assert.Equal("Rest", arms.CurrentClip.name);
			Assert.True(GameData.IsSetVariable("heard"));
		}

		// Job 14: an option without events has its own line said, then the tree closes, its event ends, and it opens again.
		[Fact]
		public void TreeWithAnOptionWithoutEventsEnds()
		{
			ActionTests.StartLevel("bar", "Howdy", null, new IEvent { mID = 1, mSimultaneousActions = new IAction[] { new DialogAction(3, "") { mMode = DialogAction.Mode.TREE } } });
			DialogManager.GetInstance().Startup(new Dialog[] { new Dialog { mID = 3, mOptions = new DialogOption[] { new DialogOption { mPhraseID = 1010001, mIsActive = true } } } });
			for (int i = 0; i < 2; i++)
			{
				bool ended = false;
				Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.TALK, aborted => ended = true);
				Engine.Frame();
				Assert.True(DialogManager.IsDialogActive());
				Choose("Howdy");
				Engine.Run(3f);
				Assert.True(ended && !DialogManager.IsDialogActive());
			}
		}

		// Clicks the shown option of this text.
		static void Choose(string text)
		{
			tk2dTextMesh option = System.Array.Find((tk2dTextMesh[])Object.FindObjectsOfType(typeof(tk2dTextMesh)), t => t.text == "- " + text && t.renderer.enabled);
			Input.SetMousePosition(SecondaryCamera.sInstance.camera.WorldToScreenPoint(option.transform.position) + new Vector3(5f, 0f, 0f));
			Input.SetMouseButton(0, true);
			Engine.Frame();
			Input.SetMouseButton(0, false);
		}

		// A talk event [TREE, set a variable]: an option whose event answers and opens the tree again, then one whose event
		// only answers; the tree closes, the talk event goes on to its end and calls back, no action is left running, and
		// the next talk opens the tree again (the option events reached through the reused talk event id).
		[Fact]
		public void ReopenedTreeClosedEndsTheTalkEvent()
		{
			ActionTests.StartLevel("bar", "", level => Resources.Register("text/" + LanguageManager.SGetTextLanguageString().ToLower() + "/1_1", new TextAsset(
				"<textos><frase><id>1010001</id><codigo>N_1</codigo><personaje></personaje><texto>Any news?</texto></frase>" +
				"<frase><id>1010002</id><codigo>N_2</codigo><personaje></personaje><texto>Goodbye.</texto></frase>" +
				"<frase><id>1010003</id><codigo>N_3</codigo><personaje></personaje><texto>Ships came in.</texto></frase></textos>")),
				new IEvent { mID = 1, mSimultaneousActions = new IAction[] { new DialogAction(3, "") { mMode = DialogAction.Mode.TREE,
					mNextActions = new IAction[] { new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = "talked" } } } } },
				new IEvent { mID = 2, mSimultaneousActions = new IAction[] { new DialogAction(1010003, "N_3", true, true) {
					mNextActions = new IAction[] { new DialogAction(3, "") { mMode = DialogAction.Mode.TREE } } } } },
				new IEvent { mID = 4, mSimultaneousActions = new IAction[] { new DialogAction(1010003, "N_3", true, true) } });
			DialogManager.GetInstance().Startup(new Dialog[] { new Dialog { mID = 3, mOptions = new DialogOption[] {
				new DialogOption { mPhraseID = 1010001, mIsActive = true, mEvents = new int[] { 2 } },
				new DialogOption { mPhraseID = 1010002, mIsActive = true, mEvents = new int[] { 4 } } } } });
			bool ended = false;
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.TALK, aborted => ended = true);
			Engine.Frame();
			Choose("Any news?");
			Engine.Run(6f);
			Choose("Goodbye.");
			Engine.Run(6f);
			Assert.True(ended && GameData.IsSetVariable("talked") && !DialogManager.IsDialogActive());
			Assert.False(ActionManager.ActiveActionsExecuting());
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.TALK);
			Engine.Frame();
			Assert.True(DialogManager.IsDialogActive());
		}

		// Job 15: Ned looks right; when the player stands left of his limit, a line first turns his head (the renderers of
		// his left look come on at the turn's event frame), then his body says it.
		[Fact]
		public void NedTurnsHisHeadToSpeak()
		{
			NedNPC ned = null;
			MeshRenderer leftLook = null;
			ActionTests.StartLevel("bar", "", level => {
				Resources.Register("text/" + LanguageManager.SGetTextLanguageString().ToLower() + "/1_1", new TextAsset(
					"<textos><frase><id>1010002</id><codigo>NED_1</codigo><personaje>ned</personaje><texto>What will it be</texto></frase></textos>"));
				Resources.Register("Audio/" + LanguageManager.SGetAudioLanguageString() + "/NED_1", new AudioClip { name = "NED_1" });
				ned = Talker<NedNPC>("ned", new Vector3(300f, -300f, 0f));
				ned.mHeadSprite = Part<tk2dAnimatedSprite>("HeadTurn", ned.transform);
				ned.mHeadSprite.anim.clips = new tk2dSpriteAnimationClip[] { new tk2dSpriteAnimationClip { name = "Turn", fps = 10f, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once,
					frames = new tk2dSpriteAnimationFrame[] { new tk2dSpriteAnimationFrame(), new tk2dSpriteAnimationFrame { triggerEvent = true }, new tk2dSpriteAnimationFrame(), new tk2dSpriteAnimationFrame() } } };
				ned.mHeadAjustmentAnimation = "Turn";
				leftLook = Part<MeshRenderer>("LeftLook", ned.transform);
				ned.mEnabledOnLeft = new Renderer[] { leftLook };
			}, new IEvent { mID = 1, mSimultaneousActions = new IAction[] { new DialogAction(1010002, "NED_1", true, true) } });
			MouthControl mouth = ned.GetComponentInChildren<MouthControl>();
			Assert.False(leftLook.enabled);

			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL);
			Engine.Frame();
			Assert.True(ned.mHeadSprite.IsPlaying("Turn"));
			Assert.False(mouth.audio.isPlaying);
			Engine.Run(0.5f);
			Assert.True(ned.mIsLookingLeft && leftLook.enabled);
			Assert.True(mouth.audio.isPlaying && mouth.audio.clip.name == "NED_1");
		}

		// An NPC in a room without depth-scale zones (ScaleSystem answers -1) keeps its size.
		[Fact]
		public void NpcKeepsItsSizeWithoutScaleZones()
		{
			NPC bum = null;
			ActionTests.StartLevel("bar", "", level => bum = ActionTests.Place<NPC>("bum", new Vector3(300f, -300f, 0f), n => { n.mID = "bum"; n.mShowAid = false; }));
			Assert.Equal(Vector3.one, bum.transform.localScale);
		}

		// PupilsFollow with no name (as the bar intro's end gives Sally's) stops the NPC's eyes following and looks nothing up.
		[Fact]
		public void NpcPupilsFollowNoName()
		{
			NPC bum = null;
			ActionTests.StartLevel("bar", "", level => bum = Talker<NPC>("bum", new Vector3(300f, -300f, 0f)));
			bum.PupilsFollow("Randal");
			bum.PupilsFollow(null);
			Engine.Frame();
		}

		// A head told to sway from its lowest angle (as the bar's close-ups start their talkers') sways from there, between
		// its two angles.
		[Fact]
		public void HeadSwaysFromItsLowestAngle()
		{
			World.Start();
			HeadController head = new GameObject("Head").AddComponent<HeadController>();
			head.transform.rotation = Quaternion.Euler(0f, 0f, 30f);
			head.StartSway(-15f, -9f, 5f, true);
			for (int i = 0; i < 60; i++)
			{
				Engine.Run(0.1f);
				Assert.InRange(head.transform.rotation.eulerAngles.z, 344.5f, 351.5f);
			}
		}
	}
}
