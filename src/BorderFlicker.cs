using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BorderFlicker : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
    /// <summary>
    /// Needs a GlintUI under this object; alpha 1 shows the border at once, and GlintUI then pulses
    /// it while hovered.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        GlintUI glint = GetComponentInChildren<GlintUI>();
        glint.ishovered = true;
        glint.canvasGroup.alpha = 1;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        GlintUI glint = GetComponentInChildren<GlintUI>();
        glint.ishovered = false;
        glint.canvasGroup.alpha = 0;
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
