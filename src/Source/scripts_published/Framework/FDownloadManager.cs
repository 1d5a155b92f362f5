/*
 * Downloads a URL in a coroutine and hands the bytes to the returned entry, with an optional disk
 * cache under persistent data named by the URL's SHA-1 hash. A cached file younger than the
 * time-to-live is used without a request. Otherwise the URL is fetched and the cache rewritten,
 * and on failure a stale copy can be served. A failure with nothing to serve raises no event.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class FDownloadManager
{
	protected static string mCachePath;

	public static void Init()
	{
		mCachePath = Application.persistentDataPath + "/Downloads/";
		// CreateDirectory does nothing if the folder already exists.
		Directory.CreateDirectory(mCachePath);
	}

	// useStaleCache: when the download fails, an expired cached copy is served
	public static FDownloadEntry DownloadURL(string url, bool cache, bool useStaleCache, float ttl)
	{
		FDownloadEntry entry = new FDownloadEntry(url);
		string cacheFile = cache ? mCachePath + FUtil.SHA1HashToString(url) : null;
		FPluginRelay.Instance.StartCoroutine(Download(entry, cacheFile, useStaleCache, ttl));
		return entry;
	}

	protected static IEnumerator Download(FDownloadEntry entry, string cacheFile, bool useStaleCache, float ttl)
	{
		// let the caller subscribe first
		yield return null;

		bool cached = cacheFile != null && File.Exists(cacheFile);
		// File age comes from the last write, so each successful download restarts the ttl, and a
		// ttl of 0 always refetches.
		if (!cached || (DateTime.Now - File.GetLastWriteTime(cacheFile)).TotalSeconds >= ttl)
		{
			WWW www = new WWW(entry.URL);
			yield return www;
			if (www.error == null)
			{
				if (cacheFile != null)
				{
					File.WriteAllBytes(cacheFile, www.bytes);
				}
				entry.Succeed(www.bytes);
				yield break;
			}

			Debug.Log("Download of " + entry.URL + " failed: " + www.error);
			if (!useStaleCache)
			{
				yield break;
			}
		}

		// Reached on a fresh cache hit, or with useStaleCache after a failed fetch. With a ttl of
		// 3600 and a file 600 s old, the file is served with no request.
		if (cached)
		{
			entry.Succeed(File.ReadAllBytes(cacheFile));
		}
	}
}
