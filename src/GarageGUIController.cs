/*
 * Switches garage UI objects on and off for car selection, car purchase and part purchase, and
 * writes the price, money and message texts. Its only state is the money text's original colour,
 * which ShowMoney with a colour restores after a one-second flash.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using RALNEDEX;

public class GarageGUIController : MonoBehaviour
{

    public Text message;
    public GameObject selectBtn;
    public GameObject selectLbl;
    public GameObject priceLbl;
    public GameObject buyBtn;
    public GameObject lockIcon;
    public Text moneyTxt;
    public GameObject dialogBuying;
    public GameObject dialogBuyingPart;
    public GameObject dialogNoMoney;
    public GameObject dialogFreeCoins;
    public GameObject dialogShowVideo;
    public GameObject dialogTimeRemain;
    public GameObject dialogNoConnection;
    public GameObject dialogNoVideo;

    public GameObject partPriceLbl;
    public GameObject partBuyBtn;
    public GameObject partInstalledLbl;

    private string prefacePrice = "price : ";


    /// <summary>
    /// A locked car shows price, buy button and lock icon and hides Select; the selected label is
    /// hidden either way.
    /// </summary>
    public void CarLocked(bool locked)
    {
        selectBtn.SetActive(!locked);
        selectLbl.SetActive(false);
        priceLbl.SetActive(locked);
        buyBtn.SetActive(locked);
        lockIcon.SetActive(locked);
    }

    /// <summary>
    /// Prefixes the price, e.g. 1500 becomes "price : 1500".
    /// </summary>
    public void SetPrice(int price)
    {
        priceLbl.GetComponent<Text>().text = prefacePrice + price;
    }

    public void CarSelected(bool selected)
    {

        // Select and the selected label are always shown opposite each other.
        selectBtn.SetActive(!selected);
        selectLbl.SetActive(selected);
    }

    public void ShowDialogNoVideo()
    {
        dialogNoVideo.SetActive(true);
    }

    public void ShowDialogFreeCoins()
    {
        dialogFreeCoins.SetActive(true);
    }

    public void ShowMoney(string message)
    {
        moneyTxt.text = message;
    }

    public void ShowMoney(string message, Color clr)
    {
        moneyTxt.text = message;
        // Started by name so StopCoroutine("ChangeColor") could stop it.
        StartCoroutine("ChangeColor", clr);
    }

    /// <summary>
    /// The money text's own colour, taken before its first flash, so that overlapping flashes
    /// restore it.
    /// </summary>
    Color? moneyColor;

    /// <summary>
    /// Sets the flash colour for one second, then restores the saved colour.
    /// </summary>
    IEnumerator ChangeColor(Color clr)
    {
        if (moneyColor == null)
            moneyColor = moneyTxt.color;
        moneyTxt.color = clr;
        yield return new WaitForSeconds(1);
        moneyTxt.color = moneyColor.Value;
    }

    public void DisabledAll()
    {
        selectBtn.SetActive(false);
        selectLbl.SetActive(false);
        priceLbl.SetActive(false);
        buyBtn.SetActive(false);
        lockIcon.SetActive(false);
    }

    /// <summary>
    /// Shows price and buy button for a part and hides the installed label; ShowInstalled does the
    /// opposite.
    /// </summary>
    public void ShowPartPrice(string price)
    {
        partPriceLbl.SetActive(true);
        partPriceLbl.GetComponent<Text>().text = prefacePrice + price;
        partBuyBtn.SetActive(true);
        partInstalledLbl.SetActive(false);
    }

    public void ShowInstalled()
    {
        partPriceLbl.SetActive(false);
        partBuyBtn.SetActive(false);
        partInstalledLbl.SetActive(true);
    }

    public void ShowMessage(string msg)
    {
        message.text = msg;
    }
}
