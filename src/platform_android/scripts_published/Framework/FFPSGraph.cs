/*
 * Draws recent frame durations as a line. Each Update measures the real time since the previous
 * frame, stores it in a 100-sample circular buffer and redraws one LineRenderer vertex per sample.
 */
using UnityEngine;

public class FFPSGraph : MonoBehaviour {
	
	/// <summary>
	/// Holds the latest 100 frame times.
	/// </summary>
	protected CircularBuffer<float> mFrameTimes = new CircularBuffer<float>(100, true);
	protected LineRenderer mGraph;
	protected float mLastTime;
	
	// constants
	private const float cLineWidth = 0.008f;
	private Color cColor = new Color(1.0f, 1.0f, 1.0f, 0.5f);
	
	// Use this for initialization
	void Start () {
		mGraph = gameObject.AddComponent<LineRenderer>();
		mGraph.transform.localPosition = new Vector3(0, 0, 1);
		mGraph.useWorldSpace = false;
		mGraph.SetWidth(cLineWidth, cLineWidth);
		
		// material
		mGraph.SetColors(cColor, cColor);
		Material mat = Resources.Load("White", typeof(Material)) as Material;
		mGraph.material = mat;

		mLastTime = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	void Update () {
		// realtimeSinceStartup ignores Time.timeScale, so pausing the game does not flatten the
		// graph.
		float delta = Time.realtimeSinceStartup - mLastTime;
		mLastTime = Time.realtimeSinceStartup;
		
		mFrameTimes.Put(delta);
		
		// update the graph
		float max = 0;
		mGraph.SetVertexCount(mFrameTimes.Size);
		int i = 0;
		
		foreach(float f in mFrameTimes) {
			if(f > max) {
				max = f;
			}
			// X advances 3 units per sample and y is seconds times 5000, so a 1/60 s frame plots
			// at about 83.
			mGraph.SetPosition(i, new Vector3(i * 3, f * 5000, -1999));
			++i;
		}
	}
}
