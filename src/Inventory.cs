/*
 * Holds the 63-slot inventory grid and all item bookkeeping. Three parallel lists share slot
 * indices: slots holds the slot objects, items the Item in each slot (id -1 for empty) and
 * curtainPanels each slot's overlay. An occupied slot's icon sits as its child 0 and carries an
 * Itemdata with the same slot index, its count and its item. Start builds the grid, then refills
 * it from itemEquip.json through ItemDatabase and CreateNewItem; add, remove, sort, split and
 * merge keep the lists and icons in step, and keys Z, P and F5 sort, toggle visibility and save.
 */
using LitJson;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Inventory : MonoBehaviour
{
    public GameObject inventorySlot;
    public GameObject inventoryItem;
    public GameObject splitPanel;
    public ItemDatabase itemdatabase;
    public MergeController mergeController;
    public GameObject slotPanel;
    public GameObject descriptionPanel;
    public GameObject canvasPanel;//用于控制可见性,无法控制射线检测
    public GameObject selectPanel;
    public GameSave gameSave;

    public Vector2 selectsize;
    public Itemdata itemDataByNow;
    private float descriptionwidth;
    private float descriptionheight;
    private Vector2 slotsize;

    /// <summary>
    /// Parsed save array; each entry must have id, amount and IndexItem keys.
    /// </summary>
    private JsonData itemEquipData;

    public List<GameObject> slots = new List<GameObject>();
    public List<Item> items = new List<Item>();
    public List<GameObject> curtainPanels = new List<GameObject>();
    // Start is called before the first frame update
    void Start()
    {
        itemdatabase = GetComponent<ItemDatabase>();
        canvasPanel.GetComponent<CanvasGroup>().alpha = 0;
        selectPanel.SetActive(false);
        splitPanel.SetActive(false);
        descriptionwidth = descriptionPanel.GetComponent<RectTransform>().rect.width;
        descriptionheight = descriptionPanel.GetComponent<RectTransform>().rect.height;
        selectsize = selectPanel.GetComponent<RectTransform>().rect.size;
        descriptionPanel.SetActive(false);
        // Looked up by this exact name at start, replacing any value set in the Inspector.
        slotPanel = GameObject.Find("slot panel");
        // Each slot gets index i as its slotID and an empty Item, so slots, items and
        // curtainPanels all hold 63 entries with matching indices; the curtain is taken as child 1
        // before any icon is added.
        for (int i = 0; i < 63; i++)
        {
            slots.Add(Instantiate(inventorySlot));
            curtainPanels.Add(slots[i].transform.GetChild(1).gameObject);
            slots[i].transform.SetParent(slotPanel.transform);
            slots[i].GetComponent<Slotcontroller>().slotID = i;
            items.Add(new Item());
        }

        itemEquipData = JsonMapper.ToObject(File.ReadAllText(Application.dataPath + "/StreamingAssets/itemEquip.json"));
        for (int i = 0; i < itemEquipData.Count; i++)
        {
            // Lookups depend on ItemDatabase having built its list already; the saved IndexItem
            // puts each stack back into its original slot with its saved amount.
            Item tempItem = itemdatabase.FindItembyId((int)itemEquipData[i]["id"]);
            CreateNewItem(tempItem, (int)itemEquipData[i]["amount"], (int)itemEquipData[i]["IndexItem"]);

        }




    }
    //selectPanel的SetActive是否设置为true
    public void IsShowSelectPanel()
    {
        if (selectPanel.activeSelf)
        {
            selectPanel.SetActive(false);
        }

        else
        {
            selectPanel.SetActive(true);
        }
    }
    //控制item背包面板的可见性，射线检测依旧存在 射线检测的可能
    public void EquipShow()
    {
        if (canvasPanel.GetComponent<CanvasGroup>().alpha == 0)
        {
            canvasPanel.GetComponent<CanvasGroup>().alpha = 1;
        }
        else
        {
            canvasPanel.GetComponent<CanvasGroup>().alpha = 0;
        }


    }
    /// <summary>
    /// Adds one unit at a time, _count times. For a stackable item that is already present, it
    /// walks the slots holding that id: the first stack below stackmax gains one and its label
    /// updates, and a full stack with no later copy opens a new stack. With stackmax 5 and stacks
    /// of 5 and 3, one add turns the 3 into 4; with stacks of 5 and 5 it opens a new slot holding
    /// 1. Non-stackable or absent items take the first empty slot, and nothing is placed when none
    /// is left.
    /// </summary>
    public void Additem(int _id, int _count = 1)
    {
        Item item = itemdatabase.FindItembyId(_id);
        for (int i = 0; i < _count; i++)
        {
            if (item.stackable == true && CheckItemExist(_id, 0))
            {
                for (int j = 0; j < items.Count; j++)
                {
                    if (items[j].id == _id)
                    {
                        Itemdata tempdata = slots[j].transform.GetChild(0).GetComponent<Itemdata>();
                        // A full stack that has a later copy of the id lets the loop move on to
                        // that copy.
                        if (tempdata.amount < item.stackmax)
                        {
                            tempdata.amount++;
                            tempdata.transform.GetChild(0).GetComponent<Text>().text = tempdata.amount.ToString();
                            break;
                        }
                        else if (!CheckItemExist(_id, j + 1))
                        {
                            CreateNewItem(item);
                            break;
                        }
                    }
                }
            }
            else
            {
                CreateNewItem(item);
            }
        }
    }
    /// <summary>
    /// Removes _count units of _id, scanning from slot _i. A stack larger than the remainder is
    /// reduced and the scan ends; otherwise the whole stack is destroyed, its slot emptied and the
    /// remainder carried on. With stacks of 3 and 5 and a count of 4, the 3 is destroyed and the 5
    /// becomes 4. When no further copy exists, the outer loop breaks and leaves any remainder.
    /// </summary>
    public void SubItem(int _id, int _count = 1, int _i = 0)
    {
        while (_count > 0)
        {
            if (CheckItemExist(_id, _i))
                for (int i = _i; i < items.Count; i++)
                {

                    if (items[i].id == _id)
                    {
                        Itemdata tempdata = slots[i].GetComponentInChildren<Itemdata>();
                        if (tempdata.amount > _count)
                        {
                            tempdata.amount -= _count;
                            _count = 0;
                            // Labels show only counts above 1, as in CreateNewItem, so a stack
                            // left at one shows no number.
                            if (tempdata.amount > 1)
                            {
                                slots[i].transform.GetChild(0).GetComponentInChildren<Text>().text = tempdata.amount.ToString();
                            }
                            if (tempdata.amount == 1)
                            {
                                slots[i].transform.GetChild(0).GetComponentInChildren<Text>().text = string.Empty;
                            }
                            break;
                        }
                        else
                        {

                            int tempcount = tempdata.amount;
                            tempdata.amount -= tempcount;
                            _count -= tempcount;
                            Destroy(slots[i].transform.GetChild(0).gameObject);
                            items[i] = new Item();
                        }
                    }
                }
            else
                break;
        }
    }
    /// <summary>
    /// Opens the split dialog for the selected stack only when it holds more than one. It seeds
    /// Splitcontroller with the stack's amount, stack limit, id and slot index, and zeroes the
    /// other counters.
    /// </summary>
    public void SplitItem()
    {
        Itemdata splitItemData = itemDataByNow;
        if (splitItemData.item.id != -1 && splitItemData.amount > 1)
        {

            splitPanel.SetActive(true);
            selectPanel.SetActive(false);
            splitPanel.GetComponent<Splitcontroller>().inputCount = splitItemData.amount;
            splitPanel.GetComponent<Splitcontroller>().count = 0;
            splitPanel.GetComponent<Splitcontroller>().outputCount = 0;
            splitPanel.GetComponent<Splitcontroller>().sumCount = splitItemData.amount;
            splitPanel.GetComponent<Splitcontroller>().countmax = splitItemData.item.stackmax;
            splitPanel.GetComponent<Splitcontroller>().item_id = splitItemData.item.id;
            splitPanel.GetComponent<Splitcontroller>().item_i = splitItemData.slotIndex;
        }
    }

    /// <summary>
    /// Starts merge mode for a stackable selected stack. The selected slot and every slot holding
    /// another id get a curtain that shows and blocks raycasts, which leaves only same-id stacks
    /// clickable; Slotcontroller then hands the left click to MergeController, which clears the
    /// curtains.
    /// </summary>
    public void MergeItem()
    {
        Itemdata mergeItemData = itemDataByNow;
        if (mergeItemData.item.id != -1 && mergeItemData.item.stackable == true)
        {
            curtainPanels[mergeItemData.slotIndex].GetComponent<CanvasGroup>().alpha = 1;
            curtainPanels[mergeItemData.slotIndex].GetComponent<CanvasGroup>().blocksRaycasts = true;

            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].id == mergeItemData.item.id)
                {
                    mergeController.isMergePattern = true;
                    selectPanel.SetActive(false);

                    continue;
                }
                else
                {
                    curtainPanels[i].GetComponent<CanvasGroup>().alpha = 1;
                    curtainPanels[i].GetComponent<CanvasGroup>().blocksRaycasts = true;
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// True when any slot from _i onward holds _id; starting past a given slot lets callers ask
    /// whether a later copy exists.
    /// </summary>
    public bool CheckItemExist(int _id, int _i)
    {
        for (int i = _i; i < items.Count; i++)
        {
            if (items[i].id == _id)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// The first pass compacts occupied slots to the front, with two indices moving inward. The
    /// second pass exchange-sorts that front run by id ascending, with larger amounts first among
    /// equal ids. Ids 3, empty, 1 become 3, 1, empty, and then 1, 3.
    /// </summary>
    public void SortItem()
    {
        int i = 0;
        int j = items.Count - 1;
        while (i < j)
        {
            while (i < j && items[i].id != -1)
            {
                i++;
            }
            while (i < j && items[j].id == -1)
            {
                j--;
            }
            if (i < j)
            {
                ChangePosition(i, j);
                i++; j--;
            }
        }
        // After compaction, the leading occupied run covers every occupied slot.
        int id_count = GetItemsCount();

        for (int x = 0; x < id_count; x++)
        {
            for (int y = x + 1; y < id_count; y++)
            {
                if (items[x].id > items[y].id)
                {
                    ChangePosition(x, y);
                }
                if (items[x].id == items[y].id)
                {
                    // Equal ids are ordered by the amount held on each slot's icon.
                    int tempx = slots[x].transform.GetComponentInChildren<Itemdata>().amount;
                    int tempy = slots[y].transform.GetComponentInChildren<Itemdata>().amount;
                    if (tempx < tempy)
                    {
                        ChangePosition(x, y);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Counts occupied slots from the start up to the first empty one, so it equals the occupied
    /// total only when the slots are compacted.
    /// </summary>
    public int GetItemsCount()
    {
        int i = 0;
        while (i < items.Count && items[i].id != -1)
        {
            i++;
        }
        return i;
    }
    /// <summary>
    /// Swaps or moves the contents of two slots, keeping items, icons and Itemdata.slotIndex in
    /// step. With both slots empty nothing happens; with one empty, the icon moves across and the
    /// source slot gets a new empty Item.
    /// </summary>
    public void ChangePosition(int item1, int item2)
    {

        if (items[item1].id == -1 && items[item2].id == -1) return;

        if (items[item1].id != -1 && items[item2].id != -1)
        {

            Item temp = items[item2];
            items[item2] = items[item1];
            items[item1] = temp;
            Transform tempitem1 = slots[item1].transform.GetChild(0);
            Transform tempitem2 = slots[item2].transform.GetChild(0);
            tempitem1.SetParent(slots[item2].transform);
            // Each moved icon snaps to its new slot and becomes child 0, so later GetChild(0)
            // lookups find it.
            tempitem1.position = tempitem1.parent.position;
            tempitem1.SetAsFirstSibling();
            tempitem2.SetParent(slots[item1].transform);
            tempitem2.position = tempitem2.parent.position;
            tempitem2.SetAsFirstSibling();

            tempitem1.GetComponent<Itemdata>().slotIndex = item2;
            tempitem2.GetComponent<Itemdata>().slotIndex = item1;

            return;
        }
        else if (items[item1].id != -1)
        {

            items[item2] = items[item1];
            items[item1] = new Item();
            Transform tempitem1 = slots[item1].transform.GetChild(0);
            tempitem1.SetParent(slots[item2].transform);
            tempitem1.position = tempitem1.parent.position;
            tempitem1.SetAsFirstSibling();
            tempitem1.GetComponent<Itemdata>().slotIndex = item2;
            return;
        }
        else
        {
            items[item1] = items[item2];
            items[item2] = new Item();
            Transform tempitem2 = slots[item2].transform.GetChild(0);
            tempitem2.SetParent(slots[item1].transform);
            tempitem2.position = tempitem2.parent.position;
            tempitem2.SetAsFirstSibling();
            tempitem2.GetComponent<Itemdata>().slotIndex = item1;
            return;
        }
    }



    /// <summary>
    /// Fills a slot with a new icon object for the item. With the default _slotIndex of -1 it takes
    /// the first empty slot, and does nothing if all slots are full; otherwise it writes into that
    /// index directly. The label is set only for counts above 1.
    /// </summary>
    public void CreateNewItem(Item item, int _count = 1, int _slotIndex = -1)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].id == -1 && _slotIndex == -1)
            {
                items[i] = item;
                GameObject itemobject = Instantiate(inventoryItem);
                itemobject.transform.SetParent(slots[i].transform);
                itemobject.transform.SetAsFirstSibling();
                itemobject.transform.position = slots[i].transform.position;
                itemobject.name = item.name;
                itemobject.GetComponent<Image>().sprite = item.sprite;
                itemobject.GetComponent<Itemdata>().item = item;
                itemobject.GetComponent<Itemdata>().slotIndex = i;
                itemobject.GetComponent<Itemdata>().amount = _count;
                if (_count > 1)
                {
                    itemobject.GetComponentInChildren<Text>().text = _count.ToString();
                }
                break;
            }
            if (_slotIndex != -1 && _slotIndex == i)
            {
                items[i] = item;
                GameObject itemobject = Instantiate(inventoryItem);
                itemobject.transform.SetParent(slots[i].transform);
                itemobject.transform.SetAsFirstSibling();
                itemobject.transform.position = slots[i].transform.position;
                itemobject.name = item.name;
                itemobject.GetComponent<Image>().sprite = item.sprite;
                itemobject.GetComponent<Itemdata>().item = item;
                itemobject.GetComponent<Itemdata>().slotIndex = i;
                itemobject.GetComponent<Itemdata>().amount = _count;
                if (_count > 1)
                {
                    itemobject.GetComponentInChildren<Text>().text = _count.ToString();
                }
                break;
            }
        }
    }





    /// <summary>
    /// Shows the description panel beside a slot, offset right and down by half the panel size plus
    /// half a grid cell. A 200 by 100 panel with 60 by 60 cells lands at (130, -80) from the slot.
    /// Children 1 to 3 receive the description, the value with a z suffix, and the name.
    /// </summary>
    public void GetItemToShow(int _itemIndex, bool _ishow)
    {
        if (_ishow)
        {
            descriptionPanel.SetActive(true);
            Vector2 cellsize = slotPanel.GetComponent<GridLayoutGroup>().cellSize;
            descriptionPanel.transform.position = slots[_itemIndex].transform.position + new Vector3(descriptionwidth / 2f + cellsize.x * 0.5f, -(descriptionheight / 2f + cellsize.y * 0.5f), 0);

            descriptionPanel.transform.GetChild(1).GetComponent<Text>().text = items[_itemIndex].description;
            descriptionPanel.transform.GetChild(2).GetComponent<Text>().text = items[_itemIndex].value.ToString() + "z";
            descriptionPanel.transform.GetChild(3).GetComponent<Text>().text = items[_itemIndex].name;
        }
        else
        {
            descriptionPanel.SetActive(false);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Z))
        {
            SortItem();
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            EquipShow();
        }
        if (Input.GetKeyDown(KeyCode.F5))
        {
            gameSave.SaveEquip();
        }

    }

}
