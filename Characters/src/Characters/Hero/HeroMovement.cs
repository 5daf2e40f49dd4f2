/*
 * Turns the active control scheme into hero motion each frame, using keyboard axes, mouse clicks
 * or the mobile joystick. Restart must run after Awake, because it uses the camera to set
 * allowedZone from the screen's top-right corner, and it resets state to NoDestination.
 */
namespace Characters.Hero
{
	using UnityEngine;
	using ElriNex;

	public class HeroMovement : BaseMovement
	{
		private Camera cam;
		private HeroControllerType controllerType;
		private MobileJoystick joystick;
		private Vector3 allowedZone;
		
		public HeroControllerType ControllerType
		{
			get { return controllerType; }
			set { controllerType = value; }
		}
		
		void Awake()
		{
			cam = Camera.main;
			InitMovement();
		}
		
		public void Restart()
		{
			state = MovementState.NoDestination;
			joystick = MobileJoystick.Instance;
			allowedZone = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
		}
		
		public override void UpdateMovement()
		{
			switch (controllerType)
			{
				case HeroControllerType.Single:
					float axisH = Input.GetAxis("Horizontal");
					float axisV = Input.GetAxis("Vertical");	
					
					// With no axis input the hero only moves if the left mouse button sets a click
					// destination, which BaseMovement.UpdateMovement then follows.
					if (MathTools.EqualTo(axisV, 0.0f) && MathTools.EqualTo(axisH, 0.0f))
					{
						state = MovementState.NoDestination;
						
						if (Input.GetMouseButton((int)MouseButtons.Left))
						{
							MoveToDestination(cam.ScreenToWorldPoint(Input.mousePosition));
						}
						
						base.UpdateMovement();
						return;
					}
					
					// Atan2 turns the axes into a heading in radians; pressing only up gives π/2.
					float axisAngle = Mathf.Atan2(axisV, axisH);
					AngleMove(axisAngle, speed * Time.deltaTime, allowedZone);
					
					break;	
				case HeroControllerType.RightHotSeat:
					if (Input.GetMouseButton((int)MouseButtons.Left))
					{
						MoveToDestination(cam.ScreenToWorldPoint(Input.mousePosition));
					}
					
					base.UpdateMovement();
					break;

				case HeroControllerType.LeftHotSeat:
					axisH = Input.GetAxis("Horizontal");
					axisV = Input.GetAxis("Vertical");	
					
					if (MathTools.EqualTo(axisV, 0.0f) && MathTools.EqualTo(axisH, 0.0f))
					{
						state = MovementState.NoDestination;
						// The left hot-seat player has no mouse fallback, so this returns without
						// the base update.
						return;
					}
					
					axisAngle = Mathf.Atan2(axisV, axisH);
					AngleMove(axisAngle, speed * Time.deltaTime, allowedZone);
					
					break;	
					
				// The joystick's angle drives the same clamped angle move as the keyboard. When
				// the joystick is released, the hero just stops.
				case HeroControllerType.Mobile:
					if (joystick.Active)
					{
						AngleMove(joystick.Angle, speed * Time.deltaTime, allowedZone);
					}
					else
					{
						state = MovementState.NoDestination;
					}
					break;
			}
		}
	}
}
