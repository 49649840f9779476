/*
 * Switching the language changes what Language.Get returns, calls OnLanguageSwitch on an ILocalize
 * component that already exists, and runs the callback before SwitchLanguage returns. Under a
 * language that lacks a key, Get gives the English text, and for an unknown key it gives the key
 * itself.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LanguageTests : Frames
	{
		private class LocalizedText : MonoBehaviour, ILocalize
		{
			public string Text;

			public void OnLanguageSwitch()
			{
				Text = Language.Get("TimerFormat.Days", "Common");
			}
		}

		[Fact]
		public void LanguageChangeReachesTheTextsAndTheLocalizedComponents()
		{
			LocalizationUtils.SwitchLanguage("EN", null);
			Assert.Equal("{0}d {1}h", Language.Get("TimerFormat.Days", "Common"));
			// The component is created before the switch, so its text can only come from the
			// switch's call to OnLanguageSwitch.
			var component = new GameObject("text").AddComponent<LocalizedText>();
			bool done = false;

			LocalizationUtils.SwitchLanguage("RU", () => done = true);

			Assert.True(done);
			Assert.Equal(LanguageCode.RU, Language.CurrentLanguage());
			Assert.Equal("{0}д {1}ч", Language.Get("TimerFormat.Days", "Common"));
			Assert.Equal("{0}д {1}ч", component.Text);
		}

		[Fact]
		public void MissingKeyFallsBackToEnglishThenToTheKey()
		{
			LocalizationUtils.SwitchLanguage("EN", null);
			string english = Language.Get("PopupTitle.LevelSeq", "Match3");

			LocalizationUtils.SwitchLanguage("AR", null);

			Assert.Equal("Level {0} of {1}", english);
			Assert.Equal(english, Language.Get("PopupTitle.LevelSeq", "Match3"));
			Assert.Equal("No.Such.Key", Language.Get("No.Such.Key", "Common"));
		}
	}
}
