/*
 * Represents one troop card on the fight screen. It is spawned under the pointer with the unit
 * type and count chosen in FightController. While the mouse is held it follows the pointer and
 * lights whichever of the three DragSpace lanes it is over. On release it either docks in the
 * start cell of the first lane that is free and under the pointer, or is destroyed. Each Move call
 * steps a docked card one cell right, and leaving the last cell adds its strength to the army
 * score and removes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArmyFightController : MonoBehaviour
{
    public int quantity;  //要派遣的数量
    public int id;
    public int level;
    public bool isPut;
    public Image armyImage;
    public Text numberText;
    public Text levelText;
    private void Awake()
    {
        // Reads the selection that ArmyIconController.OnPointerDown stores just before it
        // instantiates this prefab, so that id must be set before this object is created.
        id = FightController.ins.isSelectArmyID;
        level = GameData.ins.barrackList[id].maxAttack;
        //load sprite
        armyImage.sprite = FightController.ins.ArmySprites[id];
        //show quantity
        quantity = FightController.ins.isShowingNumber;
        numberText.text = quantity.ToString();
        // maxAttack is zero-based, so stored level 0 is shown as 1, and the unit text is wrapped
        // in a rich-text size tag.
        levelText.text = (level + 1).ToString()+"\n<size=14>级</size>";
        transform.position = Input.mousePosition;
    }

    public void UpdateQuantityText()
    {
        numberText.text = quantity.ToString();
    }

    private void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (!isPut)
        {
            if (Input.GetMouseButton(0))
            {
                transform.position = Input.mousePosition;
                float x = transform.position.x;
                float y = transform.position.y;

                for (int i = 1; i < 4; i++)
                {
                    GameObject g = GameObject.Find("DragSpace" + i);
                    Vector3 v = g.transform.position;
                    Vector2 s = g.GetComponent<RectTransform>().sizeDelta;
                    // sizeDelta is scaled by Screen.height / 960 into screen pixels; for example,
                    // a 200x100 lane on a 1920-pixel-high screen is tested as 400x200 around its
                    // centre.
                    s.x *= Screen.height / 960f;
                    s.y *= Screen.height / 960f;
                    if (x > v.x - s.x / 2 && x < v.x + s.x / 2 && y > v.y - s.y / 2 && y < v.y + s.y / 2)
                    {
                        g.GetComponent<Image>().enabled = true;
                    }
                    else
                    {
                        g.GetComponent<Image>().enabled = false;
                    }
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                // || stops at the first lane that accepts the card, so lane 1 wins over 2 and 3;
                // that call also parents the card, so later lanes are not tried.
                if(PutInGrid(1)|| PutInGrid(2)|| PutInGrid(3))
                {
                    //音效
                    GameObject.Find("PutMusic").GetComponent<AudioSource>().Play();
                    //数量处理
                    GameData.ins.barrackControllers[id].UpdateFightCurrentNumber(FightController.ins.isShowingNumber);
                    //icon数量变化
                    FightController.ins.armyIconControllers[id].ChangeText();
                }
                else
                {
                    // The card was dropped outside any free lane, so the icon is refreshed to undo
                    // the reduced preview count that OnPointerDown wrote, and then the card is
                    // removed.
                    FightController.ins.armyIconControllers[id].ChangeText();
                    Destroy(gameObject);
                }
            }
        }
    }

    bool PutInGrid(int i)
    {
        GameObject.Find("DragSpace" + i).GetComponent<Image>().enabled = false;
        // Cell i-0 is the lane's start cell; if it already holds a docked card, found by the
        // prefab clone name, this lane refuses the drop.
        if (GameObject.Find(i + "-0").transform.Find("ArmyImage(Clone)"))
        {
            return false;
        }
        //传送带1
        float x = transform.position.x;
        float y = transform.position.y;
        Vector3 v = GameObject.Find("DragSpace" + i).transform.position;
        Vector2 s = GameObject.Find("DragSpace" + i).GetComponent<RectTransform>().sizeDelta;
        s.x *= Screen.height / 960f;
        s.y *= Screen.height / 960f;
        if (x > v.x - s.x / 2 && x < v.x + s.x / 2 && y > v.y - s.y / 2 && y < v.y + s.y / 2)
        {
            // When docking, the card becomes a child of the start cell, centred on it and scaled
            // to 0.8; MoveItem later grows it back to 1.
            transform.SetParent(GameObject.Find(i + "-0").transform);
            transform.localPosition = new Vector3(0, 0, 0);
            transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            isPut = true;
            return true;
        }
        return false;
    }

    public void Move()
    {
        // The parent name is read as a lane digit, a dash and a column digit; for parent 2-3 the
        // column is 3 and the next cell looked up is 2-4. Only single-digit columns parse this
        // way.
        string s = transform.parent.name;
        int s2 = int.Parse(s.Substring(2, 1));
        if (s2 != 6)
        {
            gameObject.transform.SetParent(GameObject.Find(s.Substring(0, 2) + (s2 + 1)).transform);

            //缓慢过渡
            StartCoroutine(MoveItem(s2));
        }
        else
        {
            // Column 6 is the last cell, so the card scores, is moved under Grids, and is then
            // deactivated and destroyed.
            AddScore();

            gameObject.transform.SetParent(GameObject.Find("Grids").transform);
            //destory
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }

    public void AddScore()
    {
        int n = int.Parse(FightController.ins.armyScoreText.text);
        // Adds attack times HP at the unit's level times the count, truncated to int; for attack
        // 2.5, HP 10 and 3 units, the score grows by 75.
        n += (int)(GameData.ins.barrackList[id].attackData[level] * GameData.ins.barrackList[id].hpData[level] * quantity);
        FightController.ins.armyScoreText.text = n.ToString();
    }

    /// <summary>
    /// Runs after Move reparents the card, so localPosition is now its offset from the new cell; it
    /// slides right each frame until x reaches 0. When leaving column 0 it moves at 0.625 per frame
    /// and grows 0.003 scale per frame from the docked 0.8, and its scale is then set to exactly 1.
    /// </summary>
    IEnumerator MoveItem(int i)
    {
        while (true)
        {
            if (i == 0)
            {
                transform.localScale += (Vector3.one * 0.003f);
                transform.localPosition += Vector3.right * 0.625f;
                yield return null;
            }
            else
            {
                transform.localPosition += Vector3.right * 1f;
                yield return null;
            }
            
            if (transform.localPosition.x >= 0)
            {
                transform.localScale = Vector3.one;
                yield break;
            }
        }
    }
}
