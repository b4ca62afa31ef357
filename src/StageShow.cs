/*
 * Shows a label such as "Stage 01-02" built from stageName, stage and level. It slides in from x =
 * -22 toward the centre and holds there for a few seconds. It then accelerates to the right and
 * destroys itself past x = 22. Start fills the text and its child copies and places the label at
 * the start; Update drives the Showing and Hiding states.
 */
using UnityEngine;

public class StageShow : MonoBehaviour
{
    enum State
    {
        Showing,
        Hiding
    };

    State state;

    private float timeBeforeShow;
    private float timeBeforeHide = 3;

    public string stageName = "Stage";

    [Range(1, 7)]
    public int stage;

    [Range(1, 4)]
    public int level;

    private TextMesh textStage;
    private TextMesh[] textShadows;

    private float startXPosition = -22;
    private float targetXPosition = 22;

    private float currentVelocity = 0;

    void Start()
    {
        // Texto
        textStage = GetComponent<TextMesh>();
        // GetComponentsInChildren also returns the component on this object itself, so the main
        // text mesh is in the list and simply gets its own text again.
        textShadows = GetComponentsInChildren<TextMesh>();

        if (textStage)
        {
            textStage.text = stageName + " " + stage.ToString("00") + "-" + level.ToString("00");
            foreach (TextMesh textShadow in textShadows)
            {
                textShadow.text = textStage.text;
            }
        }

        transform.localPosition = new Vector3(startXPosition, transform.localPosition.y, transform.localPosition.z);
    }

    void Update()
    {
        switch (state)
        {
            case State.Showing:
                {
                    if (timeBeforeShow > 0)
                    {
                        timeBeforeShow -= Time.deltaTime;
                    }
                    else
                    {
                        // Lerp with a deltaTime factor covers a share of the remaining gap each
                        // frame, so the label slows near the centre; timeBeforeHide counts down
                        // during this slide.
                        transform.localPosition = new Vector3(Mathf.Lerp(transform.localPosition.x, 0, 1 * Time.deltaTime), transform.localPosition.y, transform.localPosition.z);

                        if(timeBeforeHide > 0)
                        {
                            timeBeforeHide -= Time.deltaTime;
                        }
                        else
                        {
                            state = State.Hiding;
                        }
                    }

                    break;
                }
            case State.Hiding:
                {
                    currentVelocity += Time.deltaTime;
                    // currentVelocity grows by deltaTime every frame and the whole value is moved
                    // each frame, so the label speeds up as it leaves.
                    transform.Translate(Vector3.right * currentVelocity);
                    
                    if (transform.localPosition.x > targetXPosition)
                    {
                        Destroy(gameObject);
                    }

                    break;
                }
        }
    }
}
