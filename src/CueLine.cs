/*
 * Draws the aiming guides each frame. A ball-sized sphere cast runs from the white ball along the
 * cue direction to find where the white ball would stop (the ghost position), and a marker and a
 * line are placed there. When the cast meets a ball, a second line shows where that ball goes and
 * a third shows the white ball's deflection. When it meets the table, the deflection line appears
 * only with boosterSmart. The target and ghost centre are exposed through ColliderBall and
 * HitSpehereCenter.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CueLine: MonoBehaviour
{
	private const float lineWidth = 0.05f;
	private const float maxRayDistance = 100;

	/// <summary>
	/// Maps a cushion collider's object name to the direction the ghost centre is moved from the
	/// contact point, scaled by radius in Update; unlisted names leave the centre on the contact
	/// point.
	/// </summary>
	static Dictionary<string, Vector3> EdgeToHitSphereCenterShift;

	private float radius = BallBase.RADIUS;
	private Vector3 hitPoint;
	private Vector3 hitSpehereCenter;
	
	public GameObject whiteBall;
	public Material lineMaterial;
	public GameObject BallShadowPrefab;
	public GameObject NotValidBallImage;
	public LayerMask layerMask;
	
	private LineRenderer line;
	private LineRenderer lineBall;
	private LineRenderer lineWhiteBall;
	
	private GameObject validBall;
	private GameObject notValidBall;
	/// <summary>
	/// The getter has side effects: it activates exactly one of the two markers and returns it. The
	/// marker is invalid only when a ball is targeted and the player's ball type is chosen: off the
	/// black, a ball of another type; on the black, any ball whose id isn't 8.
	/// </summary>
	private GameObject ballShadow {
		get {
			bool invalidBall = colliderBall != null && Game.game.TurnData.ballType != BallType.NOT_SELECTED;
			if (invalidBall)
			{
				BallBase ballBase = colliderBall.GetComponent<BallBase>();
				invalidBall = (!Game.game.TurnData.hitToBlack && ballBase.type != Game.game.TurnData.ballType) || (Game.game.TurnData.hitToBlack && ballBase.ballId != 8);
			}
			notValidBall.SetActive(invalidBall);
			validBall.SetActive(!invalidBall);
			return invalidBall ? notValidBall : validBall;
		}
	}
	
	private GameObject bigCue;
	private GameObject colliderBall;
	
	public Vector3 HitSpehereCenter {
		get {
			return hitSpehereCenter;
		}
	}
	
	public GameObject ColliderBall {
		get {
			return colliderBall;
		}
	}
	
	public bool boosterExtend;
	
	public bool boosterSmart;
	
	/// <summary>
	/// Fills the edge table once for the class and sets the default length of the target ball's
	/// guide line.
	/// </summary>
	static CueLine()
	{
		Dictionary<string, Vector3> initValue = new Dictionary<string, Vector3>();
		initValue.Add("Back",Vector3.right);
		initValue.Add("Front",Vector3.left);
		initValue.Add("LeftBack",Vector3.back);
		initValue.Add("LeftFront",Vector3.back);
		initValue.Add("RightBack",Vector3.forward);
		initValue.Add("RightFront",Vector3.forward);
		
		EdgeToHitSphereCenterShift = initValue;
		
		defaultProjectionLineSize = 1.5f;
	}
	
	void Awake()
	{
		// Finds the BigCue child by path; Update reads its position to get the aiming direction.
		bigCue = GameObject.Find(name + "/BigCue");
	
		validBall = Instantiate(BallShadowPrefab) as GameObject;
		notValidBall = Instantiate(NotValidBallImage) as GameObject;
		// Only the valid marker is made 30 percent opaque; the invalid one keeps its prefab
		// colour.
		Color col = validBall.renderer.material.color;
		col.a = 0.3f;
		validBall.renderer.material.color = col;
		
		#region line
		line = gameObject.AddComponent<LineRenderer>();
        initLine(line);
		line.enabled = false;
		
		#endregion	
		
		#region line_ball	
		
		lineWhiteBall = whiteBall.gameObject.GetComponent<LineRenderer>();
        // A LineRenderer already on the white ball is reused as found, without initLine.
        if (lineWhiteBall == null)
        {
            lineWhiteBall = whiteBall.gameObject.AddComponent<LineRenderer>();
			initLine(lineWhiteBall);
			lineWhiteBall.enabled = false;
        }
		#endregion
		
	}
	
	void initLine(LineRenderer _line)
	{
		// Each line gets its own material instance and exactly two points, which Update rewrites
		// every frame.
		_line.material = new Material(Shader.Find("Particles/Additive"));
        Color col = Color.white;
        col.a = 0.3f;
        _line.SetColors(col, col);
        _line.SetWidth(lineWidth, lineWidth);
        _line.SetVertexCount(2);
        _line.castShadows = false;
        _line.receiveShadows = false;
	}
	
	void OnDisable()
	{
		line.enabled = false;
		// The getter switches one marker on before this hides it; with the next line both markers
		// end up hidden.
		ballShadow.SetActive(false);
		notValidBall.SetActive(false);
		
		lineWhiteBall.enabled = false;
		
		
		// lineBall lives on the last targeted ball, so it is switched off here, not destroyed.
		if (lineBall != null && lineBall.enabled)
            lineBall.enabled = false;
		
	}
	
	void OnEnable()
	{
		line.enabled = true;
		ballShadow.SetActive(true);
		
		lineWhiteBall.enabled = true;
	}
	public void reset()
	{
		boosterExtend = false;
		boosterSmart = false;
	}
	public static float defaultProjectionLineSize;
	/// <summary>
	/// Heading in degrees on the XZ plane from from to to, measured from +Z toward +X: a difference
	/// of (1,0,0) gives 90, (0,0,1) gives 0.
	/// </summary>
	float getAngle(Vector3 from, Vector3 to)
	{
		Vector2 v1 = new Vector2(from.x, from.z);
		Vector2 v2 = new Vector2(to.x, to.z);
		Vector2 v3 = v2 - v1;
		return Mathf.Rad2Deg * Mathf.Atan2(v3.x, v3.y);
	}	

	void Update ()
	{
		// The cue sits behind the ball, so ball minus cue points along the shot; y is zeroed so
		// the cast stays level.
		Vector3 direction = whiteBall.transform.position - bigCue.transform.position;
		direction.y = 0;
		RaycastHit hitInfo = new RaycastHit();
		Ray ray = new Ray(whiteBall.transform.position, direction);
		
		line.SetPosition(0, getVectorForLineRenderer(ray.origin));
		// Cleared every frame so a miss leaves no stale target for ballShadow and the branch
		// below.
		colliderBall = null;
		if (Physics.SphereCast(ray, radius, out hitInfo, maxRayDistance, layerMask))
		{
			hitSpehereCenter = hitPoint = hitInfo.point;
			if (hitInfo.collider.gameObject.layer == LayerMask.NameToLayer("Balls"))
			{
				// Rotating the target's centre 180 degrees about the contact point mirrors it
				// through that point, giving the white ball's centre at impact: centre (2,0,0)
				// with contact (1,0,0) gives (0,0,0).
				hitSpehereCenter = rotateAroundPoint(hitInfo.collider.transform.position, hitPoint, 180);
                colliderBall = hitInfo.collider.gameObject;
				
			} else if (hitInfo.collider.gameObject.layer == LayerMask.NameToLayer("Table"))
			{
				if (EdgeToHitSphereCenterShift.ContainsKey(hitInfo.collider.gameObject.name))
				{
					hitSpehereCenter += EdgeToHitSphereCenterShift[hitInfo.collider.gameObject.name] * radius;
				}
				else
				{
					hitSpehereCenter = hitPoint;
				}
			}
		}
		else
		{
			// With nothing hit, the guide ends 100 units along the ray.
			hitSpehereCenter = hitPoint = ray.GetPoint(maxRayDistance);
		}
		// Both points are levelled to the white ball's height so the shot direction and the
		// projections below stay horizontal.
		hitSpehereCenter.y = hitPoint.y = whiteBall.transform.position.y;
		
		line.SetPosition(1, getVectorForLineRenderer(hitSpehereCenter));
	
		ballShadow.transform.position = hitSpehereCenter;
		
		Vector3 predictedReboundDir = hitSpehereCenter - whiteBall.transform.position;
		if (colliderBall != null) {										// white and frame ball
			// Switching targets turns off the previous ball's line; its LineRenderer stays on that
			// ball for reuse.
			if (lineBall != null && lineBall.gameObject != colliderBall.gameObject) {
                lineBall.enabled = false;
            }
			if (colliderBall.gameObject.GetComponent<LineRenderer>() == null)
            {
                lineBall = colliderBall.gameObject.AddComponent<LineRenderer>();
                initLine(lineBall);
            }
            else
            {
                lineBall = colliderBall.gameObject.GetComponent<LineRenderer>();
                if (!lineBall.enabled)
                    lineBall.enabled = true;
            }
			
			lineBall.SetPosition(0, getVectorForLineRenderer(colliderBall.transform.position));
			// Projecting the unit shot direction onto the contact-to-centre line gives length cos
			// of the cut angle: a full hit gives 1, a 60 degree cut 0.5, so with the default 1.5
			// the line is 0.75 long.
			Vector3 projectionDir = Vector3.Project(predictedReboundDir.normalized, (colliderBall.transform.position - hitPoint).normalized);
			Vector3 ballLineEnd = (projectionDir * (boosterExtend ? 3f : defaultProjectionLineSize)) + colliderBall.transform.position;
			lineBall.SetPosition(1, getVectorForLineRenderer(ballLineEnd));
			
			lineWhiteBall.enabled = true;
			lineWhiteBall.SetPosition(0, getVectorForLineRenderer(hitSpehereCenter));
			projectionDir.y = 2;
			// Subtracting the projection leaves the part of the shot across the target line, so
			// this line shows the white ball's deflection, longest on thin cuts.
			Vector3 cueDir = predictedReboundDir.normalized - projectionDir;
			cueDir += hitSpehereCenter;
			cueDir.y = 2;
			
			
			lineWhiteBall.SetPosition(1, getVectorForLineRenderer(cueDir));
			
			
			
		} else { 														// only white ball						
			
			if (lineBall != null) {
                lineBall.enabled = false;
            }	
			if ( boosterSmart ) {
				lineWhiteBall.enabled = true;
				lineWhiteBall.SetPosition(0, getVectorForLineRenderer(hitSpehereCenter));
				// The contact-to-ghost offset is the edge shift, so it serves as the cushion
				// normal; for an unlisted edge it is zero and Reflect returns the direction
				// unchanged.
				Vector3 normal = hitSpehereCenter - hitPoint;
				normal *= 4f;
				Vector3 reboundDir = predictedReboundDir.normalized;
				Vector3 result = Vector3.Reflect(reboundDir, normal);
				result += hitSpehereCenter;
				result.y = 2;
				lineWhiteBall.SetPosition(1, getVectorForLineRenderer(result));
			} else if (lineWhiteBall.enabled) {
				lineWhiteBall.enabled = false;
			}
			
		}
	}
		
	/// <summary>
	/// All guide points are drawn at the fixed height 3, replacing any y passed in.
	/// </summary>
	public Vector3 getVectorForLineRenderer(Vector3 _vector) {	
		Vector3 v = _vector;
		v.y = 3;
		return v;
	}
	
	/// <summary>
	/// Turns point about a vertical axis through pivot by angle degrees; at 180 the x and z offsets
	/// flip and y is kept.
	/// </summary>
	public Vector3 rotateAroundPoint(Vector3 point, Vector3 pivot, float angle)
	{
		Quaternion q = Quaternion.Euler(0, angle, 0);
		Vector3 dir = point - pivot;
		dir = q * dir;
		dir = dir + pivot;
		return dir;
	}
}
