/*
 * Loads prefab templates named in the "ObjectPool" text resource, registers each under a short
 * name, and creates or destroys instances of them on request. Awake makes this component the
 * shared manager in FApp before parsing, because the static AddPrefab and GetObject reach their
 * tables only through FApp.ObjectManager. A name maps to an index in ObjectLists, and each list
 * entry holds the template. GetObject copies that template, and ReleaseObject destroys an
 * instance. Both walk the object's hierarchy to raise FObjectManagerEventHandler events, and Spawn
 * adds placement, particles and a sound on top of GetObject.
 */
using UnityEngine;

using System.Xml;
using System.Collections.Generic;


public class FObjectManager : MonoBehaviour
{
	/// <summary>
	/// Indexed by the values stored in PrefabIndexNames; an entry's position is fixed once added.
	/// </summary>
	protected List<FObjectList> ObjectLists = new List<FObjectList>();
	protected Dictionary<string, int> PrefabIndexNames = new Dictionary<string, int>();
	protected Dictionary<GameObject, int> PrefabIndices = new Dictionary<GameObject, int>();
	
	void Awake()
	{
		// The manager is assigned before LoadXml runs, since AddPrefab dereferences
		// FApp.ObjectManager.
		FApp.Init();
		FApp.ObjectManager = this;
		DontDestroyOnLoad(gameObject);

		XmlDocument document = new XmlDocument();
		try
		{
			// A missing resource leaves txt null, so the next line throws and the catch below logs
			// it.
			TextAsset txt = (TextAsset)Resources.Load("ObjectPool", typeof(TextAsset));
			document.LoadXml(txt.text);
			XmlElement root = document.DocumentElement;
			if (root == null)
				Debug.LogError("Failed to load/parse object pool file");
			else
				LoadXml(root);
		}
		catch (System.Exception e)
		{
			Debug.LogError("Failed to load/parse object pool file: " + e);
		}
	}
	
	public bool LoadXml(XmlElement root)
	{
		bool success = true;
		foreach (XmlNode node in root.ChildNodes)
		{
			if (node.NodeType != XmlNodeType.Element)
			{
				continue;
			}

			XmlElement e = (XmlElement)node;

			// Each child element must carry a non-empty name and an integer count, and the name
			// must resolve to a prefab under "Prefabs/"; otherwise the entry is logged and
			// skipped.
			string name = e.GetAttribute("name");
			if (name == null || name.Length == 0)
            {
				Debug.LogError("missing name in object pool");
                continue;
            }
            int count = 0;
            if (!int.TryParse(e.GetAttribute("count"), out count))
            {
                Debug.LogError("missing count in object pool for " + name);
				continue;
            }
			GameObject go = Resources.Load("Prefabs/" + name) as GameObject;
            if (go == null)
            {
				Debug.LogError("could not load prefab " + name);
                continue;
            }

            // A path such as "Enemies/Bat" is registered as "Bat"; a slash at index 0 is left in
            // place.
            int slash = name.LastIndexOf('/');
            if (slash > 0)
            {
                name = name.Substring(slash + 1);
            }

			bool keepActive = false;
			bool.TryParse(e.GetAttribute("KeepActive"), out keepActive);
			
			// TryParse sets reparent to false when it fails, so the default of true is restored
			// here.
			bool reparent = true;
			if (!bool.TryParse(e.GetAttribute("Reparent"), out reparent))
			{
			    reparent = true; // by default
			}

		    AddPrefab(name, go, count, keepActive, reparent);

            int autoMagnetCount = 0;
            int.TryParse(e.GetAttribute("AutoMagnetCount"), out autoMagnetCount);
            // A collectable may also get a second template, registered under the clone's name with
            // its own count.
            if (autoMagnetCount > 0)
            {
                GameObject amGo = CreateAutoMagnetVariation(go);
                if (amGo != null)
                {
                    AddPrefab(amGo.name, amGo, autoMagnetCount, keepActive, reparent);
                }
            }
		}
		
		return success;
	}
	
