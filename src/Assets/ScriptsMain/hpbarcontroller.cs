/*
 * Exposes the health slider and fills it to 100 in Awake, the starting health read by other
 * scripts.
 */
using UnityEngine;
using UnityEngine.UI;

public class hpbarcontroller : MonoBehaviour
{
    [SerializeField]
    public Slider hpbar;
    [SerializeField]
    private int p;

    private void Awake()
    {
        // initialized with the max health 100
        hpbar.value = 100;
    }
    private void Update()
    {
        
    }
}
