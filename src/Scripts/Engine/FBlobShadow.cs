/*
 * Builds a flat quad of Width by Height centred on the origin in the XY plane and renders it with
 * ShadowMaterial. A controller sets its scale, brightness and up direction each frame. In play
 * mode the mesh is built once in Start, and the starting local position is kept as Offset. In edit
 * mode Update rebuilds the mesh every frame so inspector changes show.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class FBlobShadow: MonoBehaviour
{
	public Material ShadowMaterial = null;
	public float Width = 1;
	public float Height = 1;
	public Vector3 Offset
	{
		get { return mOffset; }
	}

	protected MeshFilter mMeshFilter = null;
	protected Vector3 mOffset = Vector3.zero;

	// Use this for initialization
	void Start ()
	{
		mMeshFilter = gameObject.GetComponent<MeshFilter>();
		mMeshFilter.sharedMesh = CreateMesh();

		renderer.sharedMaterial = ShadowMaterial;
		// Captured once, before any controller moves the shadow, so it keeps the offset as
		// authored.
		mOffset = gameObject.transform.localPosition;
	}

	void Update()
	{
		if (!Application.isPlaying)
		{
			mMeshFilter = gameObject.GetComponent<MeshFilter>();
			if (mMeshFilter.sharedMesh != null)
			{
				// Destroys the old mesh before replacing it so repeated edit-mode rebuilds don't
				// pile up meshes.
				DestroyImmediate(mMeshFilter.sharedMesh);
			}
			mMeshFilter.sharedMesh = CreateMesh();

			renderer.sharedMaterial = ShadowMaterial;

			return;
		}
	}

	protected Mesh CreateMesh()
	{
		Mesh newMesh = new Mesh();

		// Corners go bottom-left, top-left, top-right, bottom-right; triangles 0-1-2 and 0-2-3
		// cover the quad.
		Vector3[] v = new Vector3[4];
		v[0] = new Vector3(-0.5f * Width, -0.5f * Height, 0);
		v[1] = new Vector3(-0.5f * Width, 0.5f * Height, 0);
		v[2] = new Vector3(0.5f * Width, 0.5f * Height, 0);
		v[3] = new Vector3(0.5f * Width, -0.5f * Height, 0);
		newMesh.vertices = v;

		Vector2[] uv = new Vector2[4];
		uv[0] = new Vector2(0, 0);
		uv[1] = new Vector2(0, 1);
		uv[2] = new Vector2(1, 1);
		uv[3] = new Vector2(1, 0);
		newMesh.uv = uv;

		int[] t = new int[6];
		t[0] = 0;
		t[1] = 1;
		t[2] = 2;
		t[3] = 0;
		t[4] = 2;
		t[5] = 3;
		newMesh.triangles = t;

		newMesh.Optimize();

		return newMesh;
	}

	public void SetScale(float scale)
	{
		transform.localScale = new Vector3(scale, scale, scale);
	}

	/// <summary>
	/// renderer.material gives this renderer its own material instance, so the colour change
	/// doesn't touch the shared ShadowMaterial.
	/// </summary>
	public void SetBrightness(float brightness)
	{
		renderer.material.color = new Color(brightness, brightness, brightness, 1);
	}

	public void SetUp(Vector3 up)
	{
		transform.up = up;
	}
}
