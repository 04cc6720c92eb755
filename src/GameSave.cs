using LitJson;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class GameSave : MonoBehaviour
{
    public Inventory inv;
    public string filepath;
    public List<itemEquip> itemEquips = new List<itemEquip>();
    public List<Itemdata> itemdatas = new List<Itemdata>();

    // Start is called before the first frame update
    void Start()
    {
        inv = GetComponent<Inventory>();

    }
    private void Awake()
    {
        filepath = Application.dataPath + "/StreamingAssets/itemEquip.json";
    }
    public void SaveEquip()
    {

        // Cleared first so a repeated save doesn't append to the previous save's list.
        itemEquips.Clear();

        for (int i = 0; i < inv.slots.Count; i++)
        {
            // Empty slots carry an id of -1 and are skipped; an occupied slot must have its item
            // object as child 0.
            if (inv.items[i].id != -1)
            {
                Itemdata tempData = inv.slots[i].transform.GetChild(0).GetComponent<Itemdata>();

                itemEquips.Add(new itemEquip(tempData.slotIndex, tempData.item.id, tempData.item.name, tempData.amount));



            }
        }


        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);
        //json对象写入开始
        writer.WriteArrayStart();

        for (int i = 0; i < itemEquips.Count; i++)
        {
            writer.WriteObjectStart();
            writer.WritePropertyName("IndexItem");
            writer.Write(itemEquips[i].IndexItem);

            writer.WritePropertyName("id");
            writer.Write(itemEquips[i].id);

            writer.WritePropertyName("name");
            writer.Write(itemEquips[i].name);

            writer.WritePropertyName("amount");
            writer.Write(itemEquips[i].amount);
            writer.WriteObjectEnd();
        }
        writer.WriteArrayEnd();




        // 匹配Unicode字符的正则表达式
        string unicodeRegExp = @"(?i)\\[uU]([0-9a-f]{4})";

        // 将匹配到的Unicode字符转换为中文
        string str_sb = new Regex(unicodeRegExp).Replace(sb.ToString(), (Match m) =>
        {
            return ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString();
        });

        File.WriteAllText(filepath, str_sb);
    }
    /// <summary>
    /// Property names match the JSON keys written above and read back by Inventory.Start.
    /// </summary>
    public class itemEquip
    {
        public itemEquip(int _IndexItem, int _id, string _name, int _amount)
        {
            this.IndexItem = _IndexItem;
            this.id = _id;
            this.name = _name;
            this.amount = _amount;
        }
        public int IndexItem { get; set; }
        public int id { get; set; }
        public string name { get; set; }
        public int amount { get; set; }
    }
}
