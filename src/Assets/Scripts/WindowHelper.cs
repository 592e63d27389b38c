/*
 * Returns where the mouse ray from the given camera meets the plane z = zValue facing +z, or
 * Vector3.zero when the ray is parallel to the plane or points away from it.
 */
using UnityEngine;

public class WindowHelper : MonoBehaviour
{
    public static Vector3 GetMouseWorldOnPlane(float zValue, Camera mainCamera)
    {   
        var plane = new Plane(Vector3.forward, new Vector3(0, 0, zValue));
        var mouseRay = mainCamera.ScreenPointToRay(Input.mousePosition);

        if (plane.Raycast(mouseRay, out float distance))
        {
            return mouseRay.GetPoint(distance);
        }

        return Vector3.zero;
    }
}
