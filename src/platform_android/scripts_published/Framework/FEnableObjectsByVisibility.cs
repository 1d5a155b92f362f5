/*
 * Disables the target objects at start and enables them while this object's renderer is seen by a
 * camera. Unity sends the visibility callbacks only to rendered objects, so Awake either enlarges
 * an existing mesh's bounds or, with CreateMesh set, builds a quad sized by ExpandMeshBounds.
 */
using UnityEngine;


public class FEnableObjectsByVisibility : MonoBehaviour {
	
	public GameObject[] Targets;
	public Vector3 ExpandMeshBounds;
	public bool CreateMesh = false;

	// Use this for initialization
	void Awake () {
		OnBecameInvisible();
		MeshFilter mf = GetComponent<MeshFilter>();
		Mesh mesh = null;
		if(mf) {
			mesh = mf.mesh;
		}
		if(mesh == null) {
			if(CreateMesh == false) {
				return;
			}
			// create a dummy mesh
			mf = gameObject.AddComponent<MeshFilter>();
			mesh = new Mesh();
			
			
			// For example, ExpandMeshBounds (4, 2, 0) gives a 4 by 2 quad centred on the object in
			// its local XY plane.
			float halfWidth = 0.5f * ExpandMeshBounds.x;
			float halfHeight = 0.5f * ExpandMeshBounds.y;
			
			mesh.vertices = new Vector3[]{new Vector3(-halfWidth, -halfHeight, 0),
										  new Vector3(-halfWidth, halfHeight, 0),
										  new Vector3(halfWidth, halfHeight, 0),
										  new Vector3(halfWidth, -halfHeight, 0)};
			
			mesh.uv = new Vector2[]{new Vector2(0,0), new Vector2(0,0), new Vector2(0,0), new Vector2(0,0)};
			mesh.triangles = new int[]{0, 1, 2,  0, 2, 3};
			
			mf.mesh = mesh;
			
			MeshRenderer mr = gameObject.AddComponent<MeshRenderer>();
			Material clearMaterial = Resources.Load("Clear", typeof(Material)) as Material;
			mr.sharedMaterial = clearMaterial;
		} else {
			// Bounds.Expand adds the vector to the box size, so (2, 0, 0) widens it by 1 on each
			// side.
			if(ExpandMeshBounds.sqrMagnitude > 0.001f) {
				// expand the bounds
				Bounds bounds = mesh.bounds;
				bounds.Expand(ExpandMeshBounds);
				mesh.bounds = bounds;
			}
		}
	}

	void OnBecameInvisible() {
		foreach(GameObject go in Targets) {
            if(go != null) {
                go.SetActive(false);
            }
		}
	}
	
	void OnBecameVisible() {
		foreach(GameObject go in Targets) {
			if(go != null) {
                go.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Previews the quad's extent in the editor before play creates it.
	/// </summary>
	void OnDrawGizmos() {
		if(CreateMesh && Application.isPlaying == false) {
			Gizmos.DrawWireCube(transform.position, ExpandMeshBounds);
		}
	}
}
