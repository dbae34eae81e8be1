using UnityEngine;

/// <summary>
/// The target is rotated while the camera stays at a fixed world-z offset from it.
/// </summary>
public class RenbeToMouseOrbit : MonoBehaviour {

	public Transform target;
	public float distance = 10.0f;
	
	public float xSpeed = 250.0f;
	public float ySpeed = 120.0f;
	public float yMinLimit = -20f;
	public float yMaxLimit = 80f;
	
	public float yOffset = 0.0f;

	public bool pinchZoom = false;  // should pinch zoom be allowed?
	public float minDistance = 5.0f;
	public int pinchSpeed = 30;
	
	private float x = 0.0f;
	private float y = 0.0f;

	private Touch touch;
	Vector3 distanceVec;
	private float _dist;

	// Use this for initialization
	void Start () {
		var angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;
		
		// Make the rigid body not change rotation
		if (GetComponent<Rigidbody>()){
			GetComponent<Rigidbody>().freezeRotation = true;
		}

		// distance is both the starting distance and the farthest zoom allowed.
		distanceVec = new Vector3(0, 0, -distance);
		_dist = distance;
	}
	
	// Update is called once per frame
	void Update () {
	}

	void LateUpdate () {
		if (target) {

			// Check touch input first, otherwise use the mouse
			if( Input.touchCount >= 1 && Input.GetTouch(0).phase == TouchPhase.Moved )
			{
				touch = Input.GetTouch(0);
				
				// Touch uses 0.005 per pixel against 0.02 per mouse-axis unit, so a 10 pixel drag
				// with xSpeed 250 adds 12.5 degrees.
				x += touch.deltaPosition.x * xSpeed * 0.005f;
				y -= touch.deltaPosition.y * ySpeed * 0.005f;
			}
			else
			{
				x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
				y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
			}
			y = ClampAngle(y, yMinLimit, yMaxLimit);
			
			// The rotation goes to the target, not to the camera.
			var rotation = Quaternion.Euler(y, -x+180.0f, 0);

			distanceVec.z = -_dist;

			Vector3 position = distanceVec + target.position;
		
			position.y += yOffset;

			target.rotation = rotation;
			transform.position = position;

			// Pinch runs after positioning, so a new distance shows on the next frame.
			if (pinchZoom && Input.touchCount >= 2) {

				Touch touch0 = Input.GetTouch(0), touch1 = Input.GetTouch(1);

				// Vector from touch0 to touch1
				Vector2 vector = touch0.position - touch1.position;
				// Vector between the last frame of touch0 and last frame of touch1
				Vector2 vectorDeltaLength = (touch0.position - touch0.deltaPosition) -
							(touch1.position - touch1.deltaPosition);

				// Change of the distance between the touches, scaled by pinchSpeed
				float changePerSecond = (vector.magnitude - vectorDeltaLength.magnitude) / pinchSpeed;

				// Spreading the fingers increases _dist, so a 60 pixel spread with pinchSpeed 30
				// adds 2. The result is then held between minDistance and distance.
				_dist += changePerSecond;

				// limit distance
				if(_dist > distance) { _dist = distance; }
				if(_dist < minDistance) { _dist = minDistance; }
			}
		}
	}

	static float ClampAngle (float angle, float min, float max) {
		// Wraps by only one turn before clamping to the pitch limits, so 400 becomes 40.
		if (angle < -360){
			angle += 360;
		}
		if (angle > 360){
			angle -= 360;
		}
		return Mathf.Clamp (angle, min, max);
	}
}
