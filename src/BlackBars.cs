/*
 * Sizes and colors letterbox or pillarbox bars once at Start, from the current camera size against
 * the fixed MAIN_CAMERA_HEIGHT and MAIN_CAMERA_WIDTH. An exact 16:9 camera needs no bars, so the
 * whole object is removed. Otherwise each assigned bar gets the spare height or width and is
 * destroyed if that spare is zero or negative. A wider screen therefore keeps only the side bars,
 * and a taller one only the top and bottom bars.
 */
using UnityEngine;

public class BlackBars : MonoBehaviour
{
    public SpriteRenderer blackBarTop;
    public SpriteRenderer blackBarBottom;
    public SpriteRenderer blackBarLeft;
    public SpriteRenderer blackBarRight;
    public Color barColor = Color.black;

    void Start()
    {
        if (Globals.mainCameraWidth / Globals.mainCameraHeight == 16f / 9) Destroy(gameObject);
        else
        {
            if (blackBarTop)
            {
                blackBarTop.color = barColor;
                // Top and bottom bars are as tall as the camera height minus MAIN_CAMERA_HEIGHT
                // (8). For example, a height of 9 gives bars 1 unit tall.
                blackBarTop.size = new Vector2(Globals.mainCameraWidth * 2, Globals.mainCameraHeight - Globals.MAIN_CAMERA_HEIGHT);
                if (blackBarTop.size.x <= 0 || blackBarTop.size.y <= 0) Destroy(blackBarTop.gameObject);
            }
            if (blackBarBottom)
            {
                blackBarBottom.color = barColor;
                blackBarBottom.size = new Vector2(Globals.mainCameraWidth * 2, Globals.mainCameraHeight - Globals.MAIN_CAMERA_HEIGHT);
                if (blackBarBottom.size.x <= 0 || blackBarBottom.size.y <= 0) Destroy(blackBarBottom.gameObject);
            }
            if (blackBarLeft)
            {
                blackBarLeft.color = barColor;
                // Side bars take twice the camera height as x and the spare width as y, the
                // reverse of the top and bottom bars.
                blackBarLeft.size = new Vector2(Globals.mainCameraHeight * 2, Globals.mainCameraWidth - Globals.MAIN_CAMERA_WIDTH);
                if (blackBarLeft.size.x <= 0 || blackBarLeft.size.y <= 0) Destroy(blackBarLeft.gameObject);
            }
            if (blackBarRight)
            {
                blackBarRight.color = barColor;
                blackBarRight.size = new Vector2(Globals.mainCameraHeight * 2, Globals.mainCameraWidth - Globals.MAIN_CAMERA_WIDTH);
                if (blackBarRight.size.x <= 0 || blackBarRight.size.y <= 0) Destroy(blackBarRight.gameObject);
            }
        }
    }
}
