/*
 * A pending download. It holds the URL, and Succeed stores the bytes and raises Succeeded for any
 * subscribers. MakeTexture2D decodes the stored bytes into a texture; LoadImage replaces the 4×4
 * start size with the image's own size.
 */
using System;
using UnityEngine;

public class FDownloadEntry
{
	protected string mURL;
	protected byte[] mBytes;

	public event Action<FDownloadEntry> Succeeded;

	public FDownloadEntry(string url)
	{
		mURL = url;
	}

	public string URL
	{
		get { return mURL; }
	}

	public byte[] Bytes
	{
		get { return mBytes; }
	}

	public void Succeed(byte[] bytes)
	{
		mBytes = bytes;
		if (Succeeded != null)
		{
			Succeeded(this);
		}
	}

	public Texture2D MakeTexture2D()
	{
		Texture2D texture = new Texture2D(4, 4);
		texture.LoadImage(mBytes);
		return texture;
	}
}
