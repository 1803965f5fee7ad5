// Plain stand-in for the waypoint-movement package (namespace SWS), written from the scripts' calls.
using System.Collections;
using UnityEngine;

namespace SWS {
	// The scripts only set speed and hook Start and CreateTween, so no path is followed here.
	public class splineMove : MonoBehaviour {
		public float speed = 5f;

		// The tween is built one frame later, after subclasses finish their own Start.
		protected virtual void Start() {
			StartCoroutine(CreateTweenNextFrame());
		}

		IEnumerator CreateTweenNextFrame() {
			yield return null;
			CreateTween();
		}

		protected virtual void CreateTween() { }
	}
}
