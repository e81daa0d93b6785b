/*
 * Switches from the main menu to name entry, then stores both typed names as one curPlayer string
 * and loads the Game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class mainmenuscript : MonoBehaviour
{
    [SerializeField] GameObject mainmenu, Nameinput, player1, player2, testfield;

    public void firstMainmenuplay()
    {
        mainmenu.SetActive(false);
        Nameinput.SetActive(true);
    }

   public void play()
    {
            string player1Name = player1.GetComponent<TMP_Text>().text;
            string player2Name = player2.GetComponent<TMP_Text>().text;
            // The names are joined as in "A ,B", and the high score table shows this string as the
            // entry name.
            string curPlayer = player1Name + " ," + player2Name;
            PlayerPrefs.SetString("curPlayer", curPlayer);

            SceneManager.LoadScene("Game");
    }

    public void quit() 
    {
        Application.Quit();
    }
}
