/*
 * Displays one player's card and can reset it to an empty slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoHolder : MonoBehaviour
{
	public GameObject mainPanel;
	public GameObject placeholderObject;

	[Space]
	public Image CarIcon;
	public Text NameText;
	public Image ratingStar;
	public Text levelText;
	public Text wins;
	public Text looses;
    public Text winLooseRate;
    public GameObject readyObject;

    public void Clear()
    {
        // The panel swap needs both objects, so a partial setup leaves visibility unchanged.
        if (placeholderObject && mainPanel)
        {
            placeholderObject.SetActive(true);
            mainPanel.SetActive(false);
        }
        // Every widget is checked, so any of them may be left unassigned.
        if(CarIcon)
            CarIcon.sprite = null;
        if(NameText)
            NameText.text = string.Empty;
        if(levelText)
            levelText.text = "0";
        if(wins)
            wins.text = "0";
        if(looses)
            looses.text = "0";
        if (winLooseRate)
            winLooseRate.text = "0.0";
        if (readyObject)
            readyObject.SetActive(false);
    }
}
