using UnityEngine;
using UnityEngine.UI;

public class MergeController : MonoBehaviour
{
    public bool isMergePattern = false;
    public Inventory inv;
    // Start is called before the first frame update
    void Start()
    {
        isMergePattern = false;
    }
    /// <summary>
    /// slotID is the target slot, and the selected stack is poured into it up to stackmax. With
    /// stackmax 10, 7 + 6 leaves 10 and 3, while 4 + 5 gives 9 and removes the selected stack.
    /// </summary>
    public void MergeItem(int slotID)
    {
        Itemdata mergeDataTarget = inv.slots[slotID].GetComponentInChildren<Itemdata>();
        Itemdata mergeDataNow = inv.itemDataByNow;
        int mergeCount = mergeDataTarget.amount + mergeDataNow.amount;
        // Both branches then lift every curtain, clear the selection and leave merge mode.
        if (mergeCount > mergeDataTarget.item.stackmax)
        {
            mergeDataTarget.amount = mergeDataTarget.item.stackmax;
            mergeDataNow.amount = mergeCount - mergeDataTarget.item.stackmax;
            mergeDataTarget.GetComponentInChildren<Text>().text = mergeDataTarget.amount.ToString();
            mergeDataNow.GetComponentInChildren<Text>().text = mergeDataNow.amount.ToString();
            for (int i = 0; i < inv.items.Count; i++)
            {
                inv.curtainPanels[i].GetComponent<CanvasGroup>().alpha = 0;
                inv.curtainPanels[i].GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
            inv.itemDataByNow = null;
            isMergePattern = false;
        }
        else
        {
            mergeDataTarget.amount = mergeCount;
            mergeDataNow.amount = 0;
            mergeDataTarget.GetComponentInChildren<Text>().text = mergeDataTarget.amount.ToString();
            // Cleared before the deferred Destroy so the slot reads as empty immediately.
            inv.items[mergeDataNow.slotIndex] = new Item();
            Destroy(mergeDataNow.gameObject);
            inv.itemDataByNow = null;
            for (int i = 0; i < inv.items.Count; i++)
            {
                inv.curtainPanels[i].GetComponent<CanvasGroup>().alpha = 0;
                inv.curtainPanels[i].GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
            isMergePattern = false;
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
