/*
 * Static helpers shared across the game: physics casts that skip trigger colliders, recursive
 * walks over a GameObject's child hierarchy, spawning of pooled loot that flies toward a target,
 * text and time formatting, prefab lookup across Resources folders, SHA1 hashing, and decoding
 * images from TextAssets into textures. The methods are independent of one another except where
 * one calls another, such as LoadSplitTexture using DecodeAssetAsImage and SHA1HashToString using
 * SHA1Hash. Several methods read game-wide state through FApp (Hero, Random). SpawnAutoMagnetLoot
 * reuses one static result list, so calls to it must not overlap.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

// contains misc stuff, mainly helper methods

public static class FUtil
{
	public static float Epsilon = 0.0001f;
	public const int cSecondsPerMinute = 60;
	public const int cSecondsPerHour = 3600;
	public const int cSecondsPerDay = 86400;

	public static void Swap<T>(ref T lhs, ref T rhs)
	{
		T temp = lhs;
        lhs = rhs;
        rhs = temp;	
	}

	//casts a ray, but won't hit triggers
	public static bool RaycastWithoutTriggers(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = Physics.DefaultRaycastLayers)
	{
		// RaycastAll gives no ordering guarantee, so the loop scans every hit for the smallest
		// distance and skips triggers; on a miss the out parameter is a default RaycastHit and the
		// method returns false.
		RaycastHit[] hits = Physics.RaycastAll(origin, direction, distance, layerMask);
		
		int closestHitIndex = -1;
		float closestDistance = float.MaxValue;
		for (int i=0; i < hits.Length; i++)
		{
			if (hits[i].collider.isTrigger)
			{
				continue;
			}
			if (hits[i].distance < closestDistance)
			{
				closestHitIndex = i;
				closestDistance = hits[i].distance;
			}
		}
		
		if (closestHitIndex < 0)
		{
			hitInfo = new RaycastHit();
			return false;
		}
		
		hitInfo = hits[closestHitIndex];
		return true;
	}
	
	public static bool SphereCastWithoutTriggers(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = Physics.DefaultRaycastLayers)
	{
		// Same nearest non-trigger selection as RaycastWithoutTriggers, applied to the hits of a
		// sphere sweep.
		RaycastHit[] hits = Physics.SphereCastAll(origin, radius, direction, distance, layerMask);
		
		int closestHitIndex = -1;
		float closestDistance = float.MaxValue;
		for (int i=0; i < hits.Length; i++)
		{
			if (hits[i].collider.isTrigger)
			{
				continue;
			}
			if (hits[i].distance < closestDistance)
			{
				closestHitIndex = i;
				closestDistance = hits[i].distance;
			}
		}
		
		if (closestHitIndex < 0)
		{
			hitInfo = new RaycastHit();
			return false;
		}
		
		hitInfo = hits[closestHitIndex];
		return true;
	}
	
	/// <summary>
	/// Depth-first: children are handled before the object itself. Reading renderer.material gives
	/// each renderer its own material instance, so shared materials are not changed.
	/// </summary>
	public static void SetAlphaRecursive(GameObject obj, float alpha)
	{
		for (int i = 0 ; i < obj.transform.childCount; i++)
		{
			GameObject childObj = obj.transform.GetChild(i).gameObject;
			SetAlphaRecursive(childObj, alpha);
		}
		Renderer renderer = obj.renderer;
		if(renderer != null)
		{
			Color c = renderer.material.color;
			c.a = alpha;
			renderer.material.color = c;
		}
	}
		/// <summary>
		/// Scratch list reused by every SpawnAutoMagnetLoot call and cleared at its start.
		/// </summary>
		private static List<GameObject> msLootResults = new List<GameObject>();

	public static void SpawnAutoMagnetLoot(Vector3 spawnPosition, GameObject target, FLootTable lootTable)
	{		
		// Spawned loot scatters along the hero's current horizontal facing.
		SpawnAutoMagnetLoot(spawnPosition, target, lootTable, FApp.Hero.HorizontalDirection);
	}
	
	public static void SpawnAutoMagnetLoot(Vector3 spawnPosition, GameObject target, FLootTable lootTable, Vector3 horizontalDirection)
	{
		if(lootTable == null)
		{
			return;
		}

		// Depth is forced to a fixed value whatever the caller passed.
		spawnPosition.z = 1.8f;
		
		msLootResults.Clear();
		
		if(lootTable != null)
		{
			lootTable.Evaluate(msLootResults, FApp.Random);
		}
		
		for(int i = 0; i < msLootResults.Count; ++i)
		{
			if(msLootResults[i] == null)
			{
				continue;
			}

			// A pooled variant named with the "AutoMagnet" suffix is preferred; the plain name is
			// the fallback.
			GameObject gameObj = FObjectManager.GetObject(msLootResults[i].name + "AutoMagnet", true);

			if(gameObj == null)
				gameObj = FObjectManager.GetObject(msLootResults[i].name, true);

			if(gameObj == null)
			{
				Debug.LogError("Could not spawn loot of type '" + msLootResults[i].name + "' since the pool couldn't give us one");
			}
			else
			{
				gameObj.transform.position = spawnPosition;
				FParabolicMotion motion = gameObj.GetComponent<FParabolicMotion>();
				if(motion == null)
				{
					motion = gameObj.AddComponent<FParabolicMotion>();
				}
				
				// Items spread out by index along horizontalDirection.x: with x = 1, item 0 lands
				// 6 units away, item 1 at 7.5 and item 2 at 9, each raised by a random 0 to 2
				// units.
				Vector3 finalPosition = spawnPosition + new Vector3(horizontalDirection.x * (i * 1.5f + 6.0f), FApp.Random.RangeFloat(0.0f, 2.0f), 0.0f);
				
				motion.FinalPosition = finalPosition;
				motion.FlightTime = 1.0f;
				motion.MaxHeight = finalPosition.y + FApp.Random.RangeFloat(4.0f, 6.0f);
				motion.CollectableDelay = 0.25f;

				FCollectable collectable = gameObj.GetComponent<FCollectable>();
				if(collectable != null)
				{
					// The item cannot be picked up while it is in flight; only collectables that
					// do not ignore auto-magnet get the target.
					collectable.IsCollectable = false;

					if (!collectable.IgnoreAutoMagnet)
					{
						motion.AutoMagnetTarget = target;
					}
				}
					
				// Motions that do not start themselves on Start are started here, so pooled
				// objects that are reused still launch.
				if (!motion.InitOnStart)
				{
					motion.Init();
				}
			}
		}
	}

	public static Vector3 ConvertTouchToWorldPoint(Vector2 p, float worldZ)
	{
		Vector3 result = Camera.mainCamera.ScreenToWorldPoint(new Vector3(p.x, p.y, 0.0f));
		result.z = worldZ;
		return result;
	}
	
	// smoothly interpolates a value from zero to one (inclusive) via Hermite interpolation.
	// see http://en.wikipedia.org/wiki/Smoothstep
	public static float smoothstep(float x)
	{
		// Expects x in [0,1]: 0.5 gives 0.25 * 2 = 0.5, and 0.25 gives 0.0625 * 2.5 = 0.15625.
		return x * x * (3 - 2 * x);
	}
	
	public static float smoothstep(float minVal, float maxVal, float x)
	{
		// Maps x to [0,1] relative to the range and clamps it. With min 10, max 20 and x 15, this
		// gives 0.5 and the result is 0.5.
		x = Mathf.Clamp01((x - minVal) / (maxVal - minVal));
		return smoothstep(x);
	}

	// returns true if gameObject or one of its children has a FPlatformEditor component of type partType
	public static bool HasPlatformEditorInHierarchyWithPartType(GameObject gameObject, FPlatformEditor.PartType partType)
	{
		FPlatformEditor[] components = gameObject.GetComponentsInChildren<FPlatformEditor>();
		foreach (FPlatformEditor component in components)
		{
			if (component.Type == partType)
			{
				return true;
			}
		}

		return false;


	}

	/// <summary>
	/// Tests only the descendants, not parent itself, and searches depth-first. An unrecognised
	/// type name adds nothing.
	/// </summary>
	public static void FindChildrenRecursive(GameObject parent, string typeName, List<GameObject> results)
	{
		FType type = FTypeManager.GetTypeByName(typeName);
		if (type == FType.Unknown)
		{
			return;
		}

		for (int i = 0; i < parent.transform.childCount; ++i)
		{
			GameObject child = parent.transform.GetChild(i).gameObject;

			if (FTypeManager.IsType(child, type))
			{
				results.Add(child);
			}
			
			FindChildrenRecursive(child, typeName, results);
		}
	}
	
	/// <summary>
	/// Recursion continues into children even after they are deactivated, so matching names deeper
	/// down are also changed.
	/// </summary>
	public static void EnableChildrenRecursive(GameObject parent, List<string> names, bool enable)
	{
		for (int i = 0; i < parent.transform.childCount; ++i)
		{
			GameObject child = parent.transform.GetChild(i).gameObject;
			
			if (names.Contains(child.name))
			{
				child.SetActive(enable);
			}
			
			EnableChildrenRecursive(child, names, enable);
		}
	}

	public static void Shuffle<T>(IList<T> list, int startIndex = 0, int endIndex = -1)
	{
		// A negative or too-large endIndex means the last element, so the shuffled range runs from
		// startIndex to the end of the list.
		if ((endIndex < 0) || (endIndex > (list.Count - 1)))
		{
			endIndex = list.Count - 1;
		}
		for (int i = startIndex; i < endIndex; i++)
		{
			int iSwap = (int)FApp.Random.RangeUInt((uint)i, (uint)endIndex);
			T tmp = list[i];
			list[i] = list[iSwap];
			list[iSwap] = tmp;
		}
	}
	
	public static bool StringValid(string s)
	{
		if (s == null)
		{
			return false;
		}

		if (s.Length <= 0)
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// The name must match a defined member exactly. On failure, result keeps its previous value.
	/// </summary>
	public static bool EnumTryParse<T>(string name, ref T result)
	{
		if (name == null)
		{
			return false;
		}
		
		if (!Enum.IsDefined(typeof(T), name))
		{
			return false;
		}

		result = (T)Enum.Parse(typeof(T), name);
		return true;
	}

	public static FGameplayEventHandler GetOrCreateGameplayEventHandler(GameObject o)
	{
		FGameplayEventHandler handler = o.GetComponent<FGameplayEventHandler>();
		if (handler != null)
		{
			return handler;
		}
		
		// Adds a handler only when none exists, so repeated calls return the same component.
		handler = o.AddComponent<FGameplayEventHandler>();
		
		return handler;
	}
	
	// wraps words to have all lines be approximately the same length
	// assumes the text has a colorless font wrapping so the colors don't mess
	// up anything.  This won't work with TextMeshes.
	public static string BalancedWordWrap(string input, int lines)
	{
		if (lines <= 1)
		{
			return input;
		}

		// Target line length is length divided by lines using integer division: 20 characters over
		// 2 lines gives 10.
		int inputCharacters = input.Length;
		int charactersPerLine = Mathf.CeilToInt(inputCharacters / lines);

		string result = string.Empty;

		int inputCursorPosition = 0;
		int resultCharactersOnThisLine = 0;

		while (inputCursorPosition < inputCharacters)
		{
			// A break is made only at the first space after the target is reached. The space is
			// replaced by the newline, and the counter is set to -1 so that the increment below
			// restarts it at 0.
			if ((resultCharactersOnThisLine >= charactersPerLine) && (input[inputCursorPosition] == ' '))
			{
				result += '\n';
				resultCharactersOnThisLine = -1;
			}
			else
			{
				result += input[inputCursorPosition];
			}

			inputCursorPosition++;
			resultCharactersOnThisLine++;
		}

		return result;
	}

	public static string TimeIntervalToString(float timeInSeconds)
	{
		string result = string.Empty;

		// Breaks the time into days, hours and minutes, each floored, and rounds the remaining
		// seconds. Units that come out zero are left out, so 3725 gives "1 hour 2 minutes 5
		// seconds" and 0 gives an empty string.
		int days = Mathf.FloorToInt(timeInSeconds / cSecondsPerDay);
		timeInSeconds -= days * cSecondsPerDay;
		if (days > 1)
		{
			result += days + " days ";
		}
		else if (days == 1)
		{
			result += days + " day ";
		}

		int hours = Mathf.FloorToInt(timeInSeconds / cSecondsPerHour);
		timeInSeconds -= hours * cSecondsPerHour;
		if (hours > 1)
		{
			result += hours + " hours ";
		}
		else if (hours > 0)
		{
			result += hours + " hour ";
		}

		int minutes = Mathf.FloorToInt(timeInSeconds / cSecondsPerMinute);
		timeInSeconds -= minutes * cSecondsPerMinute;
		if (minutes > 1)
		{
			result += minutes + " minutes ";
		}
		else if (minutes == 1)
		{
			result += minutes + " minute ";
		}

		int seconds = Mathf.RoundToInt(timeInSeconds);
		if (seconds > 1)
		{
			result += seconds + " seconds";
		}
		else if (seconds == 1)
		{
			result += seconds + " second";
		}

		// Removes the separator space left by the last unit that was written.
		result = result.TrimEnd(new char[]{' '});
		return result;
	}

	/// <summary>
	/// Folders are tried in a fixed order and the first match is returned, so a name used in two
	/// folders resolves to the earlier one. Returns null if none match.
	/// </summary>
	public static GameObject SearchForPrefab(string prefabName)
	{
		GameObject prefab;
		
		// prefabs
		prefab = Resources.Load("Prefabs/" + prefabName) as GameObject;

		if (prefab != null)
		{
			return prefab;
		}
			
		// collectables
		prefab = Resources.Load("Prefabs/Collectables/" + prefabName) as GameObject;
		if(prefab != null)
		{
			return prefab;
		}
		
		// misc
		prefab = Resources.Load("Prefabs/Misc/" + prefabName) as GameObject;
		if(prefab != null)
		{
			return prefab;
		}
		
		// platforms
		prefab = Resources.Load("Prefabs/Platforms/" + prefabName) as GameObject;
		if(prefab != null)
		{
			return prefab;
		}

		// hazards
		prefab = Resources.Load("Prefabs/Hazards/" + prefabName) as GameObject;
		if (prefab != null)
		{
			return prefab;
		}
	
		// mobs
		prefab = Resources.Load("Prefabs/Mobs/" + prefabName) as GameObject;
		if (prefab != null)
		{
			return prefab;
		}

		// gibs
		prefab = Resources.Load("Prefabs/Gibs/" + prefabName) as GameObject;
		if (prefab != null)
		{
			return prefab;
		}

		return null;
	}

#region SHA1 Hashing
	/// <summary>
	/// One shared hash object and encoder, reused by every hashing call.
	/// </summary>
	public static SHA1 SHA1Provider = new SHA1CryptoServiceProvider();
	public static UTF8Encoding StringEncodingUTF8 = new UTF8Encoding();
	
	public static byte[] SHA1Hash(string str)
	{
		byte[] strBytes = StringEncodingUTF8.GetBytes(str);
		return SHA1Provider.ComputeHash(strBytes);
	}

	public static string SHA1HashToString(string str)
	{
		// Hash the string
		byte[] hash = SHA1Hash(str);
		
		// Convert the result to a string
		StringBuilder hashStr = new StringBuilder();
		
		for (int i = 0; i < hash.Length; ++i)
		{
			// Each byte becomes two lowercase hex digits, for example 0x0A becomes "0a".
			hashStr.Append(Convert.ToString(hash[i], 16).PadLeft(2, '0'));
		}
		
		// Returned the hashed string
		return hashStr.ToString().PadLeft(32, '0');
	}
#endregion
	
	// convert pointer at the given location into a string.
	public static string MarshalIntPtrToUTF8(System.IntPtr stringPtr)
	{
		if (stringPtr == System.IntPtr.Zero)
		{
			return null;
		}
		
		// first, count bytes
		int bytes = 0;
		// Counts bytes up to the zero terminator, then copies exactly that many bytes and decodes
		// them as UTF-8.
		while (System.Runtime.InteropServices.Marshal.ReadByte(stringPtr, bytes) > 0)
		{
			++bytes;
		}
		
		byte[] buffer = new byte[bytes];
		Marshal.Copy(stringPtr, buffer, 0, bytes);
		return System.Text.Encoding.UTF8.GetString(buffer);
	}
	
	public static string TrimPrefix(string sourceString, string prefix)
	{
		int keepStartOffset = prefix.Length;
		// Uses the first occurrence of prefix and keeps what follows it: "abc:def" with "abc:"
		// gives "def". Returns empty if prefix is absent or nothing follows it.
		int prefixIndex = sourceString.IndexOf(prefix);
		if (prefixIndex < 0)
		{
			return string.Empty;
		}
		int keepStart = prefixIndex + keepStartOffset;
		if ((keepStart >= 0) && (keepStart < sourceString.Length))
		{
			return sourceString.Substring(keepStart);
		}
		
        return string.Empty;
	}
	
	// decodes an asset from assets/resources/assetName as a bitmap, and
	// returns an array of colors.  The aspect ratio is 4x4, since that's
	// what Unity demands.
	public static Color32[] DecodeAssetAsImage(string assetName, out int width, out int height)
	{
		TextAsset colorAsset = Resources.Load(assetName) as TextAsset;
		if (colorAsset == null)
		{
			Debug.LogError("could not load asset: " + assetName);
			width = 0; height = 0;
			return null;
		}
		
		// size here doesn't matter, since LoadImage will resize, so 4x4
		// is harmless.
		Texture2D tmp = new Texture2D(4, 4);
		// LoadImage decodes the asset's raw image bytes and resizes tmp to match. The text asset
		// is then unloaded and the temporary texture destroyed, so only the pixel array remains.
		tmp.LoadImage(colorAsset.bytes);
		Resources.UnloadAsset(colorAsset);
		width = tmp.width;
		height = tmp.height;
		Color32[] result = tmp.GetPixels32();
		GameObject.DestroyImmediate(tmp);
		
		return result;
	}
	
	public static Texture2D LoadSplitTexture(string colorAssetName, string alphaAssetName)
	{
		// load color map - gives us our dimensions, too.
		int colorWidth, colorHeight;
		Color32[] colorPixels = DecodeAssetAsImage(colorAssetName, out colorWidth, out colorHeight);
		if (colorPixels == null)
		{
			return null;
		}
		
		// load alpha map
		int alphaWidth, alphaHeight;
		Color32[] alphaPixels = DecodeAssetAsImage(alphaAssetName, out alphaWidth, out alphaHeight);
		if (alphaPixels == null)
		{
			return null;
		}
		
		// Pixels are paired by index, so the two images must have identical dimensions.
		if ((alphaWidth != colorWidth) || (alphaHeight != colorHeight))
		{
			Debug.LogError("alpha and color textures have different dimensions");
			return null;
		}
		
		// combine!
		for (int i = 0; i < colorPixels.Length; i++)
		{
			// Alpha is taken from the green channel of the alpha image.
			colorPixels[i].a = alphaPixels[i].g;
		}
		
		Texture2D result = new Texture2D(colorWidth, colorHeight, TextureFormat.ARGB32, false);
		result.SetPixels32(colorPixels);
		// No mipmaps are built, and the CPU copy of the pixels is released, so the result can no
		// longer be read back.
		result.Apply(false, true);
			
		return result;
	}
	
	public static T[] Concat<T>(this T[] x, T[] y)
	{
		var oldLen = x.Length;
		// Array.Resize allocates a new array, so the caller's x is not changed and the returned
		// array must be used.
		Array.Resize<T>(ref x, x.Length + y.Length);
		Array.Copy(y, 0, x, oldLen, y.Length);
		return x;
	}
	
	public static void Execute(string command, string arguments)
	{
		System.Diagnostics.Process process = new System.Diagnostics.Process();
		process.StartInfo.FileName = command;
		process.StartInfo.Arguments = arguments;
		process.StartInfo.RedirectStandardError = false;
		process.StartInfo.RedirectStandardOutput = false;
		process.StartInfo.CreateNoWindow = true;
		process.StartInfo.UseShellExecute = true;
		
		// Blocks the calling thread until the launched process exits.
		process.Start();
		process.WaitForExit();
		process.Close();
	}
}
