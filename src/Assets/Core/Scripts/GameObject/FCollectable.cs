/*
 * Makes a pooled object collectable: Start subscribes to the object manager's get and release
 * events, fetches the collect sound set by name and runs OnGetObject once. Collect starts the
 * DoCollect coroutine. It can fly the object toward the target, plays collection particles, waits
 * for the overridable FinalizeCollect, then fires the gameplay collect event, records a Collect
 * stat and hands the object back through DestroySelf. Subclasses hook in by overriding Init,
 * FinalizeCollect and Collect.
 */
using UnityEngine;
using System.Collections;

public class FCollectable : MonoBehaviour
{
	public bool DestroyWhenCollected = true;
	public bool AnimateToTargetWhenCollected = true;
	public bool IsCollectable = true;
	public bool ForceNoRotation = true;
	public bool MakeCollectableAtEndOfMotion = true;
	public string CollectSoundSetName;
	public string CollectionParticles;
	public bool CenterCollectionParticlesOnY;
	public bool OrientCollectionParticlesOnX;
	public bool AutoMagnetMode;
	public bool IgnoreAutoMagnet;
	
	protected FSoundSet mCollectSoundSet;
	
	void Awake()
	{
	}
	
	protected void Start()
	{
		FObjectManagerEventHandler objManagerEventHandler = FObjectManager.GetEventHandler (gameObject);
		objManagerEventHandler.GetObject += new FObjectManagerEventHandler.EventHandler( OnGetObject );
		objManagerEventHandler.ReleaseObject += new FObjectManagerEventHandler.EventHandler( OnReleaseObject );
		
		mCollectSoundSet = FApp.SoundManager.GetSoundSet(CollectSoundSetName);
		
		// Runs the same setup that the GetObject event triggers on later reuses, so the first
		// activation also goes through Init.
		OnGetObject();
	}
	
	public virtual void OnGetObject()
	{
		Init();
	}
	
	protected virtual void OnReleaseObject()
	{
		// Strips any arc added when the object was thrown out as loot, so it does not carry over
		// into the object's next use from the pool.
		RemoveParabolicMotion();
	}
	
	public virtual void Init()
	{
		if (ForceNoRotation)
		{
			transform.rotation = Quaternion.identity;
		}

		Vector3 newPosition = transform.position;
		newPosition.z = 0;
		transform.position = newPosition;
	}
	
	public void RemoveParabolicMotion()
	{
		if (!AutoMagnetMode)
		{
			FParabolicMotion parabolicMotion = gameObject.GetComponent<FParabolicMotion>();
			if (parabolicMotion != null)
			{
				Destroy( parabolicMotion );
			}
		}
	}
	
	public IEnumerator DoCollect( GameObject target )
	{
		if (AnimateToTargetWhenCollected)
		{
			RemoveParabolicMotion();
			
			float velocity = 5.0f;
			while (true)
			{
				Vector3 targetPos = target.transform.position;
				CharacterController charCont = target.GetComponent<CharacterController>();
				if ( charCont != null )
				{
					targetPos = charCont.transform.position + charCont.center;
				}
				
				float distanceFromTarget = Vector3.Distance(targetPos, gameObject.transform.position);
				float distanceToMove = velocity * Time.deltaTime;
				// Stops once the next step would leave less than 0.5 units; the object is not
				// snapped onto the target.
				if (distanceFromTarget - distanceToMove < 0.5f)
				{
					break;
				}
				else
				{
					// With t = distanceToMove / distanceFromTarget the lerp moves exactly
					// distanceToMove along the line. For example, 10 units away at 0.02 s per
					// frame and velocity 5 gives a 0.1 unit step and t = 0.01; velocity then grows
					// by 75 per second, to 6.5 here.
					gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, targetPos, distanceToMove / distanceFromTarget);
					
					velocity += 75.0f * Time.deltaTime;
				}
				
				yield return null;
			} 
		}
		
		if (!string.IsNullOrEmpty(CollectionParticles))
		{
			GameObject particle = FObjectManager.GetObject(CollectionParticles);
			if (particle != null)
			{
				Vector3 newPosition = gameObject.transform.position;
				
				if (CenterCollectionParticlesOnY && FApp.Hero != null)
				{
					FFloor floor = FApp.World.GetFloor(FApp.Hero.FloorID);
					if (floor != null)
					{
						// Puts the particles 5.5 units above the elevation of the hero's current
						// floor instead of at the collectable's height.
						newPosition.y = floor.Elevation + 5.5f;
					}
				}
				
				particle.transform.position = newPosition;
				
				if (OrientCollectionParticlesOnX && FApp.Hero != null)
				{
					if (FApp.Hero.HorizontalDirection.x < 0)
					{
						Quaternion newRotation = particle.transform.rotation;
						Quaternion angleRotation = Quaternion.Euler(0, 180, 0);

						newRotation *= angleRotation;

						particle.transform.rotation = newRotation;
					}
				}
				
				ParticleSystem system = particle.GetComponent<ParticleSystem>();
				if (system != null)
				{
					system.Play();
				}
			}
		}
		
		// The gameplay event, the stat and the release all wait until FinalizeCollect, including
		// any subclass additions, has finished.
		yield return StartCoroutine(FinalizeCollect(target));
		FGameplayEventHandler gameplayEventHandler = GetComponent<FGameplayEventHandler>();
		if (gameplayEventHandler != null)
		{
			gameplayEventHandler.OnCollect(gameObject);
		}
		FApp.StatManager.Event(gameObject, FStat.StatAction.Collect, 1);
		if (DestroyWhenCollected)
		{
			DestroySelf();
		}
	}

	public void DestroySelf()
	{
		// Release goes through a parent FSpawner when there is one, otherwise back to the object
		// pool, with Destroy as the last resort when the pool refuses the object.
		GameObject parentObject = null;
		if (gameObject.transform.parent)
		{
			parentObject = gameObject.transform.parent.gameObject;
		}
		
		FSpawner parentSpawner = null;
		if (parentObject)
		{
			parentSpawner = parentObject.GetComponent( typeof( FSpawner ) ) as FSpawner;
		}
		
		if (parentSpawner)
		{
			parentSpawner.Release();
		}
		else
		{
			bool success = FObjectManager.ReleaseObject(gameObject);
			if (!success)
			{
				// fallback to destroying the object is the object manager fails
				// usually this gets called for objects in a room but not auto-spawned
				Destroy(gameObject);
			}
		}
	}
	
	public virtual IEnumerator FinalizeCollect( GameObject target )
	{
		// play the sound
		if (mCollectSoundSet != null)
		{
			mCollectSoundSet.PlayAtPoint(gameObject.transform.position);
		}
		
		// wait until the next frame
		yield return null;
	}
	
	public virtual void Collect( GameObject target )
	{
		StartCoroutine( DoCollect(target) );
	}
	
	protected void SpawnParticle( Vector3 position, float zOffset, string particles )
	{
        GameObject particle = FObjectManager.GetObject( particles );
        if (particle != null)
        {
            Vector3 newPosition = position;
            newPosition.z += zOffset;
            particle.transform.position = newPosition;
			
            ParticleSystem system = particle.GetComponent<ParticleSystem>();
            if (system != null)
            {
                system.Play();
            }
        }
	}
}
