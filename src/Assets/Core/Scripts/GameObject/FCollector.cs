/*
 * Passes objects that enter this trigger to their FCollectable, and repeats this every 0.2 seconds
 * while they stay. Collection is skipped when a non-trigger object on the Default layer lies
 * between the collector and the object. Collected items are credited to CollectorTarget rather
 * than to this object.
 */
using UnityEngine;

public class FCollector : MonoBehaviour
{
	public GameObject CollectorTarget;
	
	protected const float cStayCheckTimeout = 0.2f;
	protected const float cDistanceFudgeFactor = 0.4f;
	
	protected float mStayTimer;
	
	void OnTriggerEnter( Collider other )
	{
		GameObject collidee = other.gameObject;
		Collect(collidee);
		
		mStayTimer = cStayCheckTimeout;
	}
	
	void OnTriggerStay( Collider other )
	{
		mStayTimer -= Time.deltaTime;
		if (mStayTimer <= 0)
		{
			mStayTimer = cStayCheckTimeout;

			GameObject collidee = other.gameObject;
			Collect(collidee);
		}
	}

	public void Collect( GameObject obj )
	{
		FCollectable collectable = obj.GetComponent<FCollectable>();
		if (collectable == null)
		{
			return;
		}
		
		if (!collectable.IsCollectable)
		{
			return;
		}
		
		// The offset becomes a unit direction, and 0.4 is taken off the distance so the ray stops
		// short of the collectable itself; an item 1.0 away casts a ray of 0.6.
		Vector3 offset = obj.transform.position - transform.position;
		float dist = offset.magnitude;
		offset *= (1.0f / dist);
		dist -= cDistanceFudgeFactor;
		
		if (dist > 0)
		{
			// check if there any actual objects in the way
			int layerMask = FPhysicsLayers.GetLayerMask(Layers.Default);
			
			RaycastHit raycastHit;
			bool hit = FUtil.RaycastWithoutTriggers(transform.position, offset, out raycastHit, dist, layerMask);
			if (hit)
			{
				return;
			}
		}
		
		// one that goes when collected is collected once, however long it stays
		collectable.IsCollectable = !collectable.DestroyWhenCollected;
		collectable.Collect(CollectorTarget);
	}
}
