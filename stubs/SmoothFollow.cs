// Stand-in for the SmoothFollow camera script, the death camera. No renderer here: it is only a
// Behaviour that the game switches on and off.
using UnityEngine;

public class SmoothFollow : MonoBehaviour {
}
