// Stand-in for the HUDText add-on of NGUI (HUDText, UIFollowTarget): floating numbers over a target.
// The real add-on cannot be had here; this keeps each text until its time is up (no renderer).
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour {
	public class Entry {
		public string text;
		public float until;
	}
	public List<Entry> entries = new List<Entry>();

	public void Add(object obj, Color c, float stayDuration, bool flag){
		entries.RemoveAll(e => e.until <= Time.time);
		entries.Add(new Entry{ text = obj.ToString(), until = Time.time + stayDuration });
	}
}

public class UIFollowTarget : MonoBehaviour {
	public Transform target;
}
