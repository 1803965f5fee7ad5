/*
 * On enable, keeps this object active only while the car with carId is not yet available, or when
 * showAnyway is set; an unknown id counts as available.
 */
using UnityEngine;

public class CarUnlockTrigger : MonoBehaviour {

    public string carId;
    public bool showAnyway;

    private void OnEnable() {
        ContentSettings.CarState cs = ContentSettings.Instance.FindCarById(carId);

        bool display = true;

        if(cs != null) {
            display = cs.Available;
        }

        gameObject.SetActive(!display || showAnyway);
    }

    public void MakeCarAvailable() {
        ContentSettings.CarState cs = ContentSettings.Instance.FindCarById(carId);

        if(cs != null) {
            cs.Available = true;
        }
    }

}
