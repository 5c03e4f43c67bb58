using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TextTests
	{
		static void Point(float x)
		{
			Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(x, 0f, 0f)));
			Engine.Run(0.5f);
		}

		// Job 24: the level's texts (text/<lang>/0_1.xml, 1.txt) in English, then in Spanish once the language is switched
		// while playing: the door's hover name, and a sign (TextMeshUpdater) shown by an event and closed with a click. The
		// note (NoteController) reads its text the same way: RoomTests.Note.
		[Fact]
		public void TextsFollowTheLanguageSwitchedWhilePlaying()
		{
			TextMeshUpdater sign = null;
			List<string> lines = MenuTests.Start("opening", null, null, level => {
				ActionTests.Place<InteractiveZone>("Door", new Vector3(400f, 0f, 50f), z => {
					z.gameObject.layer = LayerMask.NameToLayer("IZone");
					z.gameObject.AddComponent<BoxCollider>().size = new Vector3(100f, 200f, 1f);
					z.mID = "door";
					z.mHoverPhrase = 101;
				});
				sign = ActionTests.Place<TextMeshUpdater>("Sign", Vector3.zero, s => {
					s.mTextMeshA = Host.Scenes.Add<tk2dTextMesh>("Front", s.transform);
					s.mTextMeshB = Host.Scenes.Add<tk2dTextMesh>("Back", s.transform);
					s.mTextID_A = -101001;
					s.mTextID_B = -101002;
				});
			});
			Engine.Run(1f);
			Point(400f);
			Point(0f);
			string signEnglish = sign.mTextMeshA.text;

			LanguageManager.SSetTextLanguageString("es");
			Point(400f);
			new LevelAction("Sign/ShowNote").Execute(IEvent.EventMode.NORMAL, 0);
			Engine.Run(1.5f);
			string signSpanish = sign.mTextMeshB.text;
			Input.SetMouseButton(0, true);
			Engine.Frame();
			Input.SetMouseButton(0, false);
			bool closed = !sign.mTextMeshA.renderer.enabled;
			LanguageManager.sInstance = null;

			Assert.Equal("Monday again. Nothing good ever starts on a Monday.", signEnglish);
			Assert.InRange(lines.IndexOf("text: Door"), 0, lines.IndexOf("text: Puerta"));
			Assert.Equal("La historia de Randal empieza un lunes por la mañana.", signSpanish);
			Assert.True(closed);
		}

		// A phrase id names its text table, text/<lang>/<monday>_<level>: the first digit is the Monday (0 for the negative
		// ids of the opening), the next two the level; 10 starts the four-digit inventory (1003) and metro map (1004)
		// levels, and the alarm's 1001 reads level 0. Monday 9 holds the inventory and the descriptions.
		[Theory]
		[InlineData(-101001, "0_1")]
		[InlineData(2050003, "2_5")]
		[InlineData(9100301, "9_1003")]
		[InlineData(1100401, "1_1004")]
		[InlineData(3100101, "3_0")]
		public void PhraseIdsNameTheirTextTable(long id, string table)
		{
			World.Start();
			XMLTextReader.ClearInstances();
			string path = "text/" + LanguageManager.SGetTextLanguageString() + "/" + table;
			Resources.Register(path, new TextAsset("<frases><frase><id>" + id + "</id><codigo>c</codigo><texto>" + path + "</texto></frase></frases>"));

			Assert.Equal(path, XMLTextReader.GetPhrase(id).mText);
			Assert.Equal("", XMLTextReader.GetPhrase(id + 1).mText);
		}

		// Languages come from "languages" (name, text code, voice code): a text language without its own voices speaks
		// the voice language it names; an unknown system language or code reads English; a code that the list doesn't
		// offer leaves the language as it was.
		[Fact]
		public void LanguageFallbacks()
		{
			World.Start();
			Resources.Register("languages", new TextAsset("English,en,en;Deutsch,de,en;Español,es,es"));
			LanguageManager.sInstance = null;
			LanguageManager.ChangeLanguage("de");
			string[] german = { LanguageManager.SGetTextLanguageString(), LanguageManager.SGetAudioLanguageString() };
			LanguageManager.SSetTextLanguageString("fr");
			LanguageManager.SSetAudioLanguageString("de");
			string[] unoffered = { LanguageManager.SGetTextLanguageString(), LanguageManager.SGetAudioLanguageString() };
			LanguageManager.ChangeLanguage("xx");
			string unknownCode = LanguageManager.SGetTextLanguageString();
			new LanguageManager(SystemLanguage.Unknown);
			string[] unknownSystem = { LanguageManager.SGetTextLanguageString(), LanguageManager.SGetAudioLanguageString() };
			LanguageManager.sInstance = null;

			Assert.Equal(new[] { "de", "en" }, german);
			Assert.Equal(new[] { "de", "en" }, unoffered);
			Assert.Equal("en", unknownCode);
			Assert.Equal(new[] { "en", "en" }, unknownSystem);
		}
	}
}
