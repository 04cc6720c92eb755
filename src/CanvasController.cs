/*
 * Chooses how the canvas scales, once at start, by comparing the screen's width-to-height ratio
 * with an 800 by 600 reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasController : MonoBehaviour
{
 
    // Start is called before the first frame update
    void Start()
    {


        //1.箱子大小 800 * 600, 当前宽高比: 1.33333
        float standardWidth = 800;
        float standardHeight = 600;
        float curWidth = Screen.width;
        float curHeight = Screen.height;
        float matchStatus = 0.0f;
        float standardWHRatio = standardWidth / standardHeight;
        float curWHRatio = curWidth / curHeight;

        //2.开始判断宽框
        if (curWHRatio < standardWHRatio)
            matchStatus = standardWHRatio / curWHRatio;


        // Screens narrower than 4:3 get a nonzero status and match width (0), and the rest match
        // height (1). For example, 1920x1080 gives a ratio of 1.78, so height is matched;
        // 1080x1920 gives 0.56, a status of 2.37, so width is matched.
        CanvasScaler canvas = transform.GetComponent<CanvasScaler>();
        //3.根据匹配状态，选择最优匹配参数
        if (matchStatus == 0) //宽框
            canvas.matchWidthOrHeight = 1.0f; //以高为基础
        else
            canvas.matchWidthOrHeight = 0.0f; //以宽为基础
       


    }

}
