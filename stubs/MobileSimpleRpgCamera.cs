// Stand-in for the MobileSimpleRpgCamera camera controller. No renderer here: it only applies the
// turn that the player asks of it to its target, the player, about Y.
using UnityEngine;

public class MobileSimpleRpgCamera : MonoBehaviour {
	public Transform target;

	public void ExternallyEditRotation(float amount){
		target.eulerAngles = target.eulerAngles + new Vector3(0, amount, 0);
	}
}
