// displays a gizmo whose bounds match the object's collider bounds if
// it has a collier (and default to a unit cube otherwise).
// We use this to more easily visualize attract values in the editor, since
// making that more robust by putting it in the attributes editor is a bit
// harder due to child windows not appearing correctly in the hierarchy
using UnityEngine;


public class FWireboxGizmo : MonoBehaviour
{
	public bool Solid = false;

	private void OnDrawGizmos()
	{
		if (collider != null)
		{
			if (Solid)
			{
				Gizmos.DrawCube(transform.position, collider.bounds.size);
			}
			else
			{
				Gizmos.DrawWireCube(transform.position, collider.bounds.size);
			}
		}
		else
		{
			if (Solid)
			{
				Gizmos.DrawCube(transform.position, Vector3.one);
			}
			else
			{
				Gizmos.DrawWireCube(transform.position, Vector3.one);
			}
		}
	}
}
