/*
 * Pulses a slot highlight while it is hovered, swinging alpha between the floor value and 1; hover
 * handlers elsewhere set ishovered and snap alpha to 1 on enter or 0 on exit.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlintUI : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public bool isrun = false;
    public bool ishovered = false;
    public float alpha = 0.2f;
    public float alphaspeed = 4.0f;

    // Start is called before the first frame update
    void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        ishovered = false;
        canvasGroup.alpha = 0;

    }

    // Update is called once per frame
    void Update()
    {
        if (ishovered)
        {
            // Lerp only approaches its target, so a 0.01 tolerance flips direction: near the floor
            // isrun turns on and alpha fades up, near 1 it turns off and fades down. Entering at 1
            // therefore fades down first.
            if (Mathf.Abs(alpha - canvasGroup.alpha) <= 0.01)
            {
                isrun = true;
            }
            if (Mathf.Abs(1 - canvasGroup.alpha) <= 0.01)
            {
                isrun = false;
            }

            if (isrun)
            {
                canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 1, alphaspeed * Time.deltaTime);
            }
            if (!isrun)
            {
                canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, alpha, alphaspeed * Time.deltaTime);
            }

        }
    }
}
