/*
 * Each frame places this camera at its portal plus the player camera's offset from the other
 * portal, shifted back by the destination workspace's saved lastCameraPosition, so the view
 * through the portal follows the player.
 */
using UnityEngine;

public class PortalCamera : MonoBehaviour
{
    private Transform playerCamera;
    public Transform portal;
    public Transform otherPortal;
    [SerializeField] private PortalEntity portalEntity;

    void Start()
    { 
        Transform player = GameObject.FindGameObjectWithTag("Player").transform;
        // The player's first child is taken as its camera.
        playerCamera = player.GetChild(0);
    }

    void Update()
    {
        Vector3 playerOffset = playerCamera.position - otherPortal.position - portalEntity.portalWorkspace.GetComponent<WorkspaceEntity>().lastCameraPosition;
        transform.position = portal.position + playerOffset;
    }
}
