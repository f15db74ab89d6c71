/*
 * Snaps the object onto the camera's pixel grid for rendering only. When the rendering camera
 * carries a PixelPerfectCamera with retroSnap on, OnWillRenderObject saves the real position and
 * moves the transform, and OnRenderObject restores it. The shouldRestorePosition flag pairs those
 * two calls.
 */
using UnityEngine;

public class PixelSnap : MonoBehaviour
{


    /// <summary>
    /// Stays null without a SpriteRenderer, which leaves the pivot correction at zero.
    /// </summary>
    private Sprite sprite;

    private Vector3 actualPosition;
    private bool shouldRestorePosition;

    // Use this for initialization
    void Start()
    {
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        if (renderer != null)
        {
            sprite = renderer.sprite;
        }
        else
        {
            sprite = null;
        }
    }

    void OnWillRenderObject()
    {

        Camera currentCamera = Camera.current;
        if (!currentCamera)
        {
            return;
        }
        PixelPerfectCamera CameraPerfect = currentCamera.GetComponent<PixelPerfectCamera>();
        bool retroSnap = CameraPerfect == null ? false : CameraPerfect.retroSnap;
        if (!retroSnap)
        {
            return;
        }

        // Lets OnRenderObject restore the real position after drawing, so snapping never
        // accumulates across frames.
        shouldRestorePosition = true;
        actualPosition = transform.position;

        // Screen pixels per world unit, e.g. pixelHeight 720 and orthographicSize 5 give 72.
        float unitsPerPixel = currentCamera.pixelHeight / (2f * currentCamera.orthographicSize);
        float invUnitsPerPixel = 1f / unitsPerPixel;



        //snapping position to camera pixels
        Vector2 cameraPosition = ((Vector3)currentCamera.transform.position).xy();
        Vector2 position = ((Vector3)actualPosition).xy();


        Vector2 relative = position - cameraPosition;
        Vector2 cameraPixelCorrection = new Vector2(0f, 0f);
        // An odd pixel count puts the camera centre mid-pixel, so the grid shifts by half a pixel.
        cameraPixelCorrection.x = (currentCamera.pixelWidth % 2 == 0) ? 0f : 0.5f;
        cameraPixelCorrection.y = (currentCamera.pixelHeight % 2 == 0) ? 0f : 0.5f;
        Vector2 pivotCorrection = new Vector2(0f, 0f);

        // Keeps only the pivot's fractional part, so a pivot at (8.5, 8) adds half an asset pixel
        // in x.
        if (sprite != null)
        {
            //snapping position relative to sprite pivot
            pivotCorrection = sprite.pivot - new Vector2(Mathf.Floor(sprite.pivot.x), Mathf.Floor(sprite.pivot.y));
            if (!retroSnap)
            {
                float multiplier = unitsPerPixel / sprite.pixelsPerUnit;
                pivotCorrection *= multiplier;
            }

        }



        if (retroSnap)
        {
            //we do retro snap to match PPU
            float PPU = CameraPerfect.assetsPixelsPerUnit;
            float invPPU = 1f / PPU;
            float scale = unitsPerPixel / PPU;

            // Converts half a screen pixel into asset pixels: 72 screen pixels per unit with PPU
            // 16 gives scale 4.5, so 0.5 becomes about 0.11.
            cameraPixelCorrection.x /= scale;
            cameraPixelCorrection.y /= scale;

            // With PPU 16 and zero corrections, x = 1.03 is 16.48 asset pixels, rounds to 16 and
            // becomes 1.0.
            relative.x = (Mathf.Round(relative.x / invPPU - cameraPixelCorrection.x) + cameraPixelCorrection.x + pivotCorrection.x) * invPPU;
            relative.y = (Mathf.Round(relative.y / invPPU - cameraPixelCorrection.y) + cameraPixelCorrection.y + pivotCorrection.y) * invPPU;
        }
        else
        {
            //we do whole pixel values
            relative.x = (Mathf.Round(relative.x / invUnitsPerPixel - cameraPixelCorrection.x) + cameraPixelCorrection.x + pivotCorrection.x) * invUnitsPerPixel;
            relative.y = (Mathf.Round(relative.y / invUnitsPerPixel - cameraPixelCorrection.y) + cameraPixelCorrection.y + pivotCorrection.y) * invUnitsPerPixel;
        }


        position = relative + cameraPosition;

        transform.position = new Vector3(position.x, position.y, actualPosition.z);


    }

    void OnRenderObject()
    {
        if (shouldRestorePosition)
        {
            shouldRestorePosition = false;
            transform.position = actualPosition;
        }
    }
}
