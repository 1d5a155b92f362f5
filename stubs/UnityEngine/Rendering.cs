// Stand-ins for Unity's rendering objects. Nothing is drawn: textures hold decoded pixels, meshes their
// vertices, renderers their material; a renderer is "visible" while its bounds are in the main camera's view.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32 = 5,
		RGBA32 = 4
	}

	public class Texture : Object
	{
		protected int mWidth;
		protected int mHeight;

		public int width { get { return mWidth; } }
		public int height { get { return mHeight; } }

		public int GetNativeTextureID()
		{
			return mID;
		}
	}

	public class Texture2D : Texture
	{
		protected Color32[] mPixels;

		public Texture2D(int width, int height)
		{
			mWidth = width;
			mHeight = height;
			mPixels = new Color32[width * height];
		}

		/// <summary>
		/// The format and mipmap arguments are ignored here and every texture holds Color32 pixels,
		/// whereas Unity creates the texture in the given format.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		public Color32[] GetPixels32()
		{
			return (Color32[])mPixels.Clone();
		}

		public void SetPixels32(Color32[] pixels)
		{
			mPixels = (Color32[])pixels.Clone();
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
		}

		// Decodes a PNG (8 bits a channel; grey, grey+alpha, RGB, RGBA or palette) into the pixels.
		public bool LoadImage(byte[] data)
		{
			// Only PNG is read by this stub, so JPEG data gives false, unlike Unity, whose
			// LoadImage also accepts JPEG.
			if (data == null || data.Length < 8 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
			{
				return false;
			}
			int pos = 8;
			int colorType = 0;
			byte[] palette = null;
			MemoryStream idat = new MemoryStream();
			while (pos + 8 <= data.Length)
			{
				int length = (data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3];
				string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
				int start = pos + 8;
				if (type == "IHDR")
				{
					mWidth = (data[start] << 24) | (data[start + 1] << 16) | (data[start + 2] << 8) | data[start + 3];
					mHeight = (data[start + 4] << 24) | (data[start + 5] << 16) | (data[start + 6] << 8) | data[start + 7];
					colorType = data[start + 9];
				}
				else if (type == "PLTE")
				{
					palette = new byte[length];
					Array.Copy(data, start, palette, 0, length);
				}
				else if (type == "IDAT")
				{
					idat.Write(data, start, length);
				}
				pos = start + length + 4;
			}
			int channels = colorType == 2 ? 3 : (colorType == 6 ? 4 : (colorType == 4 ? 2 : 1));
			int stride = mWidth * channels;
			byte[] raw = new byte[(stride + 1) * mHeight];
			idat.Position = 0;
			using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
			{
				int read = 0;
				int n;
				while (read < raw.Length && (n = z.Read(raw, read, raw.Length - read)) > 0)
				{
					read += n;
				}
			}
			byte[] rows = new byte[stride * mHeight];
			for (int y = 0; y < mHeight; y++)
			{
				int filter = raw[y * (stride + 1)];
				for (int x = 0; x < stride; x++)
				{
					int a = x >= channels ? rows[y * stride + x - channels] : 0;
					int b = y > 0 ? rows[(y - 1) * stride + x] : 0;
					int c = x >= channels && y > 0 ? rows[(y - 1) * stride + x - channels] : 0;
					int v = raw[y * (stride + 1) + 1 + x];
					int p = a + b - c;
					int paeth = Math.Abs(p - a) <= Math.Abs(p - b) && Math.Abs(p - a) <= Math.Abs(p - c) ? a : (Math.Abs(p - b) <= Math.Abs(p - c) ? b : c);
					int[] predictors = { 0, a, b, (a + b) / 2, paeth };
					rows[y * stride + x] = (byte)(v + predictors[filter]);
				}
			}
			mPixels = new Color32[mWidth * mHeight];
			for (int i = 0; i < mPixels.Length; i++)
			{
				// PNG rows run top to bottom; Unity's pixel rows bottom to top.
				int src = ((mHeight - 1 - i / mWidth) * mWidth + i % mWidth) * channels;
				byte r = rows[src];
				if (colorType == 3)
				{
					mPixels[i] = new Color32(palette[r * 3], palette[r * 3 + 1], palette[r * 3 + 2], 255);
				}
				else if (channels <= 2)
				{
					mPixels[i] = new Color32(r, r, r, channels == 2 ? rows[src + 1] : (byte)255);
				}
				else
				{
					mPixels[i] = new Color32(r, rows[src + 1], rows[src + 2], channels == 4 ? rows[src + 3] : (byte)255);
				}
			}
			return true;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;

		public Material()
		{
		}

		public Material(Material source)
		{
			color = source.color;
			mainTexture = source.mainTexture;
		}

		public Texture GetTexture(string propertyName)
		{
			// The property name is ignored and the main texture always comes back, unlike Unity,
			// which looks the property up by name.
			return mainTexture;
		}
	}

	public class Mesh : Object
	{
		protected Vector3[] mVertices = new Vector3[0];
		protected Bounds mBounds;

		public Vector2[] uv;
		public int[] triangles;

		public Vector3[] vertices
		{
			get { return mVertices; }
			set
			{
				mVertices = value;
				Vector3 min = value.Length > 0 ? value[0] : Vector3.zero;
				Vector3 max = min;
				foreach (Vector3 v in value)
				{
					min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
					max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
				}
				mBounds = new Bounds((min + max) * 0.5f, max - min);
			}
		}

		public Bounds bounds
		{
			get { return mBounds; }
			set { mBounds = value; }
		}

		public void Optimize()
		{
		}
	}

	public class MeshFilter : Component
	{
		[SerializeField] protected Mesh mMesh;

		public Mesh sharedMesh
		{
			get { return mMesh; }
			set { mMesh = value; }
		}

		public Mesh mesh
		{
			// Returns the shared mesh itself, unlike Unity, whose mesh getter gives the filter its
			// own copy of the shared mesh on first use.
			get { return mMesh; }
			set { mMesh = value; }
		}
	}

	public class Renderer : Component
	{
		[SerializeField] protected bool mEnabled = true;
		[SerializeField] protected Material mSharedMaterial;
		protected Material mMaterial;
		protected bool mVisible;

		public bool enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; }
		}

		public Material sharedMaterial
		{
			get { return mSharedMaterial; }
			set { mSharedMaterial = value; }
		}

		// The renderer's own copy of its material, made on first use as Unity does.
		public Material material
		{
			get
			{
				if (mMaterial == null)
				{
					mMaterial = mSharedMaterial != null ? new Material(mSharedMaterial) : new Material();
				}
				return mMaterial;
			}
			set { mMaterial = value; }
		}

		public Bounds bounds
		{
			get
			{
				MeshFilter mf = GetComponent<MeshFilter>();
				Bounds local = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(local.center), new Vector3(Math.Abs(local.size.x * s.x), Math.Abs(local.size.y * s.y), Math.Abs(local.size.z * s.z)));
			}
		}

		// OnBecameVisible / OnBecameInvisible when a renderer enters or leaves the main camera's view.
		internal static void UpdateVisibility()
		{
			Camera cam = Camera.mainCamera;
			foreach (GameObject go in Player.sObjects.ToArray())
			{
				Renderer r = go.mDestroyed ? null : go.GetComponent<Renderer>();
				if (r == null)
				{
					continue;
				}
				bool visible = cam != null && r.mEnabled && go.activeInHierarchy && cam.ViewBounds.Intersects(r.bounds);
				if (visible != r.mVisible)
				{
					r.mVisible = visible;
					go.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		protected List<Vector3> mPositions = new List<Vector3>();

		public void SetWidth(float start, float end)
		{
		}

		public void SetColors(Color start, Color end)
		{
			material.color = start;
		}

		public void SetVertexCount(int count)
		{
			while (mPositions.Count < count)
			{
				mPositions.Add(Vector3.zero);
			}
			mPositions.RemoveRange(count, mPositions.Count - count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			mPositions[index] = position;
		}
	}

	public class ParticleSystem : Component
	{
		protected bool mPlaying;

		public bool isPlaying { get { return mPlaying; } }

		public void Play()
		{
			mPlaying = true;
		}

		public void Stop()
		{
			mPlaying = false;
		}

		public void Clear()
		{
		}
	}

	public class Camera : Behaviour
	{
		[SerializeField] protected float mOrthographicSize = 5;

		public float orthographicSize
		{
			get { return mOrthographicSize; }
			set { mOrthographicSize = value; }
		}

		// The camera tagged MainCamera (or the first active one).
		public static Camera mainCamera
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in Player.sObjects)
				{
					Camera c = go.activeInHierarchy ? go.GetComponent<Camera>() : null;
					if (c != null && c.enabled)
					{
						if (go.tag == "MainCamera")
						{
							return c;
						}
						first = first ?? c;
					}
				}
				// Falls back to the first enabled camera when none is tagged MainCamera, unlike
				// Unity, where Camera.main is then null.
				return first;
			}
		}

		internal Bounds ViewBounds
		{
			get
			{
				float aspect = (float)Screen.width / Screen.height;
				return new Bounds(transform.position, new Vector3(2 * mOrthographicSize * aspect, 2 * mOrthographicSize, 10000));
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Bounds view = ViewBounds;
			// Camera rotation is ignored and p.z passes through as the world z, unlike Unity,
			// which treats z as the distance in front of the camera.
			return new Vector3(view.min.x + p.x / Screen.width * view.size.x, view.min.y + p.y / Screen.height * view.size.y, p.z);
		}
	}
}
