using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

public class inputhandeler : MonoBehaviour
{
    PlayerInput playerInput;
    Movement movement;

    private void Awake()
    {
        //each player's index has a movement script that is binded to it
        playerInput = GetComponent<PlayerInput>();
        var players = FindObjectsByType<Movement>(FindObjectsSortMode.None);
        var index = playerInput.playerIndex;
        movement = GetComponent<Movement>();
        // This replaces the GetComponent result. It uses the Movement whose GetPlayerIndex matches
        // this PlayerInput, or null if none does.
        movement = players.FirstOrDefault(x => x.GetPlayerIndex() == index);
    }

    void Update()
    {
        
    }

    // event checkers for whether the movement method to be used

    //methods called from the input action assets to send data back to the movement script, each players binded to their own movement script
    public void OnInput(InputAction.CallbackContext context)
    {
        movement.Move(context.ReadValue<Vector2>());
    }
    public void OnLook(InputAction.CallbackContext context) 
    {
        movement.Rotateindirection(context.ReadValue<Vector2>());
    }
    public void OnDash()
    {
        movement.LetDash();
    }
    public void OnAttack(InputAction.CallbackContext context)
    {
        // Player index 0 does a melee Attack, and every other index calls OnFire.
        if(movement.GetPlayerIndex() == 0)
        {
            movement.Attack(context.ReadValueAsButton());
        }
        else
        {
            movement.OnFire(context.ReadValueAsButton());
        }
    }
    public void OnAltFire(InputAction.CallbackContext context)
    {
        movement.AltFire(context.ReadValueAsButton());
    }


}
