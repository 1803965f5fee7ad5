/*
 * Turns refuelling on for a Player-tagged collider's parent Gasoline while it is inside this
 * trigger, and off when it leaves.
 */
using UnityEngine;

public class GasStationPlace : MonoBehaviour
{

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            other.GetComponentInParent<Gasoline>().Refueling = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            other.GetComponentInParent<Gasoline>().Refueling = false;
        }
    }

}
