/*
 * Per-workspace data: its floor object and a stored camera position.
 */
using UnityEngine;

public class WorkspaceEntity : MonoBehaviour
{
    public GameObject floor;

    public Vector3 lastCameraPosition;
}
