/*
 * Shows the place object while a Player-tagged collider is inside this trigger and hides it when
 * the collider leaves.
 */
using UnityEngine;

public class GasStationTrigger : MonoBehaviour
{
    public GameObject place;

    void Start()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            place.SetActive(true);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            place.SetActive(false);
        }
    }
}
