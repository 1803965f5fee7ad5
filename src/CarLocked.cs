/*
 * Plain data holder for a car's locked flag, price and index; the class has no logic of its own.
 */
using UnityEngine;

public class CarLocked : MonoBehaviour
{
	public bool carLocked;
	public int carPrice;
	public int carIndex;
}
