/*
 * Handles pointer events on one inventory slot, identified by slotID. Hover drives the glint and
 * the description panel, and a right click opens the select panel for an occupied slot. In merge
 * mode, a left click on a stack with the selected id triggers the merge. OnDrop updates the items
 * list and slot indices, and Itemdata's end-drag then moves the dragged icon into place.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Slotcontroller : MonoBehaviour,IDropHandler,IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{

    public int slotID;
    private GlintUI glint;
    private Inventory inv;
    // Start is called before the first frame update
    void Start()
    {
         inv = GameObject.Find("Itemdataase").GetComponent<Inventory>();
         glint = transform.GetComponentInChildren<GlintUI>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    //当拖拽后需要有碰撞体，和接受搬运的箱体，示例一个物体被放在空的箱体中，以及一个箱体中的物体是其他类别的，将会进行位置交换
    //如果拖拽的箱体中没有碰撞体不响应事件
    public void OnDrop(PointerEventData eventData)
    {
  
            // Dropping on an empty slot moves the record. Dropping on a different id swaps the
            // records and sends this slot's icon to the dragged icon's old slot. Dropping on the
            // same id changes nothing, so the icon returns home.
            Itemdata itemdatadropped = eventData.pointerDrag.GetComponent<Itemdata>();
            //如果单击触发的为空箱体，则将拖拽图标的内容转移到该箱体上，并将拖拽的箱体内容置空
            if (inv.items[slotID].id == -1)
            {
                inv.items[slotID] = itemdatadropped.item;
                inv.items[itemdatadropped.slotIndex] = new Item();
                itemdatadropped.slotIndex = slotID;
            }
            //如果点击触发的箱体不为空且单击触发的箱体和拖拽的箱体箱子存放的内容不一样，则需交换，不然将出现响应问题
            else if (inv.items[slotID].id != -1 && inv.items[slotID].id != itemdatadropped.item.id)
            {
                Item temp = inv.items[slotID];
                inv.items[slotID] = itemdatadropped.item;
                inv.items[itemdatadropped.slotIndex] = temp;
                int tempslot = itemdatadropped.slotIndex;
                itemdatadropped.slotIndex = slotID;

                // The dragged icon was lifted out of this slot when the drag began, so the only
                // icon found here is this slot's own.
                GetComponentInChildren<Itemdata>().slotIndex = tempslot;
                transform.GetChild(0).position = inv.slots[tempslot].transform.position;
                Transform tempTransform = transform.GetChild(0);
                tempTransform.SetParent(inv.slots[tempslot].transform);
                tempTransform.SetAsFirstSibling();





            }

    }

    //当单击触发时检测是否是鼠标右键，是的话则弹出下拉菜单
    public void OnPointerClick(PointerEventData eventData)
    {
        // Outside merge mode only right clicks matter; in merge mode, curtains cover the other
        // slots, and a left click on a stack with the selected id merges.
        if (!inv.mergeController.isMergePattern)
        {
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                if (!inv.selectPanel.activeSelf && inv.items[slotID].id != -1)
                {
                    inv.IsShowSelectPanel();
                    ReloadSelectPanel();
                }
            }
        }
        else if (inv.items[slotID].id == inv.itemDataByNow.item.id)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                inv.mergeController.MergeItem(slotID);
            }
        }


    }
    public void ReloadSelectPanel()
    {
        Vector2 rectsize = GetComponent<RectTransform>().rect.size;
        // Places the select panel to the right of the slot, half the panel's width plus this
        // slot's width from its position, and records this slot's icon as the one later actions
        // act on.
        inv.selectPanel.transform.position = transform.position + new Vector3(inv.selectsize.x / 2f + rectsize.x, 0, 0);
        inv.itemDataByNow = transform.GetChild(0).GetComponent<Itemdata>();

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        glint.ishovered = true;
        glint.canvasGroup.alpha = 1;
        if (inv.items[slotID].id != -1)
        {
            inv.GetItemToShow(slotID, true);
        }

    }
    public void OnPointerExit(PointerEventData eventData)
    {
        glint.ishovered = false;
        glint.canvasGroup.alpha = 0;
        inv.GetItemToShow(slotID, false);
    }



}
