// Stand-in for DOTween: each tween puts the transform at its end value at once.
using System;
using UnityEngine;

namespace DG.Tweening
{
  public enum AxisConstraint { None, X, Y, Z }

  public static class ShortcutExtensions
  {
    public static void DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration) =>
      target.position = endValue;

    public static void DORotate(this Transform target, Vector3 endValue, float duration) =>
      target.rotation = Quaternion.Euler(endValue);

    // Turns about the Y axis only, the one constraint that is asked for.
    public static void DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint)
    {
      var direction = towards - target.position;
      target.rotation = Quaternion.Euler(new Vector3(0, MathF.Atan2(direction.x, direction.z) * 180 / MathF.PI, 0));
    }
  }
}
