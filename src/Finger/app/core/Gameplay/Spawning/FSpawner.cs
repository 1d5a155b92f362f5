/*
 * Keeps one instance of a prefab under this object, taking it from FObjectManager by the prefab's
 * name when one is available and instantiating it otherwise. In play mode, Start replaces any
 * existing instance with a fresh one. The event handlers tie spawning and releasing to this
 * object's own get and release through FObjectManager. In edit mode, Update keeps the instance
 * aligned with this object.
 */
using System;
using UnityEngine;
using P31RestKit;


[ExecuteInEditMode]
public class FSpawner : MonoBehaviour
{
    public GameObject Prefab;
    public GameObject Instance;

    
    
    private void Start()
    {
        if (Application.isPlaying)
        {
            Release();
            Spawn();
        }

        FObjectManagerEventHandler handler = FObjectManager.GetEventHandler(gameObject);
        // The subscriptions happen in edit mode too; only the Release/Spawn above depends on play
        // mode.
        handler.GetObject += new FObjectManagerEventHandler.EventHandler(OnGetObject);
        handler.ReleaseObject += new FObjectManagerEventHandler.EventHandler(OnReleaseObject);
    }



    public void OnGetObject()
    {
        Spawn();
    }

    public void OnReleaseObject()
    {
        Release();
    }



    private void Update()
    {
        if (Instance && !Application.isPlaying)
        {
            Instance.transform.position = gameObject.transform.position;
            Instance.transform.rotation = gameObject.transform.rotation;
        }
    }
    


    public void Spawn()
    {
        // Spawn does nothing while an instance is held, so repeated get events do not stack
        // copies.
        if (Instance == null)
        {
            Instance = FObjectManager.GetObject(Prefab.name);
            if (Instance == null)
            {
                Instance = GameObject.Instantiate(Prefab, transform.position, transform.rotation) as GameObject;
            }
            else
            {
                Instance.transform.position = transform.position;
                Instance.transform.rotation = transform.rotation;
            }
            Instance.transform.parent = gameObject.transform;
        }
    }



    public void Release()
    {
        if (Instance == null) return;

		// make sure to stop all coroutines before releasing the object
		FCollectable col = Instance.GetComponent<FCollectable>();
		if( col != null )
		{
			col.StopAllCoroutines();	
		}

        bool success = FObjectManager.ReleaseObject(Instance);
        // An object that FObjectManager does not take back is destroyed, and Instance is cleared
        // either way so the next Spawn fetches or creates a new one.
        if (!success) Destroy(Instance);
        Instance = null;
    }
}
