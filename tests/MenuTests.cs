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
		Assert.Equal (AdsManager.Instance.MarketUrl, Application.LastOpenedUrl);
		Do ("press Exit");
		Do ("press ExitOk");
		Assert.True (Application.QuitRequested);
	}
}
