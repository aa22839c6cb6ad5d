/*
 * Checks that the language lookup gives the chosen locale's text when forced, the English text for
 * an unknown system language, and "!!" for index 450.
 */
using UnityEngine;
using Xunit;

public class LanguageTest : GameTest
{
	[Fact]
	public void TheLanguageFileGivesTheChosenColumn()
	{
		Boot();
		Assert.Equal("Quick Race", LanguageHandler.GetText(0));

		LanguageHandler.forceLocale = true;
		LanguageHandler.debugLocale = SystemLanguage.French;
		LanguageHandler.InitLanguage();
		Assert.Equal("Course rapide", LanguageHandler.GetText(0));

		LanguageHandler.forceLocale = false;
		Application.systemLanguage = SystemLanguage.Unknown;
		LanguageHandler.InitLanguage();
		Assert.Equal("Career", LanguageHandler.GetText(1));
		Assert.Equal("!!", LanguageHandler.GetText(450));
		// debugLocale is a static of LanguageHandler, so it is set back here for the tests that
		// follow.
		LanguageHandler.debugLocale = 0;
	}
}
