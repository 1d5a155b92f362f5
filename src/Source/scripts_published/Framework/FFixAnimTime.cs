using UnityEngine;

public class FFixAnimTime : MonoBehaviour {
	public float AnimTime;
	public string AnimName;
	
	// Use this for initialization
	void Start () {
		gameObject.PlayAnim(AnimName, 1, false);
		Update();
	}
	
	// Update is called once per frame
	void Update () {
		animation[AnimName].time = AnimTime;
	}
}
