/*
 * Drives a wandering rabbit on a CharacterController, acting only while the cursor is locked and
 * otherwise freezing its walk animation. On the ground it counts time toward a random jumptime,
 * then hops up and along its local negative x; in the air it falls under gravity. While no
 * animation plays it turns toward toRotate, which a random roll now and then replaces. Entity sets
 * jumptime to zero to make a hit rabbit hop.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class Bunny : MonoBehaviour {
	private float WaitTime;
	[HideInInspector]
	public float jumptime;
	private Vector3 moveDirection = Vector3.zero;
	public float toRotate = 0f;
	private CharacterController controller;
		
	void Awake(){
		jumptime = Random.Range (5f, 10f);
		controller = GetComponent <CharacterController>();
	}
	void Update(){
			if (Cursor.lockState == CursorLockMode.Locked){
			Animation anim = GetComponent<Animation>();
			anim["Walk"].speed = 1f;
			if(controller.isGrounded){
				// Horizontal motion is cleared on every grounded frame, so a hop carries the
				// rabbit sideways only while it is airborne.
				moveDirection.x = 0;
				moveDirection.z = 0;
				
				if (WaitTime >= jumptime){
					anim.Play ("Walk");
					jumptime = Random.Range (5f, 10f+Time.deltaTime ); 
					moveDirection.y = 3f; 
					moveDirection.x = -5; 
					moveDirection = transform.TransformDirection(moveDirection);
					WaitTime = 0f;
				} else {
					WaitTime += Time.deltaTime;
				}
				if (!GetComponent<Animation>().isPlaying){
					float 	RotationSpeed = 100; //Hohe Zahl schnell, Kleine Zahl langsam
					float 	rotate = RotationSpeed * Time.deltaTime;
					if (toRotate-rotate >= 1)
					{
						transform.Rotate (new Vector3(0,rotate,0));
						toRotate = toRotate - rotate;
					} 
					else if (toRotate+rotate <= -1)
					{
						transform.Rotate (new Vector3(0,-rotate,0));
						toRotate = toRotate + rotate;
					} else
					{
						toRotate = 0;
					}
				}
			} else {
				moveDirection.y -= 6f * Time.deltaTime;
			}
			if (Random.Range(0,1+Time.deltaTime) < 0.015f) {
					toRotate = Random.Range(-(12f/Time.deltaTime),10f/Time.deltaTime) * Random.Range(-(10f/Time.deltaTime), 12f/Time.deltaTime)/(2f+Time.deltaTime);
				if (toRotate > 180f)
				{
					// The target is reduced by whole multiples of 180, e.g. 400 becomes 400 -
					// 2*180 = 40.
					toRotate -=Mathf.Round(toRotate/180)*180;
				}
				if (toRotate < -180f)
				{
					toRotate +=Mathf.Round((-toRotate)/180)*180;
				}
			}

			controller.Move (moveDirection * Time.deltaTime);
			}	else if (GetComponent<Animation>().isPlaying) {
			GetComponent<Animation>()["Walk"].speed = 0;
			}
	}
}
