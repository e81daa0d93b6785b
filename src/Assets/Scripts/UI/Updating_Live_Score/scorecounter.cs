/*
 * Holds a score starting at 0; change() writes it to the text as Score : n.
 */
using TMPro;
using UnityEngine;

public class scorecounter : MonoBehaviour
{
    public TMP_Text text;

    public int scorecount;

    void Awake()
    {
        scorecount = 0;
    }
    public void change()
    {
        text.text = $"Score : {scorecount}";
    }
}
