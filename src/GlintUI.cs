using UnityEngine;
using UnityEngine.UI;

public class GlintUI : MonoBehaviour
{
    public CanvasGroup cavasGroup;
    public bool isrun = false;
    public bool iscliked = false;
    public float alpha = 0.2f;
    public float alphaspeed = 4.0f;

    // Start is called before the first frame update
    void Start()
    {
        cavasGroup = GetComponent<CanvasGroup>();
        iscliked = false;
        cavasGroup.alpha = 0;

    }

    // Update is called once per frame
    void Update()
    {
        // While hovered, alpha ping-pongs: it eases toward 1 until within 0.01, then back toward
        // alpha until within 0.01. Starting from 1 on enter, the first move is a fade down.
        if (iscliked)
        {
            if (Mathf.Abs(alpha - cavasGroup.alpha) <= 0.01)
            {
                isrun = true;
            }
            if (Mathf.Abs(1 - cavasGroup.alpha) <= 0.01)
            {
                isrun = false;
            }

            if (isrun)
            {
                cavasGroup.alpha = Mathf.Lerp(cavasGroup.alpha, 1, alphaspeed * Time.deltaTime);
            }
            if (!isrun)
            {
                cavasGroup.alpha = Mathf.Lerp(cavasGroup.alpha, alpha, alphaspeed * Time.deltaTime);
            }

        }
    }
}
