/*
 * Reloads the scene at build index 0 when retry is called, after logging a message.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class buttonscript : MonoBehaviour
{
    //for retry scene on button
    void Start()
    {
        
    }
    void Update()
    {
        
    }
    public void retry()
    {
        Debug.Log("ok");
        SceneManager.LoadScene(0);
    }
}
