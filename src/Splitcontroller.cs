/*
 * Drives a panel for splitting a stack of items in two. Each frame, Update copies the counters
 * into the three text fields and maps W/S to a one-step change of the split amount and D/A to a
 * ten-step change. Every change goes through Btn_CountChange, which clamps count and derives both
 * halves. Confirming creates a new stack of count units, takes the same amount from the source
 * slot and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Splitcontroller : MonoBehaviour
{

    public int inputCount;
    public int outputCount;
    public int count;
    public int sumCount;
    public int countmax;

    public int item_id;
    public int item_i;


    public Inventory inv;

    public Text inputText;
    public Text outputText;
    public Text countText;

    // Start is called before the first frame update
    void Start()
    {
       

    }

    // Update is called once per frame
    void Update()
    {
        inputText.text = inputCount.ToString();
        outputText.text = outputCount.ToString();
        countText.text = count.ToString();

        if (Input.GetKeyDown("w"))
        {
            Btn_SplitAnd();
        }
        if (Input.GetKeyDown("s"))
        {
            Btn_SplitSub();
        }

        if (Input.GetKeyDown("d"))
        {
            // Each of the ten steps is clamped on its own, so count stops at the limit instead of
            // overshooting it.
            for (int i = 0; i < 10; i++)
            {
                Btn_SplitAnd();
            }
        }
        if (Input.GetKeyDown("a"))
        {
            for (int i = 0; i < 10; i++)
            {
                Btn_SplitSub();
            }
        }
    }

    public void Btn_YesSplit()
    {
        if (outputCount > 0)
        {
            // The new stack uses the same item definition, looked up by item_id, and takes count
            // units out of slot item_i.
            inv.CreateNewItem(inv.itemdatabase.FindItembyId(item_id), count, -1);
            inv.SubItem(item_id, count,item_i);

            gameObject.SetActive(false);
        }
    }

    public void Btn_NoSplit()
    {
        gameObject.SetActive(false);
    }

    public void Btn_SplitAnd()
    {
        count++;
        Btn_CountChange();
    }

    public void Btn_SplitSub()
    {
        count--;
        Btn_CountChange();
    }

    public void Btn_CountChange() 
    {
        // This keeps count within 1..sumCount-1. With sumCount 5, a count of 6 becomes 4, which
        // gives inputCount 1 and outputCount 4. With sumCount 1, count becomes 0 and is then
        // raised to 1, which leaves inputCount at 0.
        if (count>= sumCount)
        {
            count = sumCount - 1;
        }
        if (count <= 1)
        {
            count = 1;
        }

        inputCount = sumCount - count;
        outputCount = count;

        countText.text = count.ToString();

    }


}
