// Stand-in for the NGUI widgets and tweens that the game calls (UILabel, UISlider, UISprite,
// TweenAlpha, TweenPosition, TweenScale, NGUITools). The real library cannot be had here; these
// only keep the values that the screen would draw (no renderer).
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
}

public class UISlider : MonoBehaviour {
	public float sliderValue;
}

public class UISprite : MonoBehaviour {
	public string spriteName = "";
	public float fillAmount = 1f;
}

/// <summary>Runs its value from "from" (0) to "to" (1) over the duration, or back.</summary>
public abstract class UITweener : MonoBehaviour {
	public float duration = 1f;
	public float factor;
	private int direction;

	public void Play(bool forward){
		direction = forward ? 1 : -1;
	}
	public void Reset(){
		factor = direction < 0 ? 1f : 0f;
		Apply(factor);
	}
	private void Update(){
		if(direction != 0){
			factor = Mathf.Clamp(factor + direction * Time.deltaTime / duration, 0f, 1f);
			Apply(factor);
			if(factor == 0f || factor == 1f){
				direction = 0;
			}
		}
	}
	protected abstract void Apply(float f);
}

public class TweenAlpha : UITweener {
	public float from = 1f, to = 1f, value;
	protected override void Apply(float f){ value = Mathf.Lerp(from, to, f); }
}

public class TweenPosition : UITweener {
	public Vector3 from, to;
	protected override void Apply(float f){ transform.localPosition = from + (to - from) * f; }
}

public class TweenScale : UITweener {
	public Vector3 from, to;
	protected override void Apply(float f){ transform.localScale = from + (to - from) * f; }
}

public static class NGUITools {
	public static void SetActive(GameObject go, bool state){
		go.SetActive(state);
	}
}
