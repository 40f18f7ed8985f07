/*
 * Moves the object as a free-flying camera from keyboard and mouse, locking the cursor every
 * frame. Shift and ctrl scale flySpeed while held, the movement axes and e/q translate in local
 * space by flySpeed per frame, and Escape destroys the object. Mouse movement sets target pitch
 * and yaw that SmoothDamp eases toward.
 */
using UnityEngine;

public class Freefly : MonoBehaviour {
	
	[HideInInspector]
	public bool isEnabled;
	public float flySpeed = 0.1f;
	public float accelerationAmount = 30;
	public float accelerationRatio = 3;
	public float slowDownRatio = 0.2f;
	[HideInInspector]
	public bool shift;
	[HideInInspector]
	public bool ctrl;
	private float yRotation;
	private float xRotation;
	private float currentYRotation;
	private float currentXRotation;
	private float yRotationV;
	private float xRotationV;
	private float lookSensitivity = 5f;
	private float lookSmoothDamp = .5f;
	private float oldX;
	private float oldY;
	private int maxRotation = 90;

	
	void Update () {		
		Cursor.lockState = CursorLockMode.Locked;

		// Key down multiplies and key up divides by the same ratio, so speed returns to its base
		// on release; e.g. 0.1 becomes 0.3 with shift and 0.1 again after.
		if ((Input.GetKeyDown("left shift") || Input.GetKeyDown("right shift"))){
			shift = true;
			flySpeed*=accelerationRatio;
		}
		
		if ((Input.GetKeyUp("left shift") || Input.GetKeyUp("right shift"))){
			shift = false;
			flySpeed/=accelerationRatio;
		}
		
		if ((Input.GetKeyDown("left ctrl") || Input.GetKeyDown("right ctrl"))){
			ctrl = true;
			// A ratio of 0.2 slows to a fifth; with shift and ctrl both held the factors combine,
			// e.g. 0.1*3*0.2 = 0.06.
			flySpeed*=slowDownRatio;
		}
		
		if ((Input.GetKeyUp("left ctrl") || Input.GetKeyUp("right ctrl"))){
			ctrl = false;
			flySpeed/=slowDownRatio;
		}
		
		if (Input.GetAxis ("Vertical") != 0){
			transform.Translate(Vector3.forward*flySpeed*Input.GetAxis("Vertical"));
		}
		
		if (Input.GetAxis ("Horizontal") != 0){
			transform.Translate(Vector3.right*flySpeed*Input.GetAxis("Horizontal"));
		}
		
		if (Input.GetKey("e")){
			transform.Translate(Vector3.up*flySpeed);
		}else if (Input.GetKey ("q")){
			transform.Translate(Vector3.down*flySpeed);
		}
		if (Input.GetKeyDown(KeyCode.Escape)){
			Destroy (gameObject);
		}

		if (Cursor.lockState == CursorLockMode.Locked){
			yRotation += Input.GetAxis("Mouse X") * lookSensitivity;
			xRotation -= Input.GetAxis("Mouse Y") * lookSensitivity;
			// Pitch is limited to plus or minus 90 degrees so the view cannot flip over.
			xRotation = Mathf.Clamp(xRotation, -maxRotation, maxRotation);
			
			currentXRotation = Mathf.SmoothDamp(currentXRotation, xRotation, ref xRotationV, lookSmoothDamp);
			currentYRotation = Mathf.SmoothDamp(currentYRotation, yRotation, ref yRotationV, lookSmoothDamp);
			
			// Both values drop by 360 together, keeping their gap so the smoothing does not swing
			// back a full turn.
			if (currentYRotation >= 360f && yRotation >= 360f){
				currentYRotation -= 360f;
				yRotation -= 360f;
			}
			
			transform.eulerAngles = new Vector3(currentXRotation, currentYRotation, 0);
		}
	}

}
