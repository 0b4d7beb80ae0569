/*
 * Arrow-sequence minigame: Play draws PatternLenght random directions, each an axis (ArrowH or
 * ArrowV) and a sign, shows the matching arrow sprites and stores the axis names for the player.
 * Update expects the arrows in order. Pushing the current one past 0.9 advances, while any other
 * push past 0.9 fails, and the stick must return near centre before the next arrow counts. Three
 * correct arrows report success.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiniGameC : MiniGame
{
    public List<Transform> spritesRenderPattern;
    public Sprite Top, Bot, Left, Right;

    public int PatternLenght = 3;
    public int[] directions;
    public string[] inputsToPress;

    private bool Check;

    bool arrowPressed;

    private int currButton;

    public override void Play(Module module)
    {
        base.Play(module);

        inputsToPress = new string[3];
        directions = new int[3];
        Check = false;
        currButton = 0;

        for ( int i = 0; i < PatternLenght; i++)
        {
            Sprite randomSprite = null;
            int random = Random.Range(0, 4);
            string inputAxis = (Random.Range(0, 2) == 0) ? "ArrowH" : "ArrowV";
            int direction = (Random.Range(0, 2) == 0) ? 1 : -1;
            
            if (inputAxis == "ArrowV")
            {
                // Negative vertical shows Top and positive shows Bot; negative horizontal shows
                // Left and positive shows Right.
                randomSprite = (direction == -1) ? Top : Bot;
            }
            else
            {
                randomSprite = (direction == -1) ? Left : Right;
            }

            spritesRenderPattern[i].GetComponent<SpriteRenderer>().sprite = randomSprite;

            inputsToPress[i] = inputAxis + ((int)module.Core.Player.Player + 1);
            Debug.Log(inputsToPress[i] + " - " + inputAxis + (int)(module.Core.Player.Player + 1));

            directions[i] = direction;
        }
    }

    public override void Update()
    {
        base.Update();
        // A time-out has already sent the result and left the minigame.
        if (minigameDurationCount <= 0)
        {
            return;
        }

        Debug.Log(inputsToPress[currButton]);

        // The correct-direction test comes first, so the expected push is never read as a wrong
        // input.
        if ((Input.GetAxis(inputsToPress[currButton]) > 0.9 && directions[currButton] > 0 || Input.GetAxis(inputsToPress[currButton]) < -0.9 && directions[currButton] < 0) && !arrowPressed)
        {
            // The latch keeps one held push from advancing several arrows, or from failing on the
            // next arrow while it is still held.
            arrowPressed = true;
            currButton += 1;
        }

        else if (!arrowPressed)
        {
            // Any other push past 0.9 counts as a wrong input; one wrong input ends the game once.
            for (int i = 0; i<2;i++)
            {
                string checkAxis = (i == 0) ? "ArrowH" : "ArrowV";
                checkAxis = checkAxis + ((int)module.Core.Player.Player + 1);
                if (Input.GetAxis(checkAxis) > 0.9 || Input.GetAxis(checkAxis) < -0.9)
                {
                    module.MinigameResult(false);
                    gameObject.SetActive(false);
                    ExitMinigame();
                    break;
                }
            }
        }

        Debug.LogWarning(Input.GetAxis("ArrowH" + ((int)module.Core.Player.Player + 1)) + " - " + Input.GetAxis("ArrowV" + ((int)module.Core.Player.Player + 1)));

        // Both axes must drop under 0.1 to release the latch; values between 0.1 and 0.9 count
        // neither way.
        if (Mathf.Abs(Input.GetAxis("ArrowH" + ((int)module.Core.Player.Player + 1))) < 0.1f && Mathf.Abs(Input.GetAxis("ArrowV" + ((int)module.Core.Player.Player + 1))) < 0.1f && arrowPressed)
        {
            arrowPressed = false;
        }

        // Fixed at 3 to match the three-slot arrays built in Play.
        if (currButton == 3)
        {
            module.MinigameResult(true);
            gameObject.SetActive(false);
            ExitMinigame();
        }
    }
}
