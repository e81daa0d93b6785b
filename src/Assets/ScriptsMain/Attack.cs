/*
 * Positions sword and fire hitbox objects on the sprite, copying its position and rotation, and
 * switches them on when asked. Update switches the fire object off once its x position is more
 * than 100 from the origin.
 */
using Unity.Mathematics;
using UnityEngine;

//for fire and sword hitboxes activation and spawning, !!UNUSED!!
public class Attack : MonoBehaviour
{
    [SerializeField]
    private GameObject sprite;
    [SerializeField]
    private GameObject sword;
    [SerializeField]
    private GameObject fire;

    private void Update()
    {
        //if fire gameobject is too fare away, deactivate it
        if (math.abs(fire.transform.position.x)>100)
        {
            deactivateFire();
        }
    }

    public void swordattack(bool attack)
    {
        // A false flag leaves the sword as it is; only true activates it and snaps it to the
        // sprite.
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
        fire.SetActive(true);
        fire.transform.position = sprite.transform.position;
        fire.transform.rotation = sprite.transform.rotation;
        // Translate uses local space by default, so the fire starts 10 units ahead along the
        // sprite's facing.
        fire.transform.Translate(new Vector3(10,0,0));
    }
    private void deactivateFire()
    {
        fire.SetActive(false);
    }

}
