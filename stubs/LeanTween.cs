// Stand-in for the LeanTween library. Nothing in the game starts a LeanTween tween, so cancel has
// nothing to stop.
using UnityEngine;

public static class LeanTween {
	public static void cancel(GameObject gameObject){
	}
}
