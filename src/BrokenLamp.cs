/*
 * Makes a lamp flicker: it switches all child objects off and on twice with random pauses of up to
 * 0.2 seconds, then leaves them on for 1 to 5 seconds, and repeats for as long as the coroutine
 * runs.
 */
using UnityEngine;
using System.Collections;

public class BrokenLamp : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		// Started by name, so StopCoroutine("Blinking") can end it.
		StartCoroutine ("Blinking");
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	IEnumerator Blinking()
	{
		while(true)
		{
			foreach (Transform child in transform) {
				child.gameObject.SetActive(false);
			}
			yield return new WaitForSeconds(Random.Range(0.0f, 0.2f));
			
			foreach (Transform child in transform) {
				child.gameObject.SetActive(true);
			}
			yield return new WaitForSeconds(Random.Range(0.0f, 0.2f));
			
			foreach (Transform child in transform) {
				child.gameObject.SetActive(false);
			}
			yield return new WaitForSeconds(Random.Range(0.0f, 0.2f));
			
			foreach (Transform child in transform) {
				child.gameObject.SetActive(true);
			}
			yield return new WaitForSeconds(Random.Range(1.0f, 5.0f));
		}
	}
}
