/*
 * Loads the scene at build index 0 when MainMenu is invoked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class gameoverscreen : MonoBehaviour
{

   public void MainMenu ()
    {
        SceneManager.LoadScene(0);
    }

}
