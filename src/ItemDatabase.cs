/*
 * Loads item definitions from item.json in Awake and builds the Item list in Start. FindItembyId
 * searches that list linearly and returns a fresh Item with id -1 when no id matches, which the
 * inventory treats as an empty slot.
 */
using LitJson;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ItemDatabase : MonoBehaviour
{
    private JsonData itemdata;

    public List<Item> itembases = new List<Item>();
    private void Awake()
    {
        itemdata = JsonMapper.ToObject(File.ReadAllText(Application.dataPath + "/StreamingAssets/item.json"));
    }

    void Start()
    {
        ConstructItemDatabase();
    }

    // Update is called once per frame
    void Update()
    {

    }
    //将读入的数据赋值到itembase:Item类中
    public void ConstructItemDatabase()
    {
        for (int i = 0; i < itemdata.Count; i++)
        {
            // Each entry must carry id, name, value, description, path, stackable and stackMax
            // keys.
            itembases.Add(new Item((int)itemdata[i]["id"], (itemdata[i]["name"]).ToString(), (int)itemdata[i]["value"], (itemdata[i]["description"]).ToString(), (itemdata[i]["path"]).ToString(), (bool)itemdata[i]["stackable"], (int)itemdata[i]["stackMax"]));
        }
      
    }
    public Item FindItembyId(int _id)
    {
        foreach (var item in itembases)
        {
            if (item.id == _id)
            {

                // The returned Item instance is shared by every slot that holds this id.
                return item;
            }
        }
        return new Item();

    }





}



public class Item
{
    public Item(int _id, string _name, int _value, string _description, string _path, bool _stackable, int _stackmax)
    {
        this.id = _id;
        this.name = _name;
        this.value = _value;
        this.description = _description;
        this.sprite = Resources.Load<Sprite>("itemsimage/" + _path);
        this.stackable = _stackable;
        this.stackmax = _stackmax;
    }
    /// <summary>
    /// The parameterless form marks an empty slot with id -1 and leaves the other fields at their
    /// defaults.
    /// </summary>
    public Item()
    {
        this.id = -1;
    }
    public int id { get; set; }
    public string name { get; set; }
    public int value { get; set; }
    public string description { get; set; }
    public Sprite sprite { get; set; }
    //是否可以叠加
    public bool stackable { get; set; }
    public int stackmax { get; set; }
}
