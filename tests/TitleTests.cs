/*
 * Checks the title screen and class choice: menu music and page links, clearing a saved class
 * after confirmation, Start and Escape routing, and the defaults saved for a new fighter.
 */
using UnityEngine;
using Xunit;

public class TitleTests : Play {
	[Fact]
	public void TitlePlaysMenuMusicOpensPagesAndStartsANewGame() {
		Assert.Contains("music: Main Menu (volume 0.70)", Run("show"));
		Assert.Equal("Get PRO!", Text("Shared_Btn_Label"));
		// Each button logs the page it would open; without a saved class the characters are not
		// shown, and Start leads to class choice.
		Run("click Shared_Btn", "click Credit_Publisher", "click Credit_Studio", "click Credit_Artist");
		Assert.Contains("open URL: https://play.google.com/store/apps/details?id=YOUR_PRO_APP_ID", Output.ToString());
		Assert.Contains("open URL: http://www.publisher.example", Output.ToString());
		Assert.Contains("open URL: http://www.studio.example", Output.ToString());
		Assert.Contains("open URL: http://artist.example/", Output.ToString());
		Assert.Null(GameObject.Find("ShowChars"));
		Run("click Start");
		Assert.Equal("Characters", Application.loadedLevelName);
	}

	[Fact]
	public void ClearAsksThenDeletesTheClassAndHidesTheCharacters() {
		NewGame("Ronin");
		Run("key Escape");
		Assert.Equal("TitleScreen", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("ShowChars"));
		Run("click Clear", "click Cancel");
		Assert.Null(GameObject.Find("ConfirmationWindow"));
		Assert.True(PlayerPrefs.HasKey("Class"));
		// Confirm deletes the class at once, but the characters take about half a second more to
		// disappear.
		Run("click Clear", "click Confirm", "wait 0.2");
		Assert.False(PlayerPrefs.HasKey("Class"));
		Assert.NotNull(GameObject.Find("ShowChars"));
		Run("wait 0.5");
		Assert.Null(GameObject.Find("ShowChars"));
		Run("click Start");
		Assert.Equal("Characters", Application.loadedLevelName);
	}

	[Fact]
	public void StartWithASavedClassGoesToTheStatScreenAndEscapeQuits() {
		NewGame("Shinobi");
		Restart();
		Run("click Start");
		Assert.Equal("StatScreen", Application.loadedLevelName);
		// The first Escape leaves the stat screen for the title, and the second asks the engine to
		// quit.
		Run("key Escape", "key Escape");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void ChoosingAClassSavesTheNewGameDefaultsWithItsStats() {
		// Gold set beforehand does not carry over: the new game starts at 50 with the chosen
		// class's stats.
		GlobalData.Gold = 999;
		NewGame("Kannushi");
		Assert.Equal("StatScreen", Application.loadedLevelName);
		Assert.Equal("Kannushi", PlayerPrefs.GetString("Class"));
		Assert.Equal(50, PlayerPrefs.GetInt("Gold"));
		Assert.Equal(1, PlayerPrefs.GetInt("Level"));
		Assert.Equal(1, PlayerPrefs.GetInt("WeaponLvl"));
		Assert.Equal(110f, PlayerPrefs.GetFloat("Hitpoints"));
		Assert.Equal(8f, PlayerPrefs.GetFloat("Damage"));
		Assert.Equal(5, GlobalData.SelectedLevel);
		Assert.Equal("Kyonshi", Text("Class_Lbl"));
	}
}
