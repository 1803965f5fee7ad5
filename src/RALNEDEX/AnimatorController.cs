/*
 * Thin wrapper that lets inspector events drive the required Animator: SetStage writes the integer
 * parameter named by animationTag, and InvokeTrigger fires a trigger by name.
 */
using UnityEngine;

namespace RALNEDEX
{
	[RequireComponent(typeof(Animator))]
	public class AnimatorController : MonoBehaviour
	{
		private Animator animator;
		public string animationTag = "stage";

		// Use this for initialization
		void Awake ()
		{
			animator = GetComponent<Animator> ();
		}

		public void SetStage (int number)
		{
			animator.SetInteger (animationTag, number);
		}

		public void InvokeTrigger(string name)
		{
			animator.SetTrigger (Animator.StringToHash (name));
		}
	}
}
