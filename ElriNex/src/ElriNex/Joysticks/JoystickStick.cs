using System;
using UnityEngine;

namespace ElriNex.Joysticks
{
	[System.Serializable]
	public class JoystickStick
	{   
		/// <summary>
		/// Sentinel outside the Atan2 range of -PI to PI, so callers can tell an idle stick apart
		/// from any real angle.
		/// </summary>
		public const float	NOT_TRIGGERED	= -1001f;
		public const float	MIN_SENSAVITY	= 0.4f;

		[SerializeField]
		private	JoystickAxis	verticalAxis;
		[SerializeField]
		private JoystickAxis	horizontalAxis;
		
		public JoystickStick()
		{
			this.verticalAxis   = this.horizontalAxis = null;
		}
		
		/// <summary>
		/// Sets the both axes of this stick
		/// </summary>
		/// <param name="verticalAxis">Vertical axis.</param>
		/// <param name="horizontalAxis">Horizontal axis.</param>
		public void SetAxes(JoystickAxis verticalAxis, JoystickAxis horizontalAxis)
		{
			this.verticalAxis	= verticalAxis;
			this.horizontalAxis	= horizontalAxis;
		}
		
		/// <summary>
		/// Gets the stick current angle
		/// </summary>
		/// <value>The angle, or NOT_TRIGGERED if the stick is not active.</value>
		public float Angle
		{
			get
			{
				float y			= verticalAxis.Value;
				float x			= horizontalAxis.Value;
				
				// if the sitck has been used or not
				if (Math.Abs(x) < MIN_SENSAVITY &&
				    Math.Abs(y) < MIN_SENSAVITY)
				{
					return NOT_TRIGGERED;
				}
				
				// Result is in radians, from -PI to PI, measured from the horizontal axis.
				return Mathf.Atan2(y, x);
			}
		}
	}
}
