/*
 * Runs each job end to end through Scene. Every test builds a fresh scene over its own temporary
 * copy of the Assets folder, sends commands with Run or calls Inventory directly, and then checks
 * the stacks, panels and player. Start must come first in every test: it sets Application.dataPath
 * and the screen size before the Scene constructor runs the first frame, and scripts read both
 * during that frame. Slots condenses the inventory into one line and also flags slots where the
 * item list and the slot objects disagree.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of shared/JOBS.md and the rules they rest on, through the scene that the example
/// builds and the input that its commands send. Each test reads and saves a temporary copy of Assets.
/// </summary>
public class JobTests
{
    Scene scene;
    Inventory inv => scene.inv;

    Scene Start(int width = 800, int height = 600)
    {
        string source = Path.Combine(AppContext.BaseDirectory, "Assets");
        // Uses a random folder for each Start, so a save made in one test never reaches another
        // test or the build's own Assets.
        string copy = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(copy, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        // Set before new Scene, since its constructor runs the first frame and loads from this
        // copy.
        Application.dataPath = copy;
        Screen.width = width;
        Screen.height = height;
        return scene = new Scene();
    }

    void Run(params string[] commands)
    {
        foreach (string command in commands)
            Assert.Null(scene.Run(command));
    }

    /// <summary>
    /// Returns null for an empty slot, whose child 0 is then the border.
    /// </summary>
    Itemdata ItemIn(int slot) => inv.slots[slot].transform.GetChild(0).GetComponent<Itemdata>();

    /// <summary>"slot:id x amount" for each stack, or "slot:broken" where the lists and objects disagree.</summary>
    string Slots() => string.Join(" ", Enumerable.Range(0, inv.items.Count).Where(i => inv.items[i].id != -1 || ItemIn(i) != null).Select(i =>
        ItemIn(i) is Itemdata d && d.item.id == inv.items[i].id && d.slotIndex == i ? $"{i}:{d.item.id}x{d.amount}" : $"{i}:broken"));

    [Fact]
    public void Load_places_saved_stacks_with_labels_and_sprites_and_closes_the_panels()
    {
        Start();
        Assert.Equal(63, inv.slots.Count);
        Assert.Equal("0:1x7 1:2x1 4:1x6 5:3x4", Slots());
        Assert.Equal("7", ItemIn(0).GetComponentInChildren<Text>().text);
        // Slot 1 holds a stack of one, and a single unit shows an empty label.
        Assert.Equal("", ItemIn(1).GetComponentInChildren<Text>().text);
        Assert.Equal("potion", ItemIn(0).GetComponent<Image>().sprite.name);
        Assert.Equal(0, inv.canvasPanel.GetComponent<CanvasGroup>().alpha);
        Assert.False(inv.selectPanel.activeSelf || inv.splitPanel.activeSelf || inv.descriptionPanel.activeSelf);
    }

    [Fact]
    public void Additem_tops_up_stacks_then_starts_new_ones()
    {
        Start();
        Run("add 1 12", "add 2 2");
        // Adding 12 of id 1 tops slot 0 up from 7 to 10 and slot 4 from 6 to 10, and the 5 left
        // over start a stack in slot 2, the first empty slot. Id 2 stacks hold one unit each, so
        // the 2 added go to slots 3 and 6.
        Assert.Equal("0:1x10 1:2x1 2:1x5 3:2x1 4:1x10 5:3x4 6:2x1", Slots());
        Assert.Equal("10", ItemIn(0).GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void Additem_drops_units_when_no_slot_is_empty()
    {
        Start();
        Run("add 2 100", "add 3 1");
        // The 59 empty slots take 59 single units of id 2, making 60 with slot 1, and the other 41
        // are lost. The added unit of id 3 then tops slot 5 up from 4 to 5.
        Assert.Equal(63, inv.items.Count(i => i.id != -1));
        Assert.Equal(60, inv.items.Count(i => i.id == 2));
        Assert.Equal(5, ItemIn(5).amount);
    }

    [Fact]
    public void SubItem_takes_across_stacks_and_empties_slots_at_once()
    {
        Start();
        Run("sub 1 2 4");
        // Taking 2 of id 1 with a third argument of 4 leaves slot 4 at 4.
        Assert.Equal("0:1x7 1:2x1 4:1x4 5:3x4", Slots());
        // Taking 9 empties slot 0's 7 and takes 2 more from slot 4. The list entry clears at once,
        // but the object waits for the frame's deferred Destroy, so Slots is read only after
        // RunFrame.
        inv.SubItem(1, 9, 0);
        Assert.Equal(-1, inv.items[0].id);
        Assert.NotNull(ItemIn(0));
        MonoBehaviour.RunFrame();
        Assert.Equal("1:2x1 4:1x2 5:3x4", Slots());
        Run("sub 1 1 4");
        // Slot 4 drops from 2 to 1, and its label becomes empty.
        Assert.Equal("", ItemIn(4).GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void Z_sorts_by_id_with_larger_stacks_first()
    {
        Start();
        Run("sub 1 3 0", "key z");
        // Slot 0 drops to 4, and Z packs the stacks from slot 0 in id order, with the 6 of id 1
        // ahead of the 4.
        Assert.Equal("0:1x6 1:1x4 2:2x1 3:3x4", Slots());
    }

    [Fact]
    public void P_shows_and_hides_the_inventory()
    {
        Start();
        Run("key p");
        Assert.Equal(1, inv.canvasPanel.GetComponent<CanvasGroup>().alpha);
        Run("key p");
        Assert.Equal(0, inv.canvasPanel.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void F5_saves_readable_names_and_the_next_start_restores_them()
    {
        Start();
        Run("drag 1 10", "key f5");
        string saved = File.ReadAllText(Application.dataPath + "/StreamingAssets/itemEquip.json");
        // The stack of id 2 moved from slot 1 to the empty slot 10 before F5 wrote this line.
        Assert.Contains("{\"IndexItem\":10,\"id\":2,\"name\":\"铁剑\",\"amount\":1}", saved);
        // A new Scene without Start keeps the same dataPath, so it loads what F5 saved.
        scene = new Scene();
        Assert.Equal("0:1x7 4:1x6 5:3x4 10:2x1", Slots());
        Assert.Equal("铁剑", inv.items[10].name);
    }

    [Fact]
    public void Drop_moves_onto_empty_swaps_other_ids_and_returns_otherwise()
    {
        Start();
        Run("drag 0 2");
        Assert.Equal("1:2x1 2:1x7 4:1x6 5:3x4", Slots());
        // Onto the empty slot 2 the stack moves. Onto slot 1, which holds id 2, the two swap.
        Run("drag 2 1");
        Assert.Equal("1:1x7 2:2x1 4:1x6 5:3x4", Slots());
        // Onto slot 4, which holds the same id 1, and onto no slot, the item goes back where it
        // was.
        Run("drag 1 4", "drag 4 -");
        Assert.Equal("1:1x7 2:2x1 4:1x6 5:3x4", Slots());
        Assert.Equal(inv.slots[4].transform.position, ItemIn(4).transform.position);
    }

    [Fact]
    public void Hover_pulses_the_border_and_shows_the_tooltip_of_an_occupied_slot()
    {
        Start();
        GlintUI glint = inv.slots[0].GetComponentInChildren<GlintUI>();
        Run("enter 0");
        Transform tip = inv.descriptionPanel.transform;
        Assert.True(inv.descriptionPanel.activeSelf);
        Assert.Equal("Potion|Restores a little health.|50z", string.Join("|", new[] { 3, 1, 2 }.Select(i => tip.GetChild(i).GetComponent<Text>().text)));
        // The tooltip is offset by half its 200 by 100 size plus half a 64 cell: 132 right and 82
        // down.
        Assert.Equal(inv.slots[0].transform.position + new Vector3(100 + 32, -(50 + 32), 0), tip.position);
        float low = 1;
        // 100 frames of 0.02 s cover two seconds of the pulse. The lowest alpha seen must be near
        // 0.2, and the last one clearly above it.
        for (int i = 0; i < 100; i++, MonoBehaviour.RunFrame())
            low = Math.Min(low, glint.canvasGroup.alpha);
        Assert.InRange(low, 0.2f, 0.22f);
        Assert.True(glint.canvasGroup.alpha > low + 0.1f);
        // Leaving slot 0 sets its border alpha to 0. Slot 2 is empty, so entering it shows no
        // tooltip.
        Run("exit 0", "enter 2");
        Assert.False(inv.descriptionPanel.activeSelf);
        Assert.Equal(0, glint.canvasGroup.alpha);
    }

    [Fact]
    public void Right_click_opens_the_menu_beside_an_occupied_slot_and_close_shuts_it()
    {
        Start();
        // Slot 2 is empty, so the right click opens nothing.
        Run("right 2");
        Assert.False(inv.selectPanel.activeSelf);
        Run("right 4");
        Assert.True(inv.selectPanel.activeSelf);
        // The menu sits to the right of the slot by half its 120 width plus one 64 cell.
        Assert.Equal(inv.slots[4].transform.position + new Vector3(60 + 64, 0, 0), inv.selectPanel.transform.position);
        Assert.Same(ItemIn(4), inv.itemDataByNow);
        Run("close");
        Assert.False(inv.selectPanel.activeSelf);
    }

    [Fact]
    public void Split_keeps_the_count_within_one_and_total_less_one_then_makes_a_new_stack()
    {
        Start();
        // Slot 1 holds a single unit, so no split panel opens.
        Run("right 1", "split");
        Assert.False(inv.splitPanel.activeSelf);
        Run("close", "right 0", "split", "key s");
        Assert.Equal(1, scene.split.count);
        Run("key d");
        // S brings the count down to its floor of 1, and D brings it up to 6, the stack of 7 less
        // one.
        Assert.Equal((1, 6), (scene.split.inputCount, scene.split.count));
        Run("key a", "key w", "more", "less");
        Assert.Equal(2, scene.split.count);
        Run("yes");
        // Yes moves 2 out of slot 0's 7 into a new stack in slot 2, the first empty slot.
        Assert.Equal("0:1x5 1:2x1 2:1x2 4:1x6 5:3x4", Slots());
        Assert.False(inv.splitPanel.activeSelf);
        Run("right 4", "split", "no");
        Assert.False(inv.splitPanel.activeSelf);
    }

    [Fact]
    public void Merge_pours_up_to_stackMax_and_removes_an_emptied_stack()
    {
        Start();
        Run("right 0", "merge");
        // In merge mode only slot 4, the other stack of id 1, is left clickable.
        Assert.Equal(new[] { 4 }, Enumerable.Range(0, 63).Where(i => !inv.curtainPanels[i].GetComponent<CanvasGroup>().blocksRaycasts));
        Run("left 5", "left 4");
        // The click on slot 5 is taken by its curtain. Slot 4 fills from 6 to the maximum of 10
        // with 4 units from slot 0, which keeps 3.
        Assert.Equal("0:1x3 1:2x1 4:1x10 5:3x4", Slots());
        Assert.False(inv.mergeController.isMergePattern);
        Assert.All(inv.curtainPanels, c => Assert.Equal(0, c.GetComponent<CanvasGroup>().alpha));
        Run("sub 1 5 4", "add 1 1", "right 4", "merge", "left 0");
        // Slot 4 drops to 5, and the added unit tops slot 0 up to 4. Merging slot 4 into slot 0
        // gives 9 and removes slot 4's stack.
        Assert.Equal("0:1x9 1:2x1 5:3x4", Slots());
    }

    [Fact]
    public void A_menu_button_border_pulses_while_hovered()
    {
        Start();
        Run("right 0", "hover split");
        GlintUI glint = scene.buttons["split"].GetComponentInChildren<GlintUI>();
        // After one frame of hover the alpha is partway up.
        Assert.InRange(glint.canvasGroup.alpha, 0.5f, 0.99f);
        Run("leave split");
        Assert.Equal(0, glint.canvasGroup.alpha);
        Run("frames 2");
        // Two more frames after leaving keep the border at 0.
        Assert.Equal(0, glint.canvasGroup.alpha);
    }

    [Fact]
    public void Canvas_matches_height_when_at_least_four_by_three_wide_else_width()
    {
        Start(800, 600);
        // 800 by 600 is exactly four to three, so height is matched. 600 by 800 is narrower, so
        // width is matched.
        Assert.Equal(1, scene.scaler.matchWidthOrHeight);
        Start(600, 800);
        Assert.Equal(0, scene.scaler.matchWidthOrHeight);
    }

    [Fact]
    public void Held_keys_turn_and_move_the_player_and_no_key_stops_it()
    {
        Start();
        // The vertical velocity must survive every movement frame below.
        scene.rigid.velocity = new Vector3(0, -3, 0);
        Run("hold w+shift 10");
        Assert.InRange(scene.animator.GetFloat("forward"), 1.9f, 2f);
        // Holding W with shift for 10 frames brings forward near 2 and gives a speed of 4 along z.
        Assert.Equal(new Vector3(0, -3, 4), scene.rigid.velocity);
        Run("hold d 3");
        // Three frames turn the model only partway from +z toward +x.
        Assert.InRange(scene.model.transform.forward.x, 0.3f, 0.5f);
        Run("hold d 40");
        Assert.InRange(scene.animator.GetFloat("forward"), 0.99f, 1.01f);
        // Walking without shift settles at forward 1 and a speed of 2.
        Assert.InRange(scene.rigid.velocity.x, 1.99f, 2.01f);
        Run("frames 1");
        // After release, one frame with no key zeroes forward and the horizontal velocity, and
        // leaves y at -3.
        Assert.Equal(0, scene.animator.GetFloat("forward"));
        Assert.Equal(new Vector3(0, -3, 0), scene.rigid.velocity);
    }
}
