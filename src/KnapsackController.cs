/*
 * Rebuilds the inventory grid each time the panel opens, adding one slot per owned item and sizing
 * the content and its snap points to the number of rows. The page positions it computes are handed
 * to KnapsackScrollRectController, which snaps to them after a drag.
 */
using UnityEngine;
using UnityEngine.UI;

public class KnapsackController : MonoBehaviour
{
    private Item[] items;
    private Transform groupTF;
    private int count;
    public KnapsackScrollRectController srController;
    //每页格子的长度
    private int length;

    void Awake()
    {
        groupTF = transform.Find("KnapsackScrollRect/Group");
    }

    void OnEnable()
    {
        count = 0;
        length = 5;
        Vector2 s = groupTF.GetComponent<RectTransform>().sizeDelta;
        // The grid starts at 625 high, five rows of 125, and length counts rows.
        s.y = 625;
        groupTF.GetComponent<RectTransform>().sizeDelta = s;
        Transform[] ts = groupTF.GetComponentsInChildren<Transform>();
        if (ts.Length > 1)
        {
            // Index 0 is groupTF itself, since GetComponentsInChildren includes the calling
            // object, so removal starts at 1.
            for (int i = 1; i < ts.Length; i++)
            {
                Destroy(ts[i].gameObject);
            }
        }
        items = GameData.ins.itemList;
        // Only item indices 0 to 47 are listed, and items with zero quantity are left out.
        for (int i = 0; i < 48; i++)
        {
            if (items[i].quantity != 0)
            {
                GameObject knapsackItem = (GameObject)Instantiate(Resources.Load("Prefabs/KnapsackItem"), groupTF);
                knapsackItem.GetComponentInChildren<ItemController>().ShowItemQuantity(i);
                count++;
                // A row is added when an item starts a new row past the first 25: the 26th item
                // makes length 6 and height 750, the 31st makes length 7.
                if (count > 25 && (count - 25) % 5 == 1)
                {
                    length++;
                    s.y += 125;
                    groupTF.GetComponent<RectTransform>().sizeDelta = s;
                }
            }
        }
        // One snap point per row past the fourth: length 7 gives 0, 0.5 and 1; length 5 gives only
        // 0.
        float[] pageArr = new float[length - 4];
        pageArr[0] = 0f;
        if (length > 5)
        {
            for (int i = 0; i < length - 6; i++)
            {
                pageArr[i + 1] = 1f / (length - 5f) * (i + 1f);
            }
            pageArr[length - 5] = 1f;
        }
        srController.pageArray = pageArr;
    }
}
