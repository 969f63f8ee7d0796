/*
 * Runs the main menu's five tabs. Selecting a tab resets every tab button to its normal sprite and
 * hides all five pages, then highlights and shows the chosen one. It also shows gold and silver
 * from GameData and quits on Escape only while the start screen is visible. It handles leaving a
 * running fight: the close button pauses the FightScene clone and opens its confirmation panel.
 * Confirming destroys the clone, returns to the War tab and re-enables the buttons that
 * GrayButtons disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BGController : MonoBehaviour
{
    public Sprite ArmyIsOnSprite;
    public Sprite ArmyNormalSprite;
    public Sprite WarIsOnSprite;
    public Sprite WarNormalSprite;
    public Sprite ShopIsOnSprite;
    public Sprite ShopNormalSprite;
    public Sprite KnapsackIsOnSprite;
    public Sprite KnapsackNormalSprite;
    public Sprite MissionIsOnSprite;
    public Sprite MissionNormalSprite;

    public Image ArmyButtonImage;
    public Image WarButtonImage;
    public Image ShopButtonImage;
    public Image KnapsackButtonImage;
    public Image MissionButtonImage;

    public GameObject ArmySceneGO;
    public GameObject WarSceneGO;
    public GameObject ShopSceneGO;
    public GameObject KnapsackSceneGO;
    public GameObject MissionSceneGO;

    public Text goldText;
    public Text silverText;

    private GameObject startSceneGO;

    private void Awake()
    {
        // Cached once because the start screen can later be inactive; GameObject.Find does not
        // return inactive objects, while Transform.Find on Canvas reaches the child either way.
        startSceneGO=GameObject.Find("Canvas").transform.Find("StartScene").gameObject;
    }

    public Button closeButton;

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape) && startSceneGO.activeInHierarchy)
        {
            Application.Quit();
        }
    }

    void Start()
    {
        ButtonSelect("Army");
        UpdateGoldNumber();
    }

    public void UpdateGoldNumber()
    {
        goldText.text = GameData.ins.itemList[(int)GameData.ItemEnum.Gold].quantity.ToString();
        silverText.text = GameData.ins.itemList[(int)GameData.ItemEnum.Silver].quantity.ToString();
    }

    public void ButtonSelect(string s)
    {
        // A name that matches no case changes nothing, so the current tab stays shown.
        switch (s)
        {
            case "Army":
                ResetScene();
                ArmyButtonImage.sprite = ArmyIsOnSprite;
                ArmySceneGO.SetActive(true);
                break;
            case "War":
                ResetScene();
                WarButtonImage.sprite = WarIsOnSprite;
                WarSceneGO.SetActive(true);
                break;
            case "Shop":
                ResetScene();
                ShopButtonImage.sprite = ShopIsOnSprite;
                ShopSceneGO.SetActive(true);
                break;
            case "Knapsack":
                ResetScene();
                KnapsackButtonImage.sprite = KnapsackIsOnSprite;
                KnapsackSceneGO.SetActive(true);
                break;
            case "Mission":
                ResetScene();
                MissionButtonImage.sprite = MissionIsOnSprite;
                MissionSceneGO.SetActive(true);
                break;
        }
    }
    public void ResetScene()
    {
        ArmyButtonImage.sprite = ArmyNormalSprite;
        WarButtonImage.sprite = WarNormalSprite;
        ShopButtonImage.sprite = ShopNormalSprite;
        KnapsackButtonImage.sprite = KnapsackNormalSprite;
        MissionButtonImage.sprite = MissionNormalSprite;

        ArmySceneGO.SetActive(false);
        WarSceneGO.SetActive(false);
        ShopSceneGO.SetActive(false);
        KnapsackSceneGO.SetActive(false);
        MissionSceneGO.SetActive(false);
    }

    public Image[] grayImages;

    /// <summary>
    /// Greys each listed image and disables its Button component so those buttons stop responding;
    /// CloseWarScene undoes both.
    /// </summary>
    public void GrayButtons()
    {
        foreach(Image i in grayImages)
        {
            i.material = GameData.ins.grayMaterial;
            i.GetComponent<Button>().enabled = false;
        }
    }

    public void CloseWarScene()
    {
        // Does nothing when no fight scene exists, so a repeated confirmation after the scene is
        // gone has no effect.
        if(GameObject.Find("FightScene(Clone)"))
        {
            Destroy(GameObject.Find("FightScene(Clone)"));
            ButtonSelect("War");
            foreach (Image i in grayImages)
            {
                i.material = null;
                i.GetComponent<Button>().enabled = true;
            }
        }
    }

    public void CloseSceneButton()
    {
        if (GameObject.Find("FightScene(Clone)"))
        {
            GameObject.Find("FightScene(Clone)").GetComponent<FightController>().PauseGame();
            Transform t = GameObject.Find("FightScene(Clone)").transform.Find("ClosePanel");
            t.gameObject.SetActive(true);
            // The listener of an earlier press is removed first, so a confirmation runs
            // CloseWarScene once.
            t.transform.Find("YesButton").GetComponent<Button>().onClick.RemoveListener(CloseWarScene);
            t.transform.Find("YesButton").GetComponent<Button>().onClick.AddListener(CloseWarScene);
        }
        else
        {
            // With no fight running, the close button hides every tab page and goes back to the
            // start screen, a sibling of this object.
            ResetScene();
            transform.parent.Find("StartScene").gameObject.SetActive(true);
        }
    }
}
