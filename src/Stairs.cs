/*
 * Trigger that attaches a player to stairs while their Jump button is held inside it, unless
 * UnstoppableJump is still set from a jump that was pressed and not yet released. Attaching stops
 * horizontal velocity and ends the jump so StairsUpdate can take over. Leaving the trigger
 * detaches the player.
 */
using UnityEngine;

public class Stairs : MonoBehaviour
{
    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            P player = collision.gameObject.GetComponent<PlayerSelector>().Player;
            PlayerController playerController = collision.gameObject.GetComponent<PlayerController>();

            if (Input.GetButton("Jump" + ((int)player + 1)) && !playerController.UnstoppableJump)
            {                
                playerController.OnStairs = true;
                playerController.rb2d.velocity = new Vector2(0, playerController.rb2d.velocity.y);
                playerController.isJumping = false;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        { 
            collision.gameObject.GetComponent<PlayerController>().OnStairs = false;
        }
    }
}
