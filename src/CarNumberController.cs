/*
 * Sends one number string to every CarNumber in carNumbers through SetText.
 */
using UnityEngine;

public class CarNumberController : MonoBehaviour {
    public CarNumber[] carNumbers = new CarNumber[0];

    public void SetNumber(string number) {
        foreach (CarNumber cn in carNumbers) {
            cn.SetText(number);
        }
    }
 }
