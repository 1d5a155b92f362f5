using UnityEngine;


public class FExistSound : MonoBehaviour {

	public string SoundSetName;
	protected bool mRegistered = false;

	void OnDisable() {
		// OnBecameInvisible doesn't get called if the object is just disabled instead of destroyed
		OnBecameInvisible();
	}
	
	void OnDestroy() {
		OnBecameInvisible();
	}

	void OnBecameInvisible() {
		if(mRegistered == false) {
			return;
		}
		if(FApp.SoundManager == null) {
			return;
		}
		
		FApp.SoundManager.StopExistSound(SoundSetName);
		mRegistered = false;
	}
	
	void OnBecameVisible() {
		if(mRegistered) {
			return;
		}
		if(FApp.SoundManager == null) {
			return;
		}
		FApp.SoundManager.PlayExistSound(SoundSetName);
		mRegistered = true;
	}
}
