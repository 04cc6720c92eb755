/*
 * Builds a Unity-style scene in code around the inventory, split, merge and player scripts, then
 * drives it with text commands. The constructor creates the UI objects through the UI helper and
 * wires their references into the components. It then runs one frame so that the scripts' Awake,
 * Start and Update run, and afterwards places the slots itself. Run turns a command into a script
 * call, a key press or a pointer event at a slot's centre. After each known command other than
 * key, hold and frames, which run their own frames, it runs one more frame. State reads the
 * resulting objects back as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds in code the scene that the scripts expect, with the references a
/// Unity scene sets in the inspector, runs frames, and turns commands into the key presses and
/// pointer events that Unity's input and event system would send.
/// </summary>
public class Scene
{
    /// <summary>
    /// This is the side of one square slot and of one grid cell, in the same units as positions.
    /// The slot panel is sized 9 by 7 cells, which is 576 by 448.
    /// </summary>
    const float cell = 64;
    public readonly Inventory inv;
    public readonly Splitcontroller split;
    public readonly CanvasScaler scaler;
    /// <summary>
    /// Holds the menu buttons by lower-case name, the word that the hover and leave commands take,
    /// such as split.
    /// </summary>
    public readonly Dictionary<string, BorderFlicker> buttons = new Dictionary<string, BorderFlicker>();
    public readonly Animator animator;
    public readonly GameObject model;
    public readonly Rigidbody rigid;

    public Scene()
    {
        // Removes every object and script left from an earlier Scene, so a second Scene built in
        // the same process starts empty and the old scripts stop running.
        MonoBehaviour.ClearScene();
        GameObject canvas = UI("Canvas", null, 800, 600, 400, 300);
        scaler = canvas.AddComponent<CanvasScaler>();
        canvas.AddComponent<CanvasController>();
        GameObject canvasPanel = UI("canvas panel", canvas, 800, 600, 400, 300);
        canvasPanel.AddComponent<CanvasGroup>();
        // The canvas panel is centred on (400, 300), so this 576 by 448 slot panel spans x 112 to
        // 688 and y 76 to 524.
        UI("slot panel", canvasPanel, 9 * cell, 7 * cell, 400, 300).AddComponent<GridLayoutGroup>().cellSize = new Vector2(cell, cell);
        GameObject description = UI("description panel", canvas, 200, 100);
        // Child order matters: State reads name, description and price as children 3, 1 and 2.
        foreach (string text in new[] { "background", "description", "price", "name" })
            UI(text, description).AddComponent<Text>();
        GameObject select = UI("select panel", canvas, 120, 90);
        foreach (string button in new[] { "Split", "Merge", "Close" })
        {
            GameObject b = UI(button, select, 120, 30);
            buttons[button.ToLower()] = b.AddComponent<BorderFlicker>();
            Border(b);
        }
        GameObject splitPanel = UI("split panel", canvas, 200, 120, 400, 300);
        split = splitPanel.AddComponent<Splitcontroller>();
        // The split texts are children of the split panel, and the Splitcontroller reaches them
        // only through these fields.
        split.inputText = UI("input", splitPanel).AddComponent<Text>();
        split.outputText = UI("output", splitPanel).AddComponent<Text>();
        split.countText = UI("count", splitPanel).AddComponent<Text>();

        // Templates for Instantiate only: kept under an inactive object, as prefabs stay out of
        // the running scene.
        GameObject prefabs = new GameObject("prefabs");
        prefabs.SetActive(false);
        GameObject slot = UI("slot", prefabs, cell, cell);
        slot.AddComponent<Slotcontroller>();
        // The border is added before the curtain, so on an empty slot it is child 0. Drag and
        // State look for the item as child 0 and get no Itemdata there.
        Border(slot);
        CanvasGroup curtain = UI("curtain", slot, cell, cell).AddComponent<CanvasGroup>();
        // Curtains start invisible and let clicks through. The left and right commands check
        // blocksRaycasts before they send a click.
        curtain.alpha = 0;
        curtain.blocksRaycasts = false;
        GameObject item = UI("item", prefabs, cell, cell);
        item.AddComponent<Itemdata>();
        item.AddComponent<Image>();
        item.AddComponent<CanvasGroup>();
        UI("amount", item).AddComponent<Text>();

        GameObject database = new GameObject("Itemdataase");
        database.AddComponent<ItemDatabase>();
        inv = database.AddComponent<Inventory>();
        inv.gameSave = database.AddComponent<GameSave>();
        inv.mergeController = new GameObject("merge").AddComponent<MergeController>();
        inv.mergeController.inv = inv;
        split.inv = inv;
        // Every reference is set before the first RunFrame, so it is already in place when Awake
        // and Start run.
        inv.inventorySlot = slot;
        inv.inventoryItem = item;
        inv.splitPanel = splitPanel;
        inv.descriptionPanel = description;
        inv.canvasPanel = canvasPanel;
        inv.selectPanel = select;

        GameObject player = new GameObject("player");
        rigid = player.AddComponent<Rigidbody>();
        player.AddComponent<PlayerInput>();
        model = new GameObject("model");
        model.transform.SetParent(player.transform);
        animator = model.AddComponent<Animator>();
        player.AddComponent<AnimatorController>().model = model;

        // Runs the first frame for all scripts added above. The loop below reads inv.slots and
        // inv.slotPanel, which the Scene never sets itself, only after this frame.
        MonoBehaviour.RunFrame();
        // Lays the slots out in rows of 9 from the panel's top-left corner, as the
        // GridLayoutGroup would.
        Vector3 corner = inv.slotPanel.transform.position + new Vector3(-4.5f * cell, 3.5f * cell, 0);
        // With the slot panel at (400, 300), the corner is (112, 524), and slot 10 (column 1, row
        // 1) lands at (112 + 1.5 * 64, 524 - 1.5 * 64) = (208, 428).
        for (int i = 0; i < inv.slots.Count; i++)
            inv.slots[i].transform.position = corner + new Vector3((i % 9 + 0.5f) * cell, -(i / 9 + 0.5f) * cell, 0);
    }

    /// <summary>
    /// The object is parented first and positioned after, so x and y are world coordinates rather
    /// than offsets from the parent. A size of 0 by 0 is used for the plain text holders.
    /// </summary>
    static GameObject UI(string name, GameObject parent, float width = 0, float height = 0, float x = 0, float y = 0)
    {
        GameObject g = new GameObject(name, typeof(RectTransform));
        ((RectTransform)g.transform).sizeDelta = new Vector2(width, height);
        g.transform.SetParent(parent?.transform);
        g.transform.position = new Vector3(x, y, 0);
        return g;
    }

    static void Border(GameObject parent)
    {
        GameObject border = UI("border", parent);
        border.AddComponent<GlintUI>().canvasGroup = border.AddComponent<CanvasGroup>();
    }

    /// <summary>Does one command; gives a line for an unknown one, else null.</summary>
    public string Run(string line)
    {
        // Splits on runs of spaces. An empty or blank line has no first word, so the switch gets
        // null and falls to the unknown-command reply. A missing or non-numeric argument throws
        // from w[i] or int.Parse.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int N(int i) => int.Parse(w[i]);
        switch (w.FirstOrDefault())
        {
            // The key, hold and frames commands run their own frames and return before the shared
            // Frames(1) below, so key runs exactly one frame.
            case "key": Hold(w[1], 1); return null;
            case "hold": Hold(w[1], N(2)); return null;
            case "frames": Frames(N(1)); return null;
            case "add": inv.Additem(N(1), N(2)); break;
            case "sub": inv.SubItem(N(1), N(2), N(3)); break;
            case "enter": Slot(N(1)).OnPointerEnter(Pointer(N(1))); break;
            case "exit": Slot(N(1)).OnPointerExit(Pointer(N(1))); break;
            case "drag": Drag(N(1), w[2]); break;
            case "right":
            case "left":
                PointerEventData click = Pointer(N(1));
                click.button = w[0] == "right" ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left;
                // A curtain that blocks raycasts takes the click, and no slot gets it.
                if (!inv.curtainPanels[N(1)].GetComponent<CanvasGroup>().blocksRaycasts)
                    Slot(N(1)).OnPointerClick(click);
                break;
            case "split": inv.SplitItem(); break;
            case "merge": inv.MergeItem(); break;
            case "close": inv.IsShowSelectPanel(); break;
            case "more": split.Btn_SplitAnd(); break;
            case "less": split.Btn_SplitSub(); break;
            case "yes": split.Btn_YesSplit(); break;
            case "no": split.Btn_NoSplit(); break;
            // An unknown button name throws KeyNotFoundException from the dictionary rather than
            // giving the unknown-command line.
            case "hover": buttons[w[1]].OnPointerEnter(new PointerEventData()); break;
            case "leave": buttons[w[1]].OnPointerExit(new PointerEventData()); break;
            default: return $"unknown command: {line}";
        }
        // This one frame lets Update and any deferred Destroy act on the command before State is
        // read.
        Frames(1);
        return null;
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            MonoBehaviour.RunFrame();
    }

    /// <summary>Holds keys such as w+shift for a number of frames; each goes down in the first.</summary>
    static void Hold(string keys, int count)
    {
        // The word shift means LeftShift, and other names parse case-insensitively, so f5 gives
        // F5. An unknown name throws here, before any key is held.
        KeyCode[] codes = keys.Split('+').Select(k => k == "shift" ? KeyCode.LeftShift : Enum.Parse<KeyCode>(k, true)).ToArray();
        foreach (KeyCode code in codes)
            Input.SetKey(code, true);
        // Keys go down before the first frame, so GetKeyDown is true only in that frame, while
        // GetKey is true in all count frames. They go up with no frame run, so the next frame sees
        // them released.
        Frames(count);
        foreach (KeyCode code in codes)
            Input.SetKey(code, false);
    }

    Slotcontroller Slot(int index) => inv.slots[index].GetComponent<Slotcontroller>();

    PointerEventData Pointer(int index)
    {
        // The pointer sits at the slot's centre, where the constructor placed it, and z is
        // dropped.
        Vector3 p = inv.slots[index].transform.position;
        return new PointerEventData { position = new Vector2(p.x, p.y) };
    }

    /// <summary>Drags slot from's item and drops it on slot to, or on no slot with "-".</summary>
    void Drag(int from, string to)
    {
        Itemdata item = inv.slots[from].transform.GetChild(0).GetComponent<Itemdata>();
        // On an empty slot, child 0 is the border, so there is nothing to drag and no handler is
        // called.
        if (item == null)
            return;
        PointerEventData drag = Pointer(from);
        drag.pointerDrag = item.gameObject;
        item.OnBeginDrag(drag);
        // Dropping on - moves the pointer to (0, 0), outside the slot panel, and skips OnDrop, so
        // only OnEndDrag sees where the drag ended.
        drag.position = to == "-" ? new Vector2(0, 0) : Pointer(int.Parse(to)).position;
        item.OnDrag(drag);
        if (to != "-")
            Slot(int.Parse(to)).OnDrop(drag);
        item.OnEndDrag(drag);
    }

    /// <summary>The non-empty slots and what is open, as a player would see them.</summary>
    public string State()
    {
        var sb = new StringBuilder();
        // Loops over the length of inv.items, so it reports as many slots as the item list holds.
        for (int i = 0; i < inv.items.Count; i++)
        {
            Itemdata data = inv.slots[i].transform.GetChild(0).GetComponent<Itemdata>();
            if (data != null)
                sb.AppendLine($"slot {i}: {data.item.name} x{data.amount} label \"{data.GetComponentInChildren<Text>().text}\" sprite {data.GetComponent<Image>().sprite?.name ?? "none"}");
        }
        // An alpha of exactly 0 counts as hidden, and any other value as shown.
        sb.AppendLine("inventory " + (inv.canvasPanel.GetComponent<CanvasGroup>().alpha == 0 ? "hidden" : "shown") + $"; canvas matchWidthOrHeight {scaler.matchWidthOrHeight}");
        if (inv.selectPanel.activeSelf)
            sb.AppendLine($"menu open at {inv.selectPanel.transform.position}");
        if (inv.splitPanel.activeSelf)
            sb.AppendLine($"split panel: input {split.inputCount} output {split.outputCount} count {split.count}");
        if (inv.mergeController.isMergePattern)
            sb.AppendLine("merge mode; slots not curtained: " + string.Join(" ", Enumerable.Range(0, inv.items.Count).Where(i => inv.curtainPanels[i].GetComponent<CanvasGroup>().alpha == 0)));
        Transform tip = inv.descriptionPanel.transform;
        if (inv.descriptionPanel.activeSelf)
            sb.AppendLine($"tooltip at {tip.position}: {tip.GetChild(3).GetComponent<Text>().text} / {tip.GetChild(1).GetComponent<Text>().text} / {tip.GetChild(2).GetComponent<Text>().text}");
        // Pairs each slot and each menu button with a label. Only borders whose GlintUI reports a
        // hover are printed.
        var borders = inv.slots.Select((g, i) => ($"slot {i}", g)).Concat(buttons.Select(b => ($"{b.Key} button", b.Value.gameObject)));
        foreach (var (name, g) in borders)
        {
            GlintUI glint = g.GetComponentInChildren<GlintUI>();
            if (glint.ishovered)
                sb.AppendLine($"{name} border alpha {glint.canvasGroup.alpha:0.00}");
        }
        // The player line reads the Animator float, the model's facing and the Rigidbody velocity
        // that the player scripts set each frame.
        sb.AppendLine($"player: forward {animator.GetFloat("forward"):0.00} facing {model.transform.forward} velocity {rigid.velocity}");
        return sb.ToString();
    }
}
