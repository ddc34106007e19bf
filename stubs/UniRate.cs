// Stand-in for the UniRate rating prompt. There is no app store here: asking to rate opens the rating
// address set on it, which Application.OpenURL prints.
using UnityEngine;

public class UniRate : MonoBehaviour {
	public string rateURL;

	public void UniRateUserWantToRate(){
		Application.OpenURL(rateURL);
	}
}
