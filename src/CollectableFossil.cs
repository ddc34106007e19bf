using UnityEngine;

/// <summary>
/// A treasure chest in the world, tagged "Fossil" with a trigger. The index (0-7) names its chest
/// sprite, its saved key and its animal fact.
/// </summary>
public class CollectableFossil : MonoBehaviour {
	
	public int index;
}
