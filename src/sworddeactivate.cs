/*
 * Hides the assigned sword object when deactivateSword is called.
 */
using UnityEngine;

public class sworddeactivate : MonoBehaviour
{
    [SerializeField] private GameObject sword;

    public void deactivateSword()
    {
        sword.SetActive(false);
    }


}
