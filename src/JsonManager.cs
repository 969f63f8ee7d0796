/*
 * Loads static game definitions for items, barracks, the prince and enemies from JSON files in
 * StreamingAssets and keeps them across scene loads. Awake builds the four paths and starts one
 * coroutine per file; the coroutines run independently and each replaces its field when its
 * download finishes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

public class JsonManager : MonoBehaviour
{
    private string itemPath;
    public Item[] itemList;
    private string barrackPath;
    public Barrack[] barrackList;
    private string princePath;
    public Prince prince;
    private string enemyPath;
    public Enemy[] enemy;

    void Awake()
    {
        // These arrays give readers non-null placeholders until loading finishes; each is replaced
        // by the parsed array, whose length then comes from the file.
        itemList = new Item[55];
        barrackList = new Barrack[10];
        itemPath = Application.streamingAssetsPath + "/ItemInformation.json";
        barrackPath = Application.streamingAssetsPath + "/BarrackInformation.json";
        princePath = Application.streamingAssetsPath + "/PrinceInformation.json";
        enemyPath = Application.streamingAssetsPath + "/EnemyInformation.json";
        StartCoroutine(LoadItem(itemPath));
        StartCoroutine(LoadBarrack(barrackPath));
        StartCoroutine(LoadPrince(princePath));
        StartCoroutine(LoadEnemy(enemyPath));
        // Keeps the object and its loaded data when scenes change.
        DontDestroyOnLoad(gameObject);
    }

    IEnumerator LoadItem(string url)
    {
        // Reading through WWW works for StreamingAssets on platforms where the folder is packed
        // inside the app, where plain file reads do not.
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            // Decoding skips the first three bytes, the length of a UTF-8 byte order mark, before
            // LitJson parses the text.
            string json = Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3);
            itemList = JsonMapper.ToObject<Item[]>(json);
        }
    }

    IEnumerator LoadBarrack(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            string json = Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3);
            barrackList = JsonMapper.ToObject<Barrack[]>(json);
        }
    }

    IEnumerator LoadPrince(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            string json = Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3);
            // prince and enemy stay null until their loads complete.
            prince = JsonMapper.ToObject<Prince>(json);
        }
    }

    IEnumerator LoadEnemy(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            string json = Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3);
            enemy = JsonMapper.ToObject<Enemy[]>(json);
        }
    }
}
