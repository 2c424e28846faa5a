// Stand-in for EasyTouch's EasyJoystick: only what the game scripts call, written from their calls.
// The host moves the stick by setting axis (zero while released); Update raises the static events.
using UnityEngine;

public delegate void JoystickMoveHandler(MovingJoystick move);
public delegate void JoystickMoveEndHandler(MovingJoystick move);
public delegate void JoystickTouchUpHandler(MovingJoystick move);

public class EasyJoystick : MonoBehaviour
{
	public static event JoystickMoveHandler On_JoystickMove;
	public static event JoystickMoveEndHandler On_JoystickMoveEnd;
	public static event JoystickTouchUpHandler On_JoystickTouchUp;

	// Host side: the stick position, each part in -1..1; zero while released.
	public Vector2 axis;

	bool moving;

	void Update()
	{
		if (axis.x != 0f || axis.y != 0f)
		{
			moving = true;
			if (On_JoystickMove != null)
				On_JoystickMove(new MovingJoystick(axis));
		}
		else if (moving)
		{
			moving = false;
			MovingJoystick move = new MovingJoystick(axis);
			if (On_JoystickMoveEnd != null)
				On_JoystickMoveEnd(move);
			if (On_JoystickTouchUp != null)
				On_JoystickTouchUp(move);
		}
	}
}

public class MovingJoystick
{
	readonly Vector2 axis;

	internal MovingJoystick(Vector2 axis)
	{
		this.axis = axis;
	}

	// Angle of the axis from straight up, positive to the right.
	public float Axis2Angle(bool inDegree)
	{
		float angle = Mathf.Atan2(axis.x, axis.y);
		return inDegree ? angle * Mathf.Rad2Deg : angle;
	}
}
