/*
 * Keeps a JSON list of name and score entries in PlayerPrefs under highscoreTable. In Awake it
 * adds the current player's result, sorts the list by score and builds up to ten rows from a
 * hidden template. AddHighScoreEntry writes only into an existing table, while Awake creates the
 * table on first run, seeded with the current score.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using TMPro;

public class highscoretable : MonoBehaviour
{
    [SerializeField] private Transform entryContainer;
    [SerializeField] private Transform entryTemplate;
    private List<HighscoreEntry> highscoreEntries;
    private bool updated = false;

    private List<Transform> highscoreEntryTransformList;


    private void Awake()
    {
        // The template is hidden because it only serves as the copy source for rows.
        entryTemplate.gameObject.SetActive(false);

        if (!updated) {
            // On the first run no table is stored yet, so this call returns without saving, and
            // the block below seeds the table with the same name and score instead.
            AddHighScoreEntry(PlayerPrefs.GetString("curPlayer"), PlayerPrefs.GetInt("currentScore"));
            updated = true;
        }

        string jsonString = PlayerPrefs.GetString("highscoreTable", "N/A");
        if(jsonString == "N/A")
        {
            highscores highscore = new highscores
            {
                highscoreEntryList = new List<HighscoreEntry>
                {
                    new HighscoreEntry{score = PlayerPrefs.GetInt("currentScore", 0), name = PlayerPrefs.GetString("curPlayer", "null")}
                }
            };
            jsonString = JsonUtility.ToJson(highscore);
            PlayerPrefs.SetString("highscoreTable", jsonString);
        }

        highscores highscores = JsonUtility.FromJson<highscores>(jsonString);

        // Swap-based descending sort: scores 3, 7, 5 become 7, 3, 5 after i = 0 and 7, 5, 3 after
        // i = 1. The sorted order is only used for display and is not saved back.
        for (int i = 0; i<highscores.highscoreEntryList.Count; i++)
        {
            for (int j = i + 1; j<highscores.highscoreEntryList.Count; j++)
            {
                if (highscores.highscoreEntryList[j].score > highscores.highscoreEntryList[i].score)
                {
                    HighscoreEntry temp = highscores.highscoreEntryList[i];
                    highscores.highscoreEntryList[i] = highscores.highscoreEntryList[j];
                    highscores.highscoreEntryList[j] = temp;
                }
            }
        }

        highscoreEntryTransformList = new List<Transform>();
        foreach (HighscoreEntry highscoreEntry in highscores.highscoreEntryList)
        {
            CreateHighscoreEntryTransform(highscoreEntry, entryContainer, highscoreEntryTransformList);
        }
    }
    
    private void CreateHighscoreEntryTransform(HighscoreEntry highscoreEntry, Transform container, List<Transform> transformlist)
    {
        float templateHeight = 55f;

        // Rows beyond the tenth are skipped, so only the top ten of the sorted list appear.
        if(transformlist.Count >= 10)
        {
            return;
        }

        Transform entryTransform = Instantiate(entryTemplate, entryContainer);

        RectTransform entryRectTransform = entryTransform.GetComponent<RectTransform>();
        // Each row sits 55 units below the previous one, e.g. the third row at y = -110.
        entryRectTransform.anchoredPosition = new Vector2(0, -templateHeight * transformlist.Count);
        entryTransform.gameObject.SetActive(true);

        // The rank comes from how many rows already exist, matching the sorted order.
        int rank = transformlist.Count + 1;
        string rankString;
        switch (rank)
        {
            default:
                rankString = "1st"; break;
            case 1: rankString = "1st"; break;
            case 2: rankString = "2nd"; break;
            case 3: rankString = "3rd"; break;
            case 4: rankString = "4th"; break;
            case 5: rankString = "5th"; break;
            case 6: rankString = "6th"; break;
            case 7: rankString = "7th"; break;
            case 8: rankString = "8th"; break;
            case 9: rankString = "9th"; break;
            case 10: rankString = "10th"; break;
        }
        entryTransform.Find("pos").GetComponent<TMP_Text>().text = rankString;
        int score = highscoreEntry.score;
        entryTransform.Find("score").GetComponent<TMP_Text>().text = string.Format("{0}", score);
        string name = highscoreEntry.name;
        entryTransform.Find("name").GetComponent<TMP_Text>().text = name;

        transformlist.Add(entryTransform);
    }

    public void AddHighScoreEntry(string name, int score)
    {
        HighscoreEntry highscoreEntry = new HighscoreEntry { score = score, name = name };

        string jsonString = PlayerPrefs.GetString("highscoreTable", "N/A");
        if (jsonString == "N/A")
        {
            return;
        }

        highscores highscores = JsonUtility.FromJson<highscores>(jsonString);

        // Entries are appended and saved immediately, and the list is never trimmed, so it keeps
        // every result.
        highscores.highscoreEntryList.Add(highscoreEntry);
        string json = JsonUtility.ToJson(highscores);
        PlayerPrefs.SetString("highscoreTable", json);
        PlayerPrefs.Save();
    }

    public class highscores
    {
        public List<HighscoreEntry> highscoreEntryList;
    }

    [System.Serializable]
    public class HighscoreEntry
    {
        public int score;
        public string name;
    }
}
