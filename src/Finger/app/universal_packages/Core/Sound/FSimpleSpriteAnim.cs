/*
 * Builds one textured quad mesh per frame of a sprite-sheet animation, cut from the atlas
 * material's main texture, and maps elapsed time to frame indices. OnEnable calls UpdateInfo,
 * which derives the total duration and UV sizes from the pixel settings and rebuilds every frame
 * mesh. Callers then turn a running time into a wrapped time, the wrapped time into a frame index,
 * and the index into a mesh through GetMesh. Meshes and UV values are cached, so UpdateInfo must
 * run again after the public settings change.
 */
using UnityEngine;
using P31RestKit;


public class FSimpleSpriteAnim : ScriptableObject
{
    public Material Atlas;

    public int FrameSizeX = 32;

    public int FrameSizeY = 32;

    public int NumFrames = 1;

    /// <summary>
    /// A value of zero or less is replaced in UpdateInfo by the texture width divided by
    /// FrameSizeX, e.g. a 256-pixel texture with 32-pixel frames gives 8.
    /// </summary>
    public int FramesPerRow = -1;

    public float FramesPerSecond = 15;

    public int StartPixelX = 0;

    /// <summary>
    /// Counted down from the top edge of the texture, because UpdateInfo flips it into V space.
    /// </summary>
    public int StartPixelY = 0;

    public float Width = 1;

    public float Height = 1;



    protected Mesh[] mMeshes;

    protected float mStartU;

    protected float mStartV;

    protected float mFrameSizeU;

    protected float mFrameSizeV;

    protected float mRecipTotalTime;

    protected float mTotalTime;



    public float TotalTime { get { return mTotalTime; } }



    private void OnEnable()
    {
        UpdateInfo();
    }



    public void UpdateInfo()
    {
        if (NumFrames == 0) return;

        // A near-zero rate would make the total time infinite, so it is forced to one frame per
        // second; the error is logged only for multi-frame animations, where the rate actually
        // matters.
        if (FramesPerSecond < .0001f)
        {
            if (NumFrames != 1)
                Debug.LogError("Simple sprite anim " + name + " has zero frame rate");

            FramesPerSecond = 1;
        }

        // For example, 12 frames at 15 frames per second give 0.8 seconds, with a reciprocal of
        // 1.25.
        mTotalTime = NumFrames / FramesPerSecond;
        mRecipTotalTime = 1 / mTotalTime;

        if (Atlas != null)
        {

            Texture tex = Atlas.GetTexture("_MainTex");
            if (tex != null)
            {
                if (FramesPerRow <= 0)
                    FramesPerRow = tex.width / FrameSizeX;

                mFrameSizeU = (float)FrameSizeX / tex.width;
                mFrameSizeV = (float)FrameSizeY / tex.height;
                mStartU = (float)StartPixelX / tex.width;
                // Texture V runs bottom-up while StartPixelY counts from the top, so the start is
                // flipped to 1 minus the fraction.
                mStartV = 1.0f - (float)StartPixelY / tex.height;
            }
            else
            {
                // Without a texture every frame's UVs collapse onto the start point.
                mFrameSizeU = 0;
                mFrameSizeV = 0;
            }
        }

        // The array is reallocated only when the frame count changes; otherwise its entries are
        // overwritten below.
        if (mMeshes == null || mMeshes.Length != NumFrames)
            mMeshes = new Mesh[NumFrames];

        for (int i = 0; i < NumFrames; ++i)
        {
            mMeshes[i] = MakeMesh(i);
        }
    }



    /// <summary>
    /// Builds a Width by Height quad centred on the origin in the XY plane, with corners ordered
    /// bottom-left, top-left, top-right, bottom-right.
    /// </summary>
    protected Mesh MakeMesh(int frame)
    {
        Mesh mesh = new Mesh();

        Vector3[] vertices = new Vector3[4];
        vertices[0] = new Vector3(-.5f * Width, -.5f * Height, 0);
        vertices[1] = new Vector3(-.5f * Width, .5f * Height, 0);
        vertices[2] = new Vector3(.5f * Width, .5f * Height, 0);
        vertices[3] = new Vector3(.5f * Width, -.5f * Height, 0);
        mesh.vertices = vertices;

        int col;
        int row;
        // Zero frames per row would make the modulo and division below fail, so every frame falls
        // back to the first cell.
        if (FramesPerRow == 0)
        {
            col = 0;
            row = 0;
        }
        else
        {
            col = frame % FramesPerRow;
            row = frame / FramesPerRow;
        }
        float u0 = mStartU + col * mFrameSizeU;
        float u1 = u0 + mFrameSizeU;
        // Rows run downward from the start point. With a 256x256 texture, 32-pixel frames, a start
        // of 0,0 and 8 per row, frame 9 is column 1, row 1: u spans 0.125 to 0.25 and v spans 0.75
        // to 0.875.
        float v0 = mStartV - mFrameSizeV - row * mFrameSizeV;
        float v1 = v0 + mFrameSizeV;
        Vector2[] uvs = new Vector2[4];
        uvs[0] = new Vector2(u0, v0);
        uvs[1] = new Vector2(u0, v1);
        uvs[2] = new Vector2(u1, v1);
        uvs[3] = new Vector2(u1, v0);
        mesh.uv = uvs;

        // The triangles 0-1-2 and 0-2-3 wind clockwise as seen from negative Z, which Unity treats
        // as the front face.
        int[] indices = new int[6];
        indices[0] = 0;
        indices[1] = 1;
        indices[2] = 2;
        indices[3] = 0;
        indices[4] = 2;
        indices[5] = 3;
        mesh.triangles = indices;

        return mesh;
    }



    public Mesh GetMesh(int frame)
    {
        // Out-of-range frames give null rather than throwing.
        if (frame < 0 || frame >= mMeshes.Length)
            return null;

        if (mMeshes[frame] == null)
        {
            mMeshes[frame] = MakeMesh(frame);
        }

        return mMeshes[frame];
    }



    /// <summary>
    /// Expects a time from GetWrappedTime; 0.5 seconds of a 0.8-second, 12-frame animation gives
    /// 0.5 × 1.25 × 12 = 7.5, truncated to 7. A time equal to TotalTime gives NumFrames, for which
    /// GetMesh returns null.
    /// </summary>
    public int GetFrameForWrappedTime(float wrappedTime)
    {
        int frame = (int)(wrappedTime * mRecipTotalTime * NumFrames);
        return frame;
    }



    public float GetWrappedTime(float unwrappedTime)
    {
        // Float remainder keeps the sign of the input, so 2.0 seconds wraps to 0.4 of a 0.8-second
        // animation, while negative times stay negative.
        float time = unwrappedTime % mTotalTime;
        return time;
    }
}
