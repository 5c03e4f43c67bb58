// This class adds itself to the global list of what to call when
// the level is switched

using System.Collections.Generic;
using UnityEngine;


public class LevelChangeListener : MonoBehaviour
{
    // Base class
	
	public static List<LevelChangeListener> mList = null;
		
	public static void StartLevelChange() {
		if (mList == null) return;
		for (int i=0;i<mList.Count;i++) {
			if (mList[i] == null) continue;
			mList[i].OnLevelChangeStart();
		}
		
		mList.Clear();
	}
	
	public static void EndLevelChange() {
		if (mList == null) return;
		for (int i=0;i<mList.Count;i++) {
			if (mList[i] == null) continue;
			mList[i].OnLevelChangeEnd();
		}
		mList.Clear();
	}
	
	// Use this for initialization
	public virtual void Awake () {
		if (mList == null) {
			mList = new List<LevelChangeListener>();
		}
		mList.Add(this);
	}
		
	public virtual void OnLevelChangeStart() {
	}
	
	public virtual void OnLevelChangeEnd() {
	}

}
