/*
 * Shows an input hint: an icon chosen from the first connected joystick, with a text label to its
 * right, pinned to the left or right edge of the camera view. Start picks the sprite, moves the
 * label past the icon and aligns once. A hint whose waitForThisController is set stays enabled. In
 * Update it waits for that hint's isDone, then re-aligns beside it, so hints can be chained in a
 * row.
 */
using UnityEngine;
using System.Collections.Generic;

public class ControllerInstruction : MonoBehaviour {
    public enum Alignment
    {
        None,
        Left,
        Right
    }

    public enum AlignBy
    {
        Unit,
        Pixel
    }

    public bool isDone;
    public static string[] joystickNames;
    public Sprite keyboardControl;
    public Sprite genericUsbController;
    public Sprite xbox360Controller;
    public Sprite xboxOneController;
    public Sprite wirelessController;
    public TextMesh textLabel;
    private SpriteRenderer spriteRenderer;
    public ControllerInstruction.Alignment alignment;
    public ControllerInstruction.AlignBy alignBy;
    public Vector2 offSet;
    public ControllerInstruction waitForThisController;
    public List<TextMesh> textLabelShadows = new List<TextMesh>();

    void Start()
    {
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();

        if (spriteRenderer)
        {
            spriteRenderer.sprite = keyboardControl;
            if (InputMapper.instance)
            {
                if(InputMapper.instance.joysticks.Count > 0)
                {
                    // Only joysticks[0] decides the icon. Xbox 360 and Linux Xbox names share one
                    // sprite, PlayStation 4 names use wirelessController, and any other name gets
                    // the generic USB sprite.
                    if (InputMapper.instance.joysticks[0].joystickName == InputMapper.JoystickName.XBox360_macOS || InputMapper.instance.joysticks[0].joystickName == InputMapper.JoystickName.XBox360_Windows || InputMapper.instance.joysticks[0].joystickName == InputMapper.JoystickName.XBox_Linux)
                    {
                        spriteRenderer.sprite = xbox360Controller;
                    }
                    else if (InputMapper.instance.joysticks[0].joystickName == InputMapper.JoystickName.XBoxOne_macOS || InputMapper.instance.joysticks[0].joystickName == InputMapper.JoystickName.XBoxOne_Windows)
                    {
                        spriteRenderer.sprite = xboxOneController;
                    }
                    else if (InputMapper.instance.joysticks[0].joystickName == InputMapper.JoystickName.PlayStation4_Linux || InputMapper.instance.joysticks[0].joystickName == InputMapper.JoystickName.PlayStation4_macOS || InputMapper.instance.joysticks[0].joystickName == InputMapper.JoystickName.PlayStation4_Windows)
                    {
                        spriteRenderer.sprite = wirelessController;
                    }
                    else
                    {
                        spriteRenderer.sprite = genericUsbController;
                    }
                }
                else
                {
                    spriteRenderer.sprite = keyboardControl;
                }
            }
        }
        if (textLabel) //offset the label so that it doesn't overlap the icon, regardless of the text length.
        {
            textLabel.transform.localPosition = new Vector3( spriteRenderer.sprite.bounds.size.x, textLabel.transform.localPosition.y, textLabel.transform.localPosition.z );
        }
        Align(Vector3.zero);
        // With no hint to wait for, this first alignment is final. The component marks itself done
        // and disables itself, so Update never runs.
        if (!waitForThisController)
        {
            isDone = true;
            this.enabled = false;
        }
    }

    void Update()
    {
        if (waitForThisController)
        {
            if (waitForThisController.isDone)
            {
                float icon1Size = waitForThisController.spriteRenderer.sprite.bounds.size.x;
                // This uses the same width estimate as Align: icon width plus half a unit per
                // character, plus one more half unit. For example, a 1.5-unit icon with "Skip"
                // gives 1.5 + 2.5 = 4 units, and this hint is pushed that far inward.
                float icon1padding = ((float)waitForThisController.textLabel.text.Length + 1) * 0.5f;
                float totalSize = icon1Size + icon1padding;
                // Align adds offSet.y to the current height, which Start's Align has done already.
                if (alignment != Alignment.None) transform.localPosition -= new Vector3(0f, offSet.y, 0f);
                Align(new Vector3(totalSize, 0f, 0f));
                isDone = true;
                this.enabled = false;
            }
        }
    }

    /// <summary>
    /// Puts the hint against a camera edge taken from
    /// PixelArtUtils.NearestPoint(Globals.mainCameraWidth). With Alignment.None nothing moves. Each
    /// call adds offSet.y to the current y, so a second call stacks it unless it is removed first.
    /// </summary>
    void Align(Vector3 extraOffset)
    {
        float iconSize = spriteRenderer.sprite.bounds.size.x;
        float textSize = ((float)textLabel.text.Length + 1) * 0.5f;
        float totalSize = iconSize + textSize;
        float position = 0f;
        if (alignBy == AlignBy.Unit)
        {
            position = PixelArtUtils.NearestPoint(Globals.mainCameraWidth);
            if (alignment == Alignment.Left)
            {
                transform.localPosition = new Vector3(-position + offSet.x + extraOffset.x, transform.localPosition.y + offSet.y, transform.localPosition.z);
            }
            else if (alignment == Alignment.Right)
            {
                // The right edge subtracts the estimated width so the hint ends at the edge. With
                // edge 10, offSet.x 0, a 1-unit icon and "Next" (2.5), x = 10 - 3.5 = 6.5; a
                // non-zero extraOffset.x moves it further left.
                transform.localPosition = new Vector3( position + offSet.x - totalSize - extraOffset.x, transform.localPosition.y + offSet.y, transform.localPosition.z);
            }
        }
        else if(alignBy == AlignBy.Pixel)
        {
            // In Pixel mode offSet.x counts pixels and is scaled by pixelSize. The hint is
            // mirrored about the center, at -position or +position, and totalSize and extraOffset
            // are not used.
            position = PixelArtUtils.NearestPoint(Globals.mainCameraWidth) + (offSet.x * PixelArtUtils.pixelSize);
            if (alignment == Alignment.Left)
            {
                transform.localPosition = new Vector3(-position, transform.localPosition.y + offSet.y, transform.localPosition.z);
            }
            else if (alignment == Alignment.Right)
            {
                transform.localPosition = new Vector3(position, transform.localPosition.y + offSet.y, transform.localPosition.z);
            }
        }
    }
}