	/// <summary>
	/// The clone is kept inactive as a template. It loses its rigidbody and collider, and its
	/// parabolic motion is set not to initialise on start or destroy itself. It is named after the
	/// prefab, so "Coin" becomes "CoinAutoMagnet". DontDestroyOnLoad keeps this runtime-made
	/// template alive across scene loads, as the loaded prefabs are.
	/// </summary>
	public static GameObject CreateAutoMagnetVariation(GameObject originalPrefab)
	{
		GameObject clone = Instantiate(originalPrefab) as GameObject;
		if (clone == null)
		{
			return null;
		}
		FCollectable fc = clone.GetComponent<FCollectable>();
		if (fc == null)
		{
			Debug.LogError("Trying to create automagnet variation for non-collectable: " + originalPrefab.name);
			return null;
		}
        fc.AutoMagnetMode = true;
		FParabolicMotion motion = clone.GetComponent<FParabolicMotion>();
        if (motion == null)
        {
		    motion = clone.AddComponent<FParabolicMotion>();
        }
        motion.DestroyWhenDone = false;
        motion.InitOnStart = false;

		if (clone.rigidbody != null)
		{
			DestroyImmediate(clone.rigidbody);
		}
		if (clone.collider != null)
		{
			DestroyImmediate(clone.collider);
		}
		clone.name = originalPrefab.name + "AutoMagnet";
		DontDestroyOnLoad(clone);
		
		clone.SetActive(false);
		return clone;
	}
	
	/// <summary>
	/// Registers a prefab under the given name and returns its index.
	/// </summary>
	public static int AddPrefab(string name, GameObject templateObject, int count, bool keepActive, bool reparent)
	{
		int index = -1;
		// A duplicate name returns the first registration's index; the new template is not stored.
		if (!FApp.ObjectManager.PrefabIndexNames.TryGetValue(name, out index))
		{
		    // The index is taken as the current count before adding, so it equals the new entry's
		    // list position.
		    index = FApp.ObjectManager.ObjectLists.Count;
		    FApp.ObjectManager.PrefabIndexNames.Add(name, index);

            bool isKinematicRb = false;
            Rigidbody rb = templateObject.transform.rigidbody;
            if (rb != null)
            {
                if (rb.isKinematic)
                {
                    isKinematicRb = true;
                }
            }
			FApp.ObjectManager.ObjectLists.Add(new FObjectList(templateObject, keepActive, isKinematicRb, reparent));
		}
		return index;
	}
	
	/// <summary>
	/// Creates an active instance of the named prefab, or returns null if the name is unknown.
	/// </summary>
	public static GameObject GetObject(string name, bool growPoolIfNeeded = false, Vector3? position = null)
	{
		int index = -1;
		if (FApp.ObjectManager == null || !FApp.ObjectManager.PrefabIndexNames.TryGetValue(name, out index))
		{
			return null;
		}
		FObjectList list = FApp.ObjectManager.ObjectLists[index];

        // Each call makes a fresh copy; it is activated because a template, such as an auto-magnet
        // clone, may be inactive.
        GameObject go = Instantiate(list.Prefab) as GameObject;
        go.SetActive(true);

        if (position.HasValue)
        {
            go.transform.position = position.Value;
        }
		
		// The position is set before handlers are notified, so they see the final placement.
		RecursiveNotifyGet(go);
		return go;
	}
	
	/// <summary>
	/// Notifies the object's handlers of its release and destroys it.
	/// </summary>
	public static bool ReleaseObject(GameObject o)
	{
		// Handlers run before Destroy, while the hierarchy is still intact.
		RecursiveNotifyRelease(o);
        Destroy(o);
		return true;
	}
	
	/// <summary>
	/// Depth-first, parent before children; only the first handler component on each object is
	/// raised.
	/// </summary>
	public static void RecursiveNotifyGet(GameObject o)
	{
		FObjectManagerEventHandler h = o.GetComponent<FObjectManagerEventHandler>();
		if (h != null)
		{
			h.OnGetObject();
		}
		
		foreach (Transform t in o.transform)
		{
			RecursiveNotifyGet(t.gameObject);
		}
	}
	
	public static void RecursiveNotifyRelease(GameObject o)
	{
		FObjectManagerEventHandler h = o.GetComponent<FObjectManagerEventHandler>();
		if (h != null)
		{
			h.OnReleaseObject();
		}
		
		foreach (Transform t in o.transform)
		{
			RecursiveNotifyRelease(t.gameObject);
		}
	}
	
	/// <summary>
	/// Returns the existing handler or adds one, so callers can always subscribe to its events.
	/// </summary>
	public static FObjectManagerEventHandler GetEventHandler(GameObject target)
	{
		FObjectManagerEventHandler h = target.GetComponent<FObjectManagerEventHandler>();
		if (h == null)
		{
			h = target.AddComponent<FObjectManagerEventHandler>();
		}
		return h;
	}
	
	public static GameObject Spawn(string name, Vector3 position, bool playParticles = true, string soundSet = null)
	{
		GameObject clone = FObjectManager.GetObject(name);
		if (clone == null)
		{
			return null;
		}
		
		clone.transform.position = position;
		if (playParticles)
		{
            clone.PlayParticleSystemsAndTrailsRecursive();
		}
		FApp.SoundManager.PlaySoundSetAtPoint(soundSet, position, 1f, 1f, false, true);
		
		return clone;
	}
}
