using UnityEngine;

/// <summary>
/// A crop that the player can eat, tagged "Crop".
/// </summary>
public class CropScript : MonoBehaviour {
	
	public void CropEaten(){
		// An eaten crop leaves the world for good.
		Destroy(gameObject);
	}
}
