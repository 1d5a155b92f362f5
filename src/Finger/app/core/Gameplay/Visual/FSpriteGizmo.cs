/*
 * Draws a named icon at this object's position in the scene view.
 */
using UnityEngine;



public class FSpriteGizmo : MonoBehaviour
{
    public string GizmoFilename;



    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, GizmoFilename);
    }
}
