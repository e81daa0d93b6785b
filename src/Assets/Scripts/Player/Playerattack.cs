/*
 * Swings a sword object on attack by placing and turning it to match the sprite, and hides a fire
 * object once it is more than 100 units from the origin on x.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class Playerattack : MonoBehaviour
{
    [SerializeField]
    private GameObject sprite;
    [SerializeField]
    private GameObject sword;
    [SerializeField]
    private GameObject fire;
    private void Update()
    {
        if (Mathf.Abs(fire.transform.position.x) > 100)
        {
            deactivateFire();
        }
    }
    public void Attack(bool attack)
    {
        //When the player attacks, swing the sword
        if (!attack)
        {
            return;
        }
        sword.SetActive(true);
        sword.transform.position = sprite.transform.position;
        sword.transform.rotation = sprite.transform.rotation;
    }

    public void deactivateSword()
    {
        sword.SetActive(false);
    }

    private void gunfire()
    {
        // Clones the fire object at the sprite's pose, then shifts the copy 10 units along its own
        // x axis.
        GameObject firesprite = Instantiate(fire, sprite.transform.position, sprite.transform.rotation);
        firesprite.transform.Translate(new Vector3(10f, 0, 0));
    }

    private void deactivateFire()
    {
        fire.SetActive(false);
    }

}
