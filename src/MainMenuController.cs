/*
 * Handles the main menu. Awake caches the content settings, publishes the admin flag and stamps
 * the first launch time. Each button then loads a scene through SceneLoader, opens a store,
 * developer or social URL, or shows or confirms the exit panel.
 */
using RALNEDEX;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    #region Levels
    public OGScene playLevel;
    public OGScene freeRideLevel;
    public OGScene garageLevel;
    #endregion
    
    #region Panels
    public GameObject menuPanel;
    public GameObject loadingLbl;

    public GameObject exitPanel;

    #endregion

    #region Social Links

    public string vkLink;
    public string fbLink;

    #endregion

    #region AI
    private ContentSettings carSettings;
    #endregion

    #region TryOurGame Button
    [Space]
    public bool isAdmin;
    public GameObject btnTryOurGames;
    #endregion

    #region ctor
    private void Awake()
    {
        carSettings = ContentSettings.Instance;

        // PlayerInfo.IsAdmin is overwritten from this inspector flag every time the menu wakes.
        PlayerInfo.IsAdmin = isAdmin;
        // Zero means the stamp was never set, so it is written only on the first launch, as UTC
        // DateTime ticks.
        if(PlayerInfo.FirstLaunchDate==0)
        {
            PlayerInfo.FirstLaunchDate = DateTime.UtcNow.Ticks;
        }
    }
    #endregion

    #region btn-actions
    public void OnBtnPlay()
    {
        SceneLoader.LoadScene(playLevel, true, true);
    }

    public void OnBtnMore()
    {
        Application.OpenURL(AdsManager.Instance.DeveloperProfileUrl);
    }

    public void OnBtnRate()
    {
        Application.OpenURL(AdsManager.Instance.MarketUrl);
    }

    public void OnBtnGarage()
    {
        SceneLoader.LoadScene(garageLevel, true, true);
    }

    public void OnBtnExit()
    {
        exitPanel.SetActive(true);
    }

    /// <summary>
    /// Quits only from the exit panel's confirm button; OnBtnExit just shows the panel.
    /// </summary>
    public void OnBtnExitOk()
    {
        Application.Quit();
    }

    public void OnBtnExitTryOurGames()
    {
        Application.OpenURL(AdsManager.Instance.DeveloperProfileUrl);
    }

    public void OnBtnFreeRide()
    {
        SceneLoader.LoadScene(freeRideLevel, true, true);
    }

    public void OnBtnVk()
    {
        // An empty link only logs a message and opens nothing.
        if (vkLink != string.Empty && !vkLink.Equals(string.Empty))
        {
            Application.OpenURL(vkLink);
        }
        else
            Debug.Log("Social Group Link not defined");
    }

    public void OnBtnFb()
    {
        if (fbLink != string.Empty && !fbLink.Equals(string.Empty))
        {
            Application.OpenURL(fbLink);
        }
        else
            Debug.Log("Social Group Link not defined");
    }
    #endregion

    private void LoadingScreen()
    {
        // Swaps the menu panel for the loading label.
        menuPanel.SetActive(false);
        loadingLbl.SetActive(true);
    }
}
