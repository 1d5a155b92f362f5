/*
 * A panel that the HUD stacks. Its empty virtual Update lets each screen add per-frame handling.
 */
using UnityEngine;

public class FScreen : FPanel
{
	public virtual void Update()
	{
	}
}
