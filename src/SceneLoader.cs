using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Goes from one scene to another. showAds asks AdsManager for the loading interstitial first;
/// throughLoadingScene goes through the loading scene, whose LevelLoader (readLevelFromPrefs)
/// loads the scene named under Constants.SCENE_TO_LOAD_PREF; otherwise the scene loads directly.
/// </summary>
public static class SceneLoader
{
    public static void LoadScene(OGScene scene, bool showAds, bool throughLoadingScene)
    {
        LoadScene(SceneName(scene), showAds, throughLoadingScene);
    }

    /// <summary>
    /// Only the active scene's name is known by build index (restarting a level); any other index
    /// has no name to hand to the loading scene, so it loads directly.
    /// </summary>
    public static void LoadScene(int buildIndex, bool showAds, bool throughLoadingScene)
    {
        Scene active = SceneManager.GetActiveScene();
        if (active.buildIndex == buildIndex)
        {
            LoadScene(active.name, showAds, throughLoadingScene);
            return;
        }
        ShowAds(showAds);
        SceneManager.LoadScene(buildIndex);
    }

    public static void LoadScene(string sceneName, bool showAds, bool throughLoadingScene)
    {
        ShowAds(showAds);
        if (throughLoadingScene)
        {
            PlayerPrefs.SetString(Constants.SCENE_TO_LOAD_PREF, sceneName);
            SceneManager.LoadScene(Constants.LOADING_SCENE);
        }
        else
        {
            SceneManager.LoadScene(sceneName);
        }
    }

    static void ShowAds(bool showAds)
    {
        if (showAds && AdsManager.Instance)
        {
            AdsManager.Instance.ShowAds(AdsManager.Location.Loading);
        }
    }

    static string SceneName(OGScene scene)
    {
        switch (scene)
        {
            case OGScene.MENU: return Constants.MENU_SCENE;
            case OGScene.GARAGE: return Constants.GARAGE_SCENE;
            case OGScene.SELECT_LEVEL: return Constants.SELECT_LEVEL_SCENE;
            case OGScene.LEVEL: return Constants.LEVEL_SCENE;
            default: return Constants.FREE_RIDE_SCENE;
        }
    }
}
