/*
 * Checks the main menu buttons and replays the sample session from the project README as game
 * commands.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest {
	[Fact]
	public void MenuButtonsLoadTheirScenesThroughTheLoadingScene () {
		Load (Constants.MENU_SCENE);
		Do ("press Garage");
		Assert.Equal (Constants.LOADING_SCENE, Scene);
		Host.Run (2);
		Assert.Equal (Constants.GARAGE_SCENE, Scene);
		Load (Constants.MENU_SCENE);
		Do ("press Rate");
		// Rate opens the store URL held by AdsManager. Exit quits only after the confirm button.
		Assert.Equal (AdsManager.Instance.MarketUrl, Application.LastOpenedUrl);
		Do ("press Exit");
		Do ("press ExitOk");
		Assert.True (Application.QuitRequested);
	}
}

public class ReadmeTests : GameTest {
	[Fact]
	public void ReadmeSessionEarnsCoinsBuysTheSedanAndReturnsToTheMenu () {
		// Walks up from the test binaries' folder until it reaches a directory that holds
		// README.md.
		var dir = new DirectoryInfo (System.AppDomain.CurrentDomain.BaseDirectory);
		while (!File.Exists (Path.Combine (dir.FullName, "README.md"))) dir = dir.Parent;
		// Takes the indented lines starting three lines after the "A sample session" heading, up
		// to the first line without that indent.
		var session = File.ReadAllLines (Path.Combine (dir.FullName, "README.md")).SkipWhile (l => !l.StartsWith ("A sample session")).Skip (3).TakeWhile (l => l.StartsWith ("    "));
		Game.Start ();
		// Runs each line as a command, skipping quit so that the final scene can still be checked.
		foreach (var line in session.Select (l => l.Trim ()).Where (l => l != "quit")) Do (line);
		Assert.Equal (Constants.MENU_SCENE, Scene);
		Assert.Equal ("2000", Named ("MoneyText").GetComponent<UnityEngine.UI.Text> ().text);
		Assert.True (ContentSettings.Instance.FindCarById ("sedan").Available);
	}
}
