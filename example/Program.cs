// The start: plays the game as two people would, from the main menu to the high-score table and back,
// and prints what the screen shows.  dotnet run --project example -- Alice Bob
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Object = UnityEngine.Object;

string[] names = args.Length >= 2 ? args : new[] { "Player1", "Player2" };
PlayerPrefs.path = "playerprefs.json";
Scenes.Start();

string shown = null, wave = null, score = null;
float[] hp = { -1, -1 };
int menus = 0;
while (Engine.running)
{
    if (Scenes.loaded != shown)
    {
        shown = Scenes.loaded;
        Console.WriteLine($"== scene {shown}");
        if (shown == "MainMenu" && menus++ == 0)
        {
            // Play, the two names, Play
            mainmenuscript menu = Object.FindObjectsByType<mainmenuscript>(FindObjectsSortMode.None)[0];
            menu.firstMainmenuplay();
            TMP_Text[] fields = Object.FindObjectsByType<TMP_Text>(FindObjectsSortMode.None);
            fields[0].text = names[0];
            fields[1].text = names[1];
            menu.play();
        }
        else if (shown == "MainMenu")
        {
            Object.FindObjectsByType<mainmenuscript>(FindObjectsSortMode.None)[0].quit();
        }
        else if (shown == "GameOver")
        {
            foreach (RectTransform row in Object.FindObjectsByType<RectTransform>(FindObjectsSortMode.None)
                         .Where(t => t.Find("pos") != null).OrderByDescending(t => t.anchoredPosition.y))
            {
                Console.WriteLine($"{row.Find("pos").GetComponent<TMP_Text>().text,5} {row.Find("score").GetComponent<TMP_Text>().text,6}  {row.Find("name").GetComponent<TMP_Text>().text}");
            }
            Object.FindObjectsByType<gameoverscreen>(FindObjectsSortMode.None)[0].MainMenu();
        }
    }
    if (shown == "Game")
    {
        Show();
        Play();
    }
    Engine.Frame(0.02f);
}

// the wave text, the score and each player's HP, when they change
void Show()
{
    if (Scenes.waveText.gameObject.activeSelf && Scenes.waveText.text != wave) Console.WriteLine(wave = Scenes.waveText.text);
    string shownScore = GameObject.FindGameObjectWithTag("score").GetComponent<TMP_Text>().text;
    if (shownScore != score) Console.WriteLine(score = shownScore);
    foreach (Health health in Object.FindObjectsByType<Health>(FindObjectsSortMode.None))
    {
        int i = health.CompareTag("player1") ? 0 : 1;
        if (health.barcontroller.hpbar.value == hp[i]) continue;
        hp[i] = health.barcontroller.hpbar.value;
        Console.WriteLine($"{names[i]} HP {hp[i]}");
    }
}

// each player looks at the nearest enemy, and attacks or fires and alt-fires while there is one
static void Play()
{
    foreach (inputhandeler handler in Object.FindObjectsByType<inputhandeler>(FindObjectsSortMode.None))
    {
        GameObject player = GameObject.FindGameObjectWithTag(handler.GetComponent<PlayerInput>().playerIndex == 0 ? "player1" : "player2");
        if (player == null) continue;
        Vector2 at = player.transform.position;
        GameObject target = new[] { "enemy", "wizard", "bomber" }.SelectMany(GameObject.FindGameObjectsWithTag)
            .OrderBy(enemy => Vector2.Distance(at, enemy.transform.position)).FirstOrDefault();
        bool seen = target != null;
        if (seen) handler.OnLook(new InputAction.CallbackContext((Vector2)target.transform.position - at));
        handler.OnAttack(new InputAction.CallbackContext(seen));
        handler.OnAltFire(new InputAction.CallbackContext(seen));
    }
}
