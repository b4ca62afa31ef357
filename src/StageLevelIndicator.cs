/*
 * Plays a timed intro banner. After a delay, a background grows vertically while two text lines
 * and two separators slide in from the left to their placed positions. Then each piece slides
 * further right on its own delay, the background shrinks, and the object destroys itself. Start
 * records each element's scene position as its rest point and pushes the element left. Update runs
 * a two-state machine: it waits on timeToShow, moves everything to its rest point, and on arrival
 * computes exit targets 32 units to the right. SetText fills both lines and copies them into their
 * shadow text meshes.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageLevelIndicator : MonoBehaviour
{
    enum State
    {
        Showing,
        Hiding
    };

    /// <summary>
    /// Starts as Showing, the enum's first value, and only changes to Hiding once every element has
    /// reached its rest position.
    /// </summary>
    State state;

    private const float hideTimeOffset = 1f;

    [Header("Background")]
    public Transform background;

    [Header("Line 01")]
    public TextMesh textMeshLine1;
    public Transform textLine1;
    /// <summary>
    /// Rest position read in Start before the element is pushed off to the left; it is the slide-in
    /// target and the base for the exit target.
    /// </summary>
    private Vector3 textLine1StartLocalPosition = new Vector3();
    /// <summary>
    /// Set only when Hiding begins, as the rest position plus 32 units to the right; until then it
    /// stays at zero.
    /// </summary>
    private Vector3 textLine1TargetLocalPosition = new Vector3();

    [Header("Separator 01")]
    public Transform separator1;
    private Vector3 separator1StartLocalPosition = new Vector3();
    private Vector3 separator1TargetLocalPosition = new Vector3();

    [Header("Line 02")]
    public TextMesh textMeshLine2;
    public Transform textLine2;
    private Vector3 textLine2StartLocalPosition = new Vector3();
    private Vector3 textLine2TargetLocalPosition = new Vector3();

    [Header("Separator 02")]
    public Transform separator2;
    private Vector3 separator2StartLocalPosition = new Vector3();
    private Vector3 separator2TargetLocalPosition = new Vector3();

    [Header("Behaviour Times")]
    public float timeToShow = 1;
    private float timeToHideBackground = 1.2f;
    private float timeToHideTextLine1 = 1.0f;
    private float timeToHideSeparator1 = 1.05f;
    private float timeToHideTextLine2 = 1.10f;
    private float timeToHideSeparator2 = 1.15f;

    [Header("Show/Hide Speed")]
    public float showSpeed = 75;

    /// <summary>
    /// Extra text meshes that mirror each line's text, filled by SetText; null entries are skipped.
    /// </summary>
    public List<TextMesh> textMeshLine1Shadows = new List<TextMesh>();
    public List<TextMesh> textMeshLine2Shadows = new List<TextMesh>();

    private string stringLine1;
    private string stringLine2;

    void Start()
    {
        // Inicialização
        if (background)
        {
            // Flattened to zero height so the background can grow back to a y scale of 1 during
            // Showing, at 2 per second, which takes 0.5 s.
            background.localScale = new Vector3(1, 0, 1);
        }

        // Linha 01
        if (textLine1)
        {
            textLine1StartLocalPosition = textLine1.localPosition;
            // Each element is pushed a slightly larger distance left (40, 44, 46, 48), so at the
            // same speed they arrive in a staggered order.
            textLine1.localPosition += Vector3.left * 40;
        }

        // Separador 01
        if (separator1)
        {
            separator1StartLocalPosition = separator1.localPosition;
            separator1.localPosition += Vector3.left * 44;
        }

        // Linha 02
        if (textLine2)
        {
            textLine2StartLocalPosition = textLine2.localPosition;
            textLine2.localPosition += Vector3.left * 46;
        }

        // Separador 02
        if (separator2)
        {
            separator2StartLocalPosition = separator2.localPosition;
            separator2.localPosition += Vector3.left * 48;
        }
    }

    void Update()
    {
        // Se ainda falta tempo para o início da animação...
        if (timeToShow > 0)
        {
            // Nothing else runs during this countdown; the animation starts on the first frame
            // after it reaches zero or below.
            timeToShow -= Time.deltaTime;
        }

        // Caso contrário...
        else
        {
            // The exact equality checks below can succeed because MoveTowards lands exactly on its
            // target once the remaining distance fits in one step.
            if (state == State.Showing)
            {
                // Se todos os elementos chegaram ao seu destino...
                if (background.localScale.y == 1 &&
                    textLine1.localPosition == textLine1StartLocalPosition &&
                    separator1.localPosition == separator1StartLocalPosition &&
                    textLine2.localPosition == textLine2StartLocalPosition &&
                    separator2.localPosition == separator2StartLocalPosition)
                {
                    // The exit targets are taken from the current positions, which here equal the
                    // rest positions, so each exit is a 32-unit slide right at showSpeed, about
                    // 0.43 s.
                    state = State.Hiding;

                    textLine1TargetLocalPosition = textLine1.localPosition + Vector3.right * 32;
                    separator1TargetLocalPosition = separator1.localPosition + Vector3.right * 32;
                    textLine2TargetLocalPosition = textLine2.localPosition + Vector3.right * 32;
                    separator2TargetLocalPosition = separator2.localPosition + Vector3.right * 32;
                }
                // Caso contrário...
                else
                {
                    // Faz background aparecer
                    background.localScale = new Vector3(background.localScale.x, Mathf.MoveTowards(background.localScale.y, 1, 2 * Time.deltaTime), background.localScale.z);

                    // Faz texto da primeira linha aparecer
                    textLine1.localPosition = Vector3.MoveTowards(textLine1.localPosition, textLine1StartLocalPosition, showSpeed * Time.deltaTime);

                    // Faz separador da primeira linha aparecer
                    separator1.localPosition = Vector3.MoveTowards(separator1.localPosition, separator1StartLocalPosition, showSpeed * Time.deltaTime);

                    // Faz texto da segunda linha aparecer
                    textLine2.localPosition = Vector3.MoveTowards(textLine2.localPosition, textLine2StartLocalPosition, showSpeed * Time.deltaTime);

                    // Faz separador da segunda linha aparecer
                    separator2.localPosition = Vector3.MoveTowards(separator2.localPosition, separator2StartLocalPosition, showSpeed * Time.deltaTime);
                }
            }
            else if (state == State.Hiding)
            {
                // Faz background tender para desaparecer
                if (timeToHideBackground > 0)
                {
                    // Each element's delay runs on its own inside Hiding, so a piece starts moving
                    // only after its own countdown reaches zero, while the others may still be
                    // waiting.
                    timeToHideBackground -= Time.deltaTime;
                }
                else
                {
                    // Shrinks at 2 per second, so starting 1.2 s into Hiding the background is
                    // gone about 0.5 s later, at 1.7 s, after the pieces have finished.
                    background.localScale = new Vector3(background.localScale.x, Mathf.MoveTowards(background.localScale.y, 0, 2 * Time.deltaTime), background.localScale.z);
                }

                // Faz texto da primeira linha tender para sumir
                if (timeToHideTextLine1 > 0)
                {
                    timeToHideTextLine1 -= Time.deltaTime;
                }
                else
                {
                    textLine1.localPosition = Vector3.MoveTowards(textLine1.localPosition, textLine1TargetLocalPosition, showSpeed * Time.deltaTime);
                }

                // Faz separador da primeira linha tender para sumir
                if (timeToHideSeparator1 > 0)
                {
                    timeToHideSeparator1 -= Time.deltaTime;
                }
                else
                {
                    separator1.localPosition = Vector3.MoveTowards(separator1.localPosition, separator1TargetLocalPosition, showSpeed * Time.deltaTime);
                }

                // Faz texto da segunda linha tender para sumir
                if (timeToHideTextLine2 > 0)
                {
                    timeToHideTextLine2 -= Time.deltaTime;
                }
                else
                {
                    textLine2.localPosition = Vector3.MoveTowards(textLine2.localPosition, textLine2TargetLocalPosition, showSpeed * Time.deltaTime);
                }

                // Faz separador da segunda linha tender para sumir
                if (timeToHideSeparator2 > 0)
                {
                    timeToHideSeparator2 -= Time.deltaTime;
                }
                else
                {
                    separator2.localPosition = Vector3.MoveTowards(separator2.localPosition, separator2TargetLocalPosition, showSpeed * Time.deltaTime);
                }

                // Se todos os elementos saíram de cena...
                if (background.localScale.y == 0 &&
                    textLine1.localPosition == textLine1TargetLocalPosition &&
                    separator1.localPosition == separator1TargetLocalPosition &&
                    textLine2.localPosition == textLine2TargetLocalPosition &&
                    separator2.localPosition == separator2TargetLocalPosition)
                {
                    // Reached only once the background height is exactly 0 and all four elements
                    // sit on their exit targets.
                    Destroy(gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Can be called at any time, including before Start; a missing main text mesh skips that line
    /// and its shadows entirely.
    /// </summary>
    public void SetText(string line1, string line2)
    {
        // Linha 01
        if (textMeshLine1)
        {
            textMeshLine1.text = line1;
            // Shadows copy the main mesh's text after it is assigned, so they show the same string
            // as the main line.
            foreach (TextMesh textShadow in textMeshLine1Shadows)
            {
                if (textShadow)
                {
                    textShadow.text = textMeshLine1.text;
                }
            }
        }

        // Linha 02
        if (textMeshLine2)
        {
            textMeshLine2.text = line2;
            foreach (TextMesh textShadow in textMeshLine2Shadows)
            {
                if (textShadow)
                {
                    textShadow.text = textMeshLine2.text;
                }
            }
        }
    }
}
