// Stand-in for the touch joystick widget (UIJoystick). There is no touch screen here: the start sets
// the stick's offset, 0 to 40 each way.
using UnityEngine;

public class UIJoystick : MonoBehaviour {
	public Vector2 position;
}
