// Stand-in for the iTween library: RotateTo, ValueTo (sends "onupdate" with the value each frame),
// ShakePosition (shakes, then puts it back) and Stop. The real library cannot be had here; each
// tween is a component on its target that the host updates every frame.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour {
	private static List<iTween> running = new List<iTween>();
	private float from, to, time, elapsed;
	private bool isLocal;
	private string onUpdate;
	private Vector3 shakeAmount, origin;

	public static Hashtable Hash(params object[] args){
		Hashtable hash = new Hashtable();
		for(int i = 0; i + 1 < args.Length; i += 2){
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	private static iTween Add(GameObject target, float time){
		iTween tween = target.AddComponent<iTween>();
		tween.time = time;
		running.Add(tween);
		return tween;
	}

	public static void RotateTo(GameObject target, Hashtable args){
		iTween tween = Add(target, System.Convert.ToSingle(args["time"]));
		tween.isLocal = args.ContainsKey("isLocal") && (bool)args["isLocal"];
		tween.from = tween.isLocal ? target.transform.localEulerAngles.y : target.transform.eulerAngles.y;
		// Only y is read, and Update forces x and z to 0; the real RotateTo can also turn x and z.
		tween.to = System.Convert.ToSingle(args["y"]);
	}

	public static void ValueTo(GameObject target, Hashtable args){
		iTween tween = Add(target, System.Convert.ToSingle(args["time"]));
		tween.from = System.Convert.ToSingle(args["from"]);
		tween.to = System.Convert.ToSingle(args["to"]);
		tween.onUpdate = (string)args["onupdate"];
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time){
		iTween tween = Add(target, time);
		tween.shakeAmount = amount;
		tween.origin = target.transform.localPosition;
	}

	public static void Stop(){
		foreach(iTween tween in running.ToArray()){
			tween.Finish();
		}
	}

	private void Update(){
		elapsed += Time.deltaTime;
		float f = Mathf.Clamp(elapsed / time, 0f, 1f);
		// Moves linearly, whereas the real iTween eases with easeOutExpo unless told otherwise.
		float value = Mathf.Lerp(from, to, f);
		if(onUpdate != null){
			gameObject.SendMessage(onUpdate, value);
		}else if(shakeAmount.magnitude > 0){
			float s = f < 1f ? 1f - f : 0f;
			transform.localPosition = origin + new Vector3(Random.Range(-1f, 1f) * shakeAmount.x, Random.Range(-1f, 1f) * shakeAmount.y, 0) * s;
		}else if(isLocal){
			transform.localEulerAngles = new Vector3(0, value, 0);
		}else{
			transform.eulerAngles = new Vector3(0, value, 0);
		}
		if(f >= 1f){
			Finish();
		}
	}

	private void Finish(){
		running.Remove(this);
		Destroy(this);
	}
}
