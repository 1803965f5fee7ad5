/*
 * Uses its sphere trigger to track an enterable car within interactiveRadius and lets the player
 * enter or leave it. OnTriggerStay refreshes carNear each physics step from AvailableToEnter, and
 * OnTriggerExit clears it. EnterCarNear and ExitCar act on whatever car is stored.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class PlayerController : MonoBehaviour
{
    public bool IsPlayerCarNear { get; internal set; }
    public RCC_EnterExitCar carNear { get; internal set; }

    public float interactiveRadius = 5f;

    [Header("Ineractive")]
    public LayerMask interactiveLayer = ~1;
    [Header("Car")]
    public LayerMask carLayer = ~1;

    private void OnEnable()
    {
        // Applied on enable so the inspector radius and trigger mode take effect without editing
        // the collider.
        GetComponent<SphereCollider>().radius = interactiveRadius;
        GetComponent<SphereCollider>().isTrigger = true;
    }

    private void OnTriggerStay(Collider c)
    {
        if (Utilities.IsMaskContainsLayer(interactiveLayer, c.gameObject.layer))
        {
            
        }

        if (Utilities.IsMaskContainsLayer(carLayer, c.gameObject.layer))
        {
            RCC_EnterExitCar carEnterExit = c.GetComponentInParent<RCC_EnterExitCar>();
            if (carEnterExit)
            {
                IsPlayerCarNear = carEnterExit.AvailableToEnter;
                this.carNear = carEnterExit.AvailableToEnter ? carEnterExit : null;
            }
        }
    }

    private void OnTriggerExit(Collider c)
    {
        if (Utilities.IsMaskContainsLayer(interactiveLayer, c.gameObject.layer))
        {
            
        }

        if (Utilities.IsMaskContainsLayer(carLayer, c.gameObject.layer))
        {
            // Clears on any car-layer exit; a car still overlapping sets it again on its next stay
            // callback.
            IsPlayerCarNear = false;
            this.carNear = null;
        }
    }

    public void EnterCarNear()
    {
        if (carNear)
        {
            carNear.Enter(gameObject);
        }
    }

    public void ExitCar()
    {
        if (carNear)
        {
            carNear.Exit();
        }
    }


    void Update()
    {
    }
}
