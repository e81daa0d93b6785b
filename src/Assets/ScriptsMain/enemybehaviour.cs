/*
 * Holds a serialized player reference; its Update does nothing.
 */
using UnityEngine;

public class enemybehaviour : MonoBehaviour
{
    [SerializeField]
    private GameObject player;

    void Update()
    {
        
    }


}
