/*
 * Copies the text assets under the Resources folders Config/Levels and Config/Quests into matching
 * folders under Application.persistentDataPath on Awake, creating each folder when missing. Each
 * asset becomes a file named after the asset plus .json, so disk copies are reset to the bundled
 * text every time this component wakes.
 */
using UnityEngine;

public class CopyInitialConfigs : MonoBehaviour
{
    void Awake()
    {
        CopyLevelsConfig(Application.persistentDataPath + "/Config/Levels/");
        CopyQuestsConfig(Application.persistentDataPath + "/Config/Quests/");
    }

    void CopyLevelsConfig(string path)
    {
        Debug.Log("CopyLevelsConfig");
        Object[] levelsDataTxt = Resources.LoadAll("Config/Levels", typeof(TextAsset));

        if (!System.IO.Directory.Exists(path))
        {
            Debug.Log("CopyInitialConfigs : if(!Directory.Exists(path))");
            System.IO.Directory.CreateDirectory(path);
        }

        for (int i = 0; i < levelsDataTxt.Length; i++)
        {
            // Deleting first matters because AppendAllText adds to an existing file; after the
            // delete it creates a file holding only the asset text.
            if (System.IO.File.Exists(path + levelsDataTxt[i].name + ".json"))
                System.IO.File.Delete(path + levelsDataTxt[i].name + ".json");
            System.IO.File.AppendAllText(path + levelsDataTxt[i].name + ".json", levelsDataTxt[i].ToString());
        }
    }

    void CopyQuestsConfig(string path)
    {
        Debug.Log("CopyQuestsConfig");
        Object[] questsTxt = Resources.LoadAll("Config/Quests", typeof(TextAsset));

        if (!System.IO.Directory.Exists(path))
            System.IO.Directory.CreateDirectory(path);

        for (int i = 0; i < questsTxt.Length; i++)
        {
            if (System.IO.File.Exists(path + questsTxt[i].name + ".json"))
                System.IO.File.Delete(path + questsTxt[i].name + ".json");
            System.IO.File.AppendAllText(path + questsTxt[i].name + ".json", questsTxt[i].ToString());
        }
    }
}
