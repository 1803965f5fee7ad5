/*
 * Has no behaviour. It only marks the objects that TrunkController finds and toggles as trunk
 * items.
 */
using UnityEngine;

public class TrunkItem : MonoBehaviour
{

}
