/*
 * Records a ball's id and its x and z position, either given directly or read from a BallBase's
 * Transform; no height is kept.
 */
using UnityEngine;
public class BallPositionData
{
  public int ballId;
  public float x;
  public float z;
  
  public BallPositionData ()
  {
  }
  public BallPositionData (int ballId, float x, float z)
  {
    this.ballId = ballId;
    this.x = x;
    this.z = z;
  }
  /// <summary>
  /// Reads the world position of the ball's Transform and keeps only the ground-plane x and z.
  /// </summary>
  public BallPositionData (BallBase ball)
  {
    ballId = ball.ballId;
    x = ball.GetComponent<Transform>().position.x;
    z = ball.GetComponent<Transform>().position.z;
  }
  public override string ToString ()
  {
    return string.Format ("id:{0},x:{1},z:{2}", ballId, x, z);
  }
}
