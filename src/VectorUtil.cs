/*
 * Vector helpers for Unity: setters and adders that touch only the components passed, conversions
 * from the pointer's screen position to world or local points, and angle and rotation work on the
 * horizontal x-z plane.
 */
using UnityEngine;

public static class VectorUtil
{
  /// <summary>
  /// float.MaxValue marks a component as not given, so that exact value can never be set.
  /// Parameters come in y, x, z order, and because Vector3 is a struct the caller gets a changed
  /// copy.
  /// </summary>
  public static Vector3 set (
    this Vector3 vector,
    float y = float.MaxValue,
    float x = float.MaxValue,
    float z = float.MaxValue)
  {
    if (y != float.MaxValue) {
      vector.y = y;
    }
    if (z != float.MaxValue) {
      vector.z = z;
    }
    if (x != float.MaxValue) {
      vector.x = x;
    }
    
    return vector;
  }
  
  /// <summary>
  /// Follows the same rule as set: for example, v.add(y: 1) raises only y, by 1.
  /// </summary>
  public static Vector3 add (
    this Vector3 vector,
    float y = float.MaxValue,
    float x = float.MaxValue,
    float z = float.MaxValue)
  {
    if (y != float.MaxValue) {
      vector.y += y;
    }
    if (z != float.MaxValue) {
      vector.z += z;
    }
    if (x != float.MaxValue) {
      vector.x += x;
    }
    
    return vector;
  }
  
  public static Vector3 inputMousePosition {
    get {
      Vector3 inputPosition = Input.mousePosition;
      // A z of 0 is the distance from the camera, so a perspective camera returns its own
      // position, while an orthographic one returns the point under the pointer.
      inputPosition.z = 0;
      
      return Camera.main.ScreenToWorldPoint (inputPosition);
    }
  }
  
  public static Vector3 mousePositionFrom (Camera cam)
  {
    Vector3 inputPosition = Input.mousePosition;
    
    return cam.ScreenToWorldPoint (inputPosition);
  }
  
  public static Vector3 nguiInputPosition (GameObject go)
  {
    // Assigning to a Vector2 drops z; the world point is then mapped into go's local space.
    Vector2 inputPosition = Input.mousePosition;
    Camera cam = NGUITools.FindCameraForLayer (go.layer);
    Vector3 worldPosition = cam.ScreenToWorldPoint (inputPosition);
    
    return go.transform.worldToLocalMatrix.MultiplyPoint3x4 (worldPosition);
  }
  
  public static Vector2 toVector2 (float magnitude, float angle)
  {
    // angle is in radians: magnitude 2 at angle 0 gives (2, 0).
    return new Vector2 (Mathf.Cos (angle), Mathf.Sin (angle)) * magnitude;
  }
  
  public static Vector3 toVector3 (Vector2 vector)
  {
    // Moves the 2D y onto z, so the vector lies flat on the ground plane.
    return new Vector3 (vector.x, 0, vector.y);
  }
  
  public static float getAngle (Vector3 from, Vector3 to)
  {
    Vector3 dif = from - to;
    
    // Atan2(x, z) measures from +z toward +x, in degrees, for the direction from 'to' to 'from':
    // from (1,0,0) to the origin gives 90.
    float angle = Mathf.Atan2 (dif.x, dif.z) * Mathf.Rad2Deg;
    return angle;
  }
  
  public static Vector3 rotateAround (this Vector3 point, Vector3 pivot, float angle)
  {
    // Rotates by angle degrees about the vertical axis only.
    Quaternion rotateBy = Quaternion.Euler (0, angle, 0);
    Vector3 dir = point - pivot;
    dir = rotateBy * dir;
    dir += pivot;
    
    return dir;
  }
  
  public static bool IsEqual (Vector3 compare, Vector3 to, int precision = 4)
  {
    // Both vectors pass through MathUtil.toPrecision with the same precision before they are
    // compared.
    return MathUtil.toPrecision (compare, precision) == MathUtil.toPrecision (to, precision);
  }
}
