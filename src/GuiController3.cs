/*
 * Drives the in-game HUD. Start finds the GameController3 on the same object and caches its car
 * controller. Each OnGUI pass recolors the light and indicator buttons from the car's state, swaps
 * the gear sprite and writes the Photon room player count. Pause swaps the pause button for the
 * pause panel, and the ShowPopup overloads fill and open a shared popup.
 */
using UnityEngine;
using UnityEngine.UI;

using RALNEDEX;

public class GuiController3 : MonoBehaviour {

    #region Vars
    GameController3 gameController;
	RCC_CarControllerV3 carController;
	PlayerController playerController;
	public GameObject btnPause;
	public GameObject pauseGui;
    public GameObject resetBtn;

    public GameObject sirenBtn;

    public Image emergencyBtn;
    public Image leftLightBtn;
    public Image rightLightBtn;
    public Image frontLightBtn;

    [Space]
    public Color emergencyBtnColor = new Color();
    public Color turnLightBtnColor = new Color();
    public Color frontLightBtnColor = new Color();
    public Color inactiveBtnColor = new Color();

    [Space]
    public Image btnGears;
    public Sprite driveGearSprite;
    public Sprite reverseGearSprite;
    
    [Space]
    private GameObject popup = null;

    public Text playersCountText;
    #endregion

    #region HUD


    [Space]
    public GameObject selectControlGui = null;

    public Transform gasIndicator = null;
    public Image gasLevel;

    public GameObject refuelWithCansDialog;
    public GameObject noConnectionDialog;
    public GameObject noVideoDialog;

    public GameObject helpWhenFuelEnded;
    

    [Space]
    public GameObject popupObject;
    public Image popupImage;
    #endregion
    [Space]
    public string playersTextFormat = "players around : {0}";

    #region Pause
    /// <summary>
    /// After each call exactly one of the pause button and the pause panel is active.
    /// </summary>
    public void Pause(bool pause)
    {
        btnPause.SetActive(!pause);
        pauseGui.SetActive(pause);
	}
    #endregion

    #region ctor
    void Start ()
    {
        if (selectControlGui)
            selectControlGui.SetActive(true);

        sirenBtn.SetActive(false);

        gameController = GetComponent<GameController3>();
        // Cached once here; OnGUI skips the car-driven buttons while this is null.
        carController = gameController.carController;

        playerController = FindObjectOfType<PlayerController>();
	}
    #endregion

    void OnGUI()
    {
        if (carController)
        {
            frontLightBtn.color = carController.highBeamHeadLightsOn ? frontLightBtnColor : inactiveBtnColor;

            // Only the All state lights the emergency button; Left and Right each light just their
            // own turn button.
            emergencyBtn.color = carController.indicatorsOn == RCC_CarControllerV3.IndicatorsOn.All ? emergencyBtnColor : inactiveBtnColor;
            leftLightBtn.color = carController.indicatorsOn == RCC_CarControllerV3.IndicatorsOn.Left ? turnLightBtnColor : inactiveBtnColor;
            rightLightBtn.color = gameController.carController.indicatorsOn == RCC_CarControllerV3.IndicatorsOn.Right ? turnLightBtnColor : inactiveBtnColor;

            // With auto reverse on, the gear sprite is left as is, and direction values other than
            // 1 and -1 also leave it.
            if (!carController.autoReverse)
            {
                switch (carController.direction)
                {
                    case 1:
                        btnGears.sprite = driveGearSprite;
                        break;
                    case -1:
                        btnGears.sprite = reverseGearSprite;
                        break;
                }
            }
        }

        if (PhotonNetwork.connected && PhotonNetwork.inRoom)
        {
            // One is subtracted from the room's count, so a room of 4 shows 3.
            playersCountText.text = string.Format(playersTextFormat, PhotonNetwork.room.playerCount -1);
        }
        else
        {
            // Outside a room the label is cleared instead of keeping a stale count.
            playersCountText.text = string.Empty;
        }
    }


    /// <summary>
    /// Shows the message in the Text under popupObject, the popup that the sprite overload shows,
    /// also while it is hidden.
    /// </summary>
    public void ShowPopup(string message)
    {
        Text popupText = popupObject.GetComponentInChildren<Text>(true);
        // If no Text is found, the message is dropped but the popup still opens.
        if (popupText)
            popupText.text = message;

        popupObject.SetActive(true);
    }

    /// <summary>
    /// Sets only the image, so text from an earlier string call stays in the popup.
    /// </summary>
    public void ShowPopup(Sprite sprite)
    {
        popupImage.sprite = sprite;
        popupObject.SetActive(true);
    }
}
