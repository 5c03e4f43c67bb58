using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Job 22: the scene scripts that LevelAction SEND_MESSAGE ("Object/Method/args") and the multiplexer start.
	public class SceneScriptTests
	{
		// Every handler of the build is what SendMessage reaches by its name: one MessageParameters (the form LevelAction
		// and MuxDefaultAnimation hand over, the callback in it) on a scene object, and no other one-argument method of
		// that name beside it. A Run... method that takes one argument of another kind (not a delegate nor a coroutine's)
		// would be a handler that can't be joined.
		[Fact]
		public void EveryHandlerTakesTheFormSendMessageHandsIt()
		{
			Type form = typeof(MessageInfo.MessageParameters);
			BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			int handlers = 0;
			foreach (Type type in typeof(LevelAction).Assembly.GetTypes())
				foreach (MethodInfo m in type.GetMethods(all | BindingFlags.DeclaredOnly))
				{
					ParameterInfo[] ps = m.GetParameters();
					if (!ps.Any(p => p.ParameterType == form) && !(m.Name.StartsWith("Run") && ps.Length == 1
						&& !typeof(Delegate).IsAssignableFrom(ps[0].ParameterType) && m.ReturnType != typeof(IEnumerator)))
						continue;
					string where = type.Name + "." + m.Name;
					Assert.True(typeof(MonoBehaviour).IsAssignableFrom(type) && !m.IsStatic, where + " is not on a scene object");
					Assert.True(ps.Length == 1 && ps[0].ParameterType == form, where + " doesn't take MessageParameters");
					Assert.True(type.GetMethods(all).Count(o => o.Name == m.Name && o.GetParameters().Length <= 1) == 1, where + " has a namesake");
					handlers++;
				}
			Assert.True(handlers >= 477, handlers + " handlers");
		}

		// A level file's event: SEND_MESSAGE to the cake script, then a variable. The script plays Randal's clip through the
		// 2D Toolkit stand-in (a placeholder clip: no art), calls the event back at the clip's end and the event goes on.
		[Fact]
		public void LevelFileSendMessageRunsAHandlerThatCallsTheEventBack()
		{
			List<string> lines = Start();
			CakeAnimations_5 cake = null;
			InteractiveZone squashed = null;
			LoadLevel("cake", () => {
				cake = Place<CakeAnimations_5>("Cake", c => {
					c.mRandalTiraTartaAnimatedSprite = Sprite("Throw", c.transform);
					c.mRandalTiraTartaAnimationName = "RandalTiraTarta";
					c.mTartaEspachurrada = squashed = Zone("tarta", false);
				});
			}, Event(1, new LevelAction("Cake/RunRandalThrowsCakeToFloor"), Set("caked")));

			bool ended = false;
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => ended = true);
			Engine.Run(0.5f);
			Assert.True(cake.mRandalTiraTartaAnimatedSprite.IsPlaying("RandalTiraTarta"));
			Assert.False(ended);
			Engine.Run(1f);

			Assert.True(ended);
			Assert.True(GameData.IsSetVariable("caked"));
			Assert.True(squashed.mVisibility);
			Assert.False(cake.mRandalTiraTartaAnimatedSprite.renderer.enabled);
			Assert.DoesNotContain(lines, l => l.StartsWith("log: exception:"));
		}

		// The luck potion: the first ingredient swaps the empty pot for the filling one, the fourth for the ready potion (its
		// event runs, the potion is marked ready); the others only count. Each ingredient calls its event back.
		[Fact]
		public void LuckPotionIsReadyAtTheFourthIngredient()
		{
			List<string> lines = Start();
			LuckPotionPuzle potion = null;
			LoadLevel("kitchen", () => potion = Place<LuckPotionPuzle>("Potion", p => {
				p.mPot1 = Zone("pot1", true);
				p.mPot2 = Zone("pot2", false);
				p.mPot3 = Zone("pot3", false);
				p.mPotionIsReadyEventID = 7;
			}), Event(7, Set("potionEvent")));

			for (int i = 1; i <= 5; i++)
			{
				int[] calls = Run("Potion/RunCheckLuckPotionIngredients");
				Engine.Run(0.5f);
				Assert.Equal(1, calls[0]);
				Assert.Equal(new[] { false, i < 4, i >= 4 }, new[] { potion.mPot1.mVisibility, potion.mPot2.mVisibility, potion.mPot3.mVisibility });
				Assert.Equal(i >= 4, GameData.IsSetVariable("potionEvent") && GameData.IsSetVariable("PocionSuertePreparada_5"));
			}
			Assert.DoesNotContain(lines, l => l.StartsWith("log: exception:"));
		}

		// Mortimer's security mechanism: after a colour button, the n-th book pressed in step n must be of that colour (three
		// books in steps one and two, four in step three); a right step opens the next drawer and the third the key, one
		// wrong step closes the mechanism back to step one. Every button and book calls its event back.
		[Theory]
		[InlineData("red red grey grey|blue grey blue grey|green grey grey green grey", "MortimersKeyUnlocked")]
		[InlineData("red blue red grey", "FailedMortirmerSecurityMechanismOneTime_3")]
		[InlineData("red red grey grey|blue blue grey grey", "FailedMortirmerSecurityMechanismOneTime_3")]
		public void MortimersSequenceWantsTheNthBookOfTheButtonsColour(string steps, string variable)
		{
			List<string> lines = Start();
			MortimersSecurityButtonsCamera buttons = null;
			LoadLevel("mortimer", () => {
				buttons = Place<MortimersSecurityButtonsCamera>("Buttons", b => { });
				Place<MortimersSecurityMechanism>("Mechanism", m => {
					m.redButton = Zone("red", true);
					m.greenButton = Zone("green", true);
					m.blueButton = Zone("blue", true);
					m.mFireplaceWoodenMechanismActivated = Zone("mechanism", false);
					m.books = Enumerable.Range(0, 9).Select(i => Zone("book" + i, false)).ToArray();
					m.securityMechanismWaitSeconds = 60f;
					m.buttonsCamera = buttons;
				});
			});

			int calls = Run("Mechanism/RunActivateSecurityMechanism")[0];
			foreach (string step in steps.Split('|'))
			{
				string[] presses = step.Split(' ');
				buttons.PlayAnimationClass(() => { });
				int[] button = Run("Mechanism/PressButton/" + presses[0]);
				Engine.Run(1.5f);
				calls += button[0];
				foreach (string book in presses.Skip(1))
					calls += Run("Mechanism/PressBook/" + book)[0];
			}

			Assert.Equal(steps.Split(' ', '|').Length + 1, calls);
			Assert.True(GameData.IsSetVariable(variable));
			bool failed = variable != "MortimersKeyUnlocked";
			Assert.Equal(!failed, GameData.IsSetVariable("MortimersKeyUnlocked"));
			Assert.Equal(failed, InteractiveZone.GetZoneVisibility("IndicadorNumero_3_1"));
			Assert.DoesNotContain(lines, l => l.StartsWith("log: exception:"));
		}

		// The baseball: each time Ted drops the ball the forensics' talk goes one stage on (BaseballPuzzleState): two
		// phrases, the three options (Ned misses without the taser), the taser talk, the trigger, then Ted's drop again;
		// each stage runs its own event and calls its event back.
		[Fact]
		public void BaseballTalkGoesOneStageOnAtEachDrop()
		{
			List<string> lines = Start();
			LoadLevel("alley", () => Place<BaseballPuzzle>("Baseball", b => {
				b.mNedBatear = Sprite("Ned", b.transform);
				b.mTed = Sprite("Ted", b.transform);
				b.mRandal = Sprite("Randal", b.transform);
				b.mForenses = Sprite("Forensics", b.transform);
				b.mTaserFrame = Sprite("Taser", b.transform);
				b.mTedNPC = Npc("ted");
				b.mNedNPC = Npc("ned");
				b.mThrowPosition = new Vector3(-350f, -250f, 0f);
			}), Event(706651, Set("phrase1")), Event(80165201, Set("phrase2")), Event(706653, Set("options")),
				Event(80165501, Set("missed")), Event(706656, Set("taserTalk")), Event(706657, Set("trigger")), Event(706658, Set("drop")));

			string[] stages = { "phrase1", "phrase2", "missed", "taserTalk", "trigger", "drop" };
			for (int i = 0; i < stages.Length; i++)
			{
				int[] calls = Run("Baseball/DropBall");
				Engine.Run(4f);
				Assert.Equal(1, calls[0]);
				Assert.True(GameData.IsSetVariable(stages[i]), stages[i]);
				Assert.Equal(Math.Min(i + 1, 5), SaveGameManager.GetInt(BaseballPuzzle.kVariableName, -1));
			}
			Assert.DoesNotContain(lines, l => l.StartsWith("log: exception:"));
		}

		// The library's raven: with the worm given it caws three times and the book is won; without it caws once, with its
		// first-fail talk the first time, then with the usual one. Each check calls its event back.
		[Fact]
		public void RavenCawsThreeTimesForTheWorm()
		{
			List<string> lines = Start();
			LoadLevel("library", () => {
				Place<SoundReference>("Sounds", r => r.mSoundConfigs = new SoundReference.SoundConfigs[] {
					new SoundReference.SoundConfigs { mCode = "CuervoGrazna", mClip = new AudioClip { name = "caw.wav" } } });
				Place<LibraryPuzles>("Library", l => {
					l.mCuervo = Sprite("Raven", l.transform);
					l.mCuervoGrazna = Sprite("RavenCaws", l.transform);
					l.mCuervoGrazna.anim.clips = new[] { Clip("Caw", "cuervoGrazna") };
					l.mRavenNPC = Npc("raven");
					l.mTiempoEspera = 0.2f;
					l.mWinEventID = 1;
					l.mFirstFailEventID = 2;
					l.mFailEventID = 3;
				});
			}, Event(1, Set("won")), Event(2, Set("firstFail")), Event(3, Set("fail")));

			foreach (string outcome in new[] { "firstFail", "fail", "won" })
			{
				if (outcome == "won")
					GameData.SetVariable("GusanoEntregadoJake_6");
				int caws = lines.Count(l => l == "sound: caw.wav");
				int[] calls = Run("Library/RunWormCheck");
				Engine.Run(3f);
				Assert.Equal(1, calls[0]);
				Assert.Equal(outcome == "won" ? 3 : 1, lines.Count(l => l == "sound: caw.wav") - caws);
				Assert.True(GameData.IsSetVariable(outcome), outcome);
			}
			Assert.True(GameData.IsSetVariable("LibroConseguido_6"));
			Assert.DoesNotContain(lines, l => l.StartsWith("log: exception:"));
		}

		// The soup: the stove's button heats whichever pot stands on it: cold water boils, water with stock cubes becomes soup,
		// the contaminated pot turns toxic (its event runs, the toxic variable is set); with no pot nothing changes. Each
		// press calls its event back.
		[Theory]
		[InlineData(0, 2)]
		[InlineData(1, 3)]
		[InlineData(4, 5)]
		[InlineData(-1, -1)]
		public void StoveHeatsThePotOnIt(int before, int after)
		{
			List<string> lines = Start();
			Resources.Register("text/" + LanguageManager.SGetTextLanguageString().ToLower() + "/1_1",
				new TextAsset("<textos><frase><id>1010001</id><codigo>N_1</codigo><personaje></personaje><texto>Up, up, down</texto></frase></textos>"));
			InteractiveZone[] pots = null;
			LoadLevel("prisonKitchen", () => {
				pots = new[] { "cold", "cubes", "hot", "soup", "contaminated", "toxic" }.Select((id, i) => Zone(id, i == before)).ToArray();
				Zone("HumoToxico_cocinacarcel", false);
				Place<MakeSoup>("Stove", s => {
					s.mColdPot = pots[0];
					s.mColdPotWithStockCubes = pots[1];
					s.mHotPot = pots[2];
					s.mHotPotWithSoup = pots[3];
					s.mContaminatedPot = pots[4];
					s.mToxicPot = pots[5];
					s.mPotFire = Zone("fire", true);
					s.mPotLitFire = Zone("litFire", false);
					s.mTurnOnFireButton = Zone("button", true);
					s.mPotTurnsToToxicEventID = 9;
					s.mToxicEnabledVariableName = "toxic";
					s.mKonamiCodePhrase = 1010001;
					s.mBrunoAnimation = Sprite("Bruno", s.transform);
					s.mBrunoPelandoPatatasAnimation = Sprite("BrunoPeeling", s.transform);
				});
			}, Event(9, Set("toxicEvent")));

			int[] calls = Run("Stove/RunTurnOnPotsFire");
			Engine.Run(8f);

			Assert.Equal(1, calls[0]);
			for (int i = 0; i < pots.Length; i++)
				Assert.Equal(after == -1 ? false : i == after, pots[i].mVisibility);
			Assert.Equal(after == 5, GameData.IsSetVariable("toxic") && GameData.IsSetVariable("toxicEvent"));
			Assert.DoesNotContain(lines, l => l.StartsWith("log: exception:"));
		}

		// The spitting test: the order of the pan, the pot and the wok on the three paving stones decides Randal's spit. Only
		// pan-pot-wok hits the magazine and wins; the others land on the stands, far away or on a tile (their own events);
		// with a stone empty it is a plain spit that loses the test. After it a click on the floor walks Randal there.
		[Theory]
		[InlineData("Pan Pot Wok", "won")]
		[InlineData("Pan Wok Pot", "stands")]
		[InlineData("Pot Pan Wok", "far")]
		[InlineData("Wok Pan Pot", "tile")]
		[InlineData("Nothing Pot Wok", "lost")]
		public void StonesDecideWhereTheSpitLands(string stones, string outcome)
		{
			List<string> lines = Start();
			LoadLevel("yard", () => Place<EscupitajosPrueba>("Test", t => {
				t.mRandalEscupeAnimatedSprite = Sprite("Spit", t.transform);
				t.mRandalEscupeRevistaAnimatedSprite = Sprite("SpitBase", t.transform);
				t.mIntercambioRevistaAnimatedSprite = Sprite("Magazine", t.transform);
				t.mRevistaImpactoAnimatedSprite = Sprite("Impact", t.transform);
				t.mEscupitajoAnimation = Sprite("Spittle", t.transform);
				t.mVendedorWonderMatic = Npc("vendor");
				t.mAnimations = new[] { "a0", "a1", "a2", "a3", "a4", "a5" };
				t.mPavingStones = stones.Split(' ').Select((s, i) => Place<PavingStoneZone>("stone" + i, z => {
					z.mID = "stone" + i;
					z.mShowAid = false;
					z.mContainsObject = (PavingStoneZone.ContainedObjects)Enum.Parse(typeof(PavingStoneZone.ContainedObjects), s);
				})).ToArray();
				t.mWinEventID = 1;
				t.mLoseEventID = 2;
				t.mGradasEvent = 3;
				t.mLejosEvent = 4;
				t.mBaldosaEvent = 5;
			}), Event(1, Set("won")), Event(2, Set("lost")), Event(7011251, Set("firstLose")), Event(3, Set("stands")), Event(4, Set("far")), Event(5, Set("tile")));

			int[] calls = Run("Test/RunStartEscupitajosTest");
			Engine.Run(6f);
			Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(-300f, -250f, 0f)));
			Input.SetMouseButton(0, true);
			Engine.Frame();
			Input.SetMouseButton(0, false);
			Engine.Run(3f);

			Assert.Equal(1, calls[0]);
			foreach (string o in new[] { "won", "lost", "stands", "far", "tile" })
				Assert.Equal(o == outcome, GameData.IsSetVariable(o));
			Assert.Equal(outcome == "won", GameData.IsSetVariable("EscupitajosTestGanado_6"));
			Assert.Equal(-300f, CharacterController2D.GetCharacter().transform.position.x, 0);
			Assert.DoesNotContain(lines, l => l.StartsWith("log: exception:"));
		}

		// Mortimer's wing: the log turns and Randal says the room's first line; any other drop than the ceremonial dagger on
		// the turning base turns it back and he says the sixth line; the dagger is dropped from the book and solves it.
		// Each try calls its event back.
		[Fact]
		public void OnlyTheDaggerOnTheBaseSolvesMortimersWing()
		{
			List<string> lines = Start();
			Resources.Register("text/" + LanguageManager.SGetTextLanguageString().ToLower() + "/7_7", new TextAsset("<textos>"
				+ "<frase><id>7070001</id><codigo>M_1</codigo><personaje></personaje><texto>A dagger would fit</texto></frase>"
				+ "<frase><id>7070006</id><codigo>M_6</codigo><personaje></personaje><texto>Not with that</texto></frase></textos>"));
			InteractiveZone chimney = null;
			InventoryObject dagger = null, key = null;
			LoadLevel("mortimer7", () => {
				dagger = InventoryTests.Item((int)InventoryData.eInventory.DAGA_CEREMONIAL, 1);
				key = InventoryTests.Item(10, 2);
				foreach (string id in new[] { "madero_7", "EmptyChimney_7", "DagaCeremonial_7", "ChimneyGum_7", "aladeestatua_7", "aladeestatuaAbajo_7" })
					Zone(id, false);
				chimney = Zone("BaseGiratoriaChimenea_7", false);
				Place<MortimersRoom7>("Room", r => {
					r.mRandalSprite = Sprite("Randal", r.transform);
					r.mRandalSprite.anim.clips = new[] { Clip("RandalMueveAla", "girarIda"), Clip("RandalSueltaAla", "girarVuelta") };
					r.mWingSprite = Sprite("Wing", r.transform);
					r.mLogSprite = Sprite("Log", r.transform);
					r.mGum = Sprite("Gum", r.transform);
					r.mDaggerSprite = Sprite("Dagger", r.transform);
				});
			});

			int[] calls = Run("Room/StartWing");
			Engine.Run(6f);
			Cursor.GetCursor().SendDropEventToListener(chimney, key);
			Engine.Run(8f);
			Assert.Equal(1, calls[0]);
			Assert.Equal(new[] { "text: A dagger would fit", "text: Not with that" }, lines.Where(l => l.StartsWith("text: ")).ToArray());

			calls = Run("Room/StartWing");
			Engine.Run(3f);
			Cursor.GetCursor().SendDropEventToListener(chimney, dagger);
			Engine.Run(3f);
			Assert.Equal(1, calls[0]);
			Assert.True(GameData.IsSetVariable("PuzleChimeneaDagaCompletado_7"));
			Assert.False(Inventory.GetInstance().GotObject(dagger.mID));
			Assert.DoesNotContain(lines, l => l.StartsWith("log: exception:"));
		}

		// The gachas dude leaves for the puzzle's time: a click on a zone meanwhile, or the event's cancel message, brings him
		// back once; then the puzzle is over and takes neither a later cancel message nor a later click.
		[Fact]
		public void CancelledGachasTimeBringsTheDudeBackOnce()
		{
			List<string> lines = Start();
			GachasDudePuzle puzzle = null;
			InteractiveZone shelf = null;
			LoadLevel("gachas", () => {
				shelf = Zone("shelf", true);
				puzzle = Place<GachasDudePuzle>("Gachas", g => {
					g.mGachasDudeScaredAnimatedSprite = Sprite("Dude", g.transform);
					g.mGachasDudeScaredAnimationName = "Leaves";
					g.mGachasDudeScaredInvAnimationName = "Returns";
					g.mGachasDudePuppet = Zone("dude", true);
					g.mGachasDudeTimeLapse = 3f;
				});
			});
			tk2dAnimatedSprite dude = puzzle.mGachasDudeScaredAnimatedSprite;

			foreach (bool byClick in new[] { true, false })
			{
				int[] calls = Run("Gachas/RunGachasDudeVagueTimeLapse");
				Engine.Run(1.5f);
				Assert.Equal(1, calls[0]);
				if (byClick)
					Cursor.GetCursor().SendEventToListener(shelf, IEvent.EventMode.NORMAL);
				else
					Assert.Equal(1, Run("Gachas/CancelMessage")[0]);
				Engine.Run(4f);
				Assert.True(puzzle.mGachasDudePuppet.mVisibility);
				Assert.False(dude.renderer.enabled);
				if (byClick)
					Assert.Equal(1, Run("Gachas/CancelMessage")[0]);
				else
					Cursor.GetCursor().SendEventToListener(shelf, IEvent.EventMode.NORMAL);
				Engine.Run(0.2f);
				Assert.False(dude.IsPlaying("Returns"), byClick ? "cancel message" : "click");
			}
		}

		// The camping gas lit over the corn left on its stand: the corn pops and Randal says his line, then the player has the
		// input back; the event that put the corn there was called back when it did, and is not called again.
		[Fact]
		public void GasLitOverLeftCornPopsItWithoutCallingThePutBackAgain()
		{
			List<string> lines = Start();
			Resources.Register("text/" + LanguageManager.SGetTextLanguageString().ToLower() + "/1_1",
				new TextAsset("<textos><frase><id>1010001</id><codigo>N_1</codigo><personaje></personaje><texto>Popcorn!</texto></frase></textos>"));
			CampingGasZone stand = null;
			InventoryObject matches = null;
			LoadLevel("pawnshop", () => {
				InventoryTests.Item(206, 1);
				matches = InventoryTests.Item(283, 2);
				foreach (string id in new[] { "botellaLlena_2", "botellaLlenaHirviendo_2", "bolRestosMaiz_2", "bolPalomitas_2", "fuego_empenyos2" })
					Zone(id, false);
				stand = Place<CampingGasZone>("Stand", s => {
					s.mID = "stand";
					s.mShowAid = false;
					s.gameObject.AddComponent<BoxCollider>();
					s.mHirviendo = Sprite("Boiling", s.transform);
					s.mPopcorn = Sprite("Popcorn", s.transform);
					s.mMakePopCornPhraseID = 1010001;
					s.mGasCanister = Zone("gas", true);
					s.mGasCanisterLit = Zone("gasLit", false);
				});
			}, Event(1, new LevelAction("Stand/CampingGasStandDropObjectTrigger/CornRests")));
			GameData.SetVariable("loopMelLadron_2");

			int ended = 0;
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => ended++);
			Engine.Run(0.5f);
			Assert.Equal(1, ended);
			Assert.True(stand.DropInventoryObject(matches, matches.GetInventoryIndex()));
			Engine.Run(10f);

			Assert.Equal(1, ended);
			Assert.True(InteractiveZone.GetZoneVisibility("bolPalomitas_2"));
			Assert.Contains("text: Popcorn!", lines);
			Assert.False(InputManager.IsLocked(InputManager.LOCK_CHARACTER));
			Assert.DoesNotContain(lines, l => l.StartsWith("log: exception:"));
		}

		// The cat on the ladder swings for as long as the level lasts, its sound at each swing down played at the effects
		// volume: the cat's own volume stays as the scene set it.
		[Fact]
		public void LadderCatSwingsAtTheEffectsVolume()
		{
			List<string> lines = Start();
			GameConfiguration.GetInstance();
			GameConfiguration.SetFloat(SliderButton.GetConfigString(SliderButton.ButtonMode.FX), 0.5f);
			LadderCat cat = null;
			LoadLevel("alleyCat", () => cat = Place<LadderCat>("Cat", c => {
				c.mID = "cat";
				c.mShowAid = false;
				c.gameObject.AddComponent<BoxCollider>();
				c.gameObject.AddComponent<AudioSource>().volume = 0.8f;
				c.mSound = new AudioClip { name = "swing.wav" };
				c.mHeadKeys = Keys("Head", c.transform);
				c.mTailKeys = Keys("Tail", c.transform);
				c.mMinRandom = c.mMaxRandom = 0.1f;
			}));
			Engine.Run(5f);

			Assert.True(lines.Count(l => l == "sound: swing.wav") >= 3);
			Assert.Equal(0.8f, cat.audio.volume);
			Assert.DoesNotContain(lines, l => l.StartsWith("log: exception:"));
		}

		// Randal hands Bruno the measuring tape: Bruno takes it at the frame of Randal's clip marked for it and plays his own
		// clip; the event is called back once, when both have ended.
		[Fact]
		public void BrunoTakesTheTapeAndTheEventIsCalledBackOnce()
		{
			List<string> lines = Start();
			LoadLevel("prisonYard", () => Place<BrunosTest>("Bruno", b => {
				b.mBrunoRandalAnimatedSprite = Sprite("RandalGives", b.transform);
				b.mBrunoRandalAnimatedSprite.anim.clips = new[] { Clip("Give", "brunoMetro") };
				b.mRandalGivesMeasureTapeAnimationName = "Give";
				b.mBrunoAnimatedSprite = Sprite("BrunoTakes", b.transform);
				b.mBrunoReceivesMeasureTapeAnimationName = "Take";
				b.mBrunoNPC = Npc("bruno");
			}), Event(1, new LevelAction("Bruno/RunRandalGivesMeasureTapeToBruno")));

			int ended = 0;
			Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => ended++);
			Engine.Run(4f);

			Assert.Equal(1, ended);
			Assert.True(InteractiveZone.GetZoneVisibility("bruno"));
		}

		// The newspaper that an event shows (ControlAction SHOW_NEWSPAPER), with two newspapers carried and the effects at half
		// volume: a click on the left arrow turns the page at half volume, each time it is shown; a click beside it closes it.
		[Fact]
		public void NewspaperTurnsItsPagesAtTheEffectsVolume()
		{
			List<string> lines = Start();
			LoadLevel("kiosk", () => { }, Event(1, new ControlAction(ControlAction.Mode.SHOW_NEWSPAPER)));
			GameConfiguration.SetFloat(SliderButton.GetConfigString(SliderButton.ButtonMode.FX), 0.5f);
			NewspaperSpawn.AddNewspaper(1);
			NewspaperSpawn.AddNewspaper(2);
			GameData.SetVariable("NewspaperRead_1");
			for (int i = 0; i < 2; i++)
			{
				Persistence.GetEvent(1).ExecuteActions(IEvent.EventMode.NORMAL, aborted => { });
				Engine.Run(1.5f);
				NewspaperController newspaper = NewspaperController.GetNewspaperController();
				Input.SetMousePosition(newspaper.mCamera.WorldToScreenPoint(newspaper.mLeftArrow.transform.position));
				Engine.Frame();
				Input.SetMouseButton(0, true);
				Engine.Frame();
				Input.SetMouseButton(0, false);
				Engine.Run(0.5f);
				Assert.Equal(0.5f, newspaper.audio.volume);
				Input.SetMousePosition(new Vector3(Screen.width * 0.95f, Screen.height * 0.9f, 0f));
				Input.SetMouseButton(0, true);
				Engine.Frame();
				Input.SetMouseButton(0, false);
				Engine.Run(1.5f);
				Assert.False(newspaper.mCamera.enabled);
			}
			Assert.DoesNotContain(lines, l => l.StartsWith("log: exception:"));
		}

		// The rooftop scene (EscenaCorchazo): after the video Randal turns and the first talk (event 80166301) runs; at its end
		// the scene calls its event back and runs the follow-up talk (event 80166401), once: it doesn't start again at its end.
		[Fact]
		public void CorchazoRunsItsFollowUpTalkOnce()
		{
			List<string> lines = Start();
			LoadLevel("rooftop", () => {
				Place<VideoPlayer>("Videos", v => {
					v.gameObject.AddComponent<Camera>();
					v.mVideos = new[] { new VideoPlayer.VideoSetup { mName = "AZOTEA 1", mVideo = new MovieTexture { name = "AZOTEA 1" } } };
				});
				Place<EscenaCorchazo>("Corchazo", c => {
					c.mOpenDoor = new GameObject("OpenDoor").transform;
					c.mClosedDoor = new GameObject("ClosedDoor").transform;
					c.mRandalC1 = Sprite("RandalTurns", c.transform);
					c.mMattP1 = Npc("matt");
					c.mRandalP1 = Npc("randal");
					c.mRandalOjos = new GameObject("RandalEyes").transform;
				});
			}, Event(80166301, Set("first")), Event(80166401, new ControlAction(ControlAction.Mode.WAIT) { mEndWaitSeconds = 1f }, Set("second")));

			int[] calls = Run("Corchazo/StartCorchazo");
			Engine.Run(5f);
			Assert.True(GameData.IsSetVariable("first") && GameData.IsSetVariable("second"));
			GameData.UnsetVariable("second");
			Engine.Run(3f);

			Assert.Equal(1, calls[0]);
			Assert.False(GameData.IsSetVariable("second"));
			Assert.DoesNotContain(lines, l => l.StartsWith("log: exception:"));
		}

		static List<string> Start()
		{
			World.Start();
			List<string> lines = new List<string>();
			Engine.Output = lines.Add;
			return lines;
		}

		// Loads a playing level whose events file holds these events and whose scene content these objects are.
		static void LoadLevel(string name, Action content, params IEvent[] events)
		{
			ActionTests.Load(name, level => content(), events);
			Host.LevelScene.Content = null;
			Engine.Run(0.5f);
		}

		// An event whose actions run one after the other.
		static IEvent Event(int id, params IAction[] actions)
		{
			return new IEvent { mID = id, mSimultaneousActions = new IAction[] { ActionTests.Chain(actions) } };
		}

		static LevelAction Set(string variable)
		{
			return new LevelAction { mMode = LevelAction.Mode.VARIABLE_SET, mString = variable };
		}

		// Runs "Object/Method/args" as a LevelAction SEND_MESSAGE of an event does, and counts its calls back.
		static int[] Run(string message)
		{
			int[] calls = { 0 };
			new LevelAction(message) { EndCallback = () => calls[0]++ }.Execute(IEvent.EventMode.NORMAL, -1);
			return calls;
		}

		// A clip of six frames whose third fires this event.
		static tk2dSpriteAnimationClip Clip(string name, string eventInfo)
		{
			tk2dSpriteAnimationClip clip = tk2dSpriteAnimation.CreatePlaceholderClip(name);
			clip.frames = clip.frames.Take(6).ToArray();
			clip.frames[2].triggerEvent = true;
			clip.frames[2].eventInfo = eventInfo;
			return clip;
		}

		// Keyframes a keyable element plays in a quarter of a second.
		static KeyableElement Keys(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent;
			KeyableElement keys = go.AddComponent<KeyableElement>();
			keys.mKeyframes = new Keyframing.CustomAnimationKF { mCKF = new[] {
				new Keyframing.CustomKeyFrame { mScale = Vector3.one }, new Keyframing.CustomKeyFrame { mScale = Vector3.one }, new Keyframing.CustomKeyFrame { mRotation = new Vector3(0f, 0f, 10f), mScale = Vector3.one } } };
			return keys;
		}

		static NPC Npc(string id)
		{
			return Place<NPC>(id, n => {
				n.mID = id;
				n.mShowAid = false;
				n.gameObject.AddComponent<BoxCollider>();
			});
		}

		static T Place<T>(string name, Action<T> setup) where T : Component
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			T c = go.AddComponent<T>();
			setup(c);
			go.SetActive(true);
			return c;
		}

		static tk2dAnimatedSprite Sprite(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent;
			return go.AddComponent<tk2dAnimatedSprite>();
		}

		static InteractiveZone Zone(string id, bool visible)
		{
			return Place<InteractiveZone>(id, z => {
				z.mID = id;
				z.mShowAid = false;
				z.mStatus = z.mVisibility = visible;
				z.gameObject.AddComponent<BoxCollider>();
			});
		}
	}
}
