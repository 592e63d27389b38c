/*
 * Sets the hardware cursor: index 0 restores the system default through a null texture, and any
 * other index uses that entry of cursorImages, with isDefaultCursor tracking which case is in
 * effect.
 */
using UnityEngine;

public class CursorController : MonoBehaviour
{
    public Texture2D[] cursorImages;
    public bool isDefaultCursor = true;

    public void SetCursorImage(int index) {
        if (index == 0) {
                        Cursor.SetCursor(null, new Vector2(0, 0), CursorMode.Auto);
                        
                        if (!isDefaultCursor) {
                            isDefaultCursor = true;
                        }
                } else {
                        // The hotspot is the image center, so a 32 by 32 texture gets (16, 16); an
                        // index outside cursorImages throws.
                        Vector2 targetCursor = new Vector2(
                            cursorImages[index].width / 2f,
                            cursorImages[index].height / 2f
                        );
                        
                        Cursor.SetCursor(
                            cursorImages[index],
                            targetCursor,
                            CursorMode.Auto
                        );

                        if (isDefaultCursor) {
                            isDefaultCursor = false;
                        }
                }
    }
}
