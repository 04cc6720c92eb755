/*
 * Drags an item icon between slots. Beginning a drag runs the slot's exit handler, lifts the icon
 * to the slot's parent so it sits outside every slot, and stops it blocking raycasts so the drop
 * reaches the slot beneath. The drop handler may change slotIndex, and ending the drag snaps the
 * icon into slots[slotIndex].
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Itemdata : MonoBehaviour,IBeginDragHandler,IDragHandler,IEndDragHandler
{
    public Item item;
    public int slotIndex;//物体所在箱体的编号
    public Inventory inv;
    public int amount=1;



    //拖拽触发的函数，函数实现“拖拽”效果
    public void OnBeginDrag(PointerEventData eventData)  //OnBeginDrag开始拖拽  transform变换成父对象的父对象 射线检测设为false
    {
        if(item!=null)
        {

            transform.parent.GetComponent<Slotcontroller>().OnPointerExit(eventData);
            transform.position = eventData.position;
            transform.SetParent(transform.parent.parent);
            GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

    }
    public void OnDrag(PointerEventData eventData)//OnDrag拖拽过程中 是transform发生变化，使得图片的位置跟随鼠标
    {
        if(item!=null)
        {
            transform.position=eventData.position;
        }
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        // Runs even for drops outside any slot, returning the icon to its recorded slot as child
        // 0.
        transform.SetParent(inv.slots[slotIndex].transform);
        transform.SetAsFirstSibling();
        transform.position = inv.slots[slotIndex].transform.position;
        GetComponent<CanvasGroup>().blocksRaycasts = true;//拖拽结束transform回到所在箱体的位置，且射线检测设为True
    }
    // Start is called before the first frame update
    void Start()
    {
        inv = GameObject.Find("Itemdataase").GetComponent<Inventory>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
