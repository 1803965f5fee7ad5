/*
 * Extends splineMove so that, after each tween is built, the Animator float parameter named by
 * animationTag is set to the current speed.
 */
using SWS;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorSplineMove : splineMove {
  #region Variables

  private Animator animator;
  [Space]
  public string animationTag = "speed";

  #endregion

  #region Main Methods

  protected override void Start() {
    base.Start();

    animator = GetComponent<Animator>();
  }

  protected override void CreateTween() {
    base.CreateTween();

    animator.SetFloat(animationTag, speed);
  }

  #endregion
}
