// Stand-in for the first-person controller of Unity's Standard Assets, which the game scene puts on PlayerObj:
// gravity and the Horizontal/Vertical axes move its CharacterController, Mouse X turns it, Mouse Y its camera,
// scaled by the saved mouse sensitivity (the default 3 turns as far as the axes say).
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
	[RequireComponent(typeof(CharacterController))]
	public class FirstPersonController : MonoBehaviour
	{
		public float walkSpeed = 5, gravity = 20, sensitivity = 1;
		float fallSpeed;

		void Start()
		{
			string saved = FM.GetOption("mouse_sensitivity");
			sensitivity = (saved == "" ? 3 : float.Parse(saved)) / 3;
		}

		void Update()
		{
			CharacterController controller = GetComponent<CharacterController>();
			transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivity, 0);
			Transform head = transform.GetChild(0);
			float pitch = head.localEulerAngles.x > 180 ? head.localEulerAngles.x - 360 : head.localEulerAngles.x;
			head.localEulerAngles = new Vector3(Mathf.Clamp(pitch - Input.GetAxis("Mouse Y") * sensitivity, -90, 90), 0, 0);
			Vector3 walk = transform.TransformDirection(new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"))) * walkSpeed;
			fallSpeed = controller.isGrounded ? 0 : fallSpeed + gravity * Time.deltaTime;
			controller.Move((walk + Vector3.down * fallSpeed) * Time.deltaTime);
		}
	}
}
