using UnityEngine;

public class BringToTop : MonoBehaviour
{
	// Use this for initialization
	void OnEnable ()
	{
		// Being the last sibling draws this UI element above its siblings each time it is enabled.
		transform.SetAsLastSibling ();
	}

	// Update is called once per frame
	void Update ()
	{

	}
}
