/*
 * Button-mash minigame: one button (Jump, Catch or Square) is picked at random when a game starts.
 * It must be pressed timesToPress times, with no gap longer than KeyPressPermanenceTime before or
 * between presses. The text shows how many presses remain. Reaching the count reports success,
 * while a long gap or the base timeout reports failure.
 */
using UnityEngine;
using TMPro;

public class MiniGameA : MiniGame
{
    public Sprite[] Sprites;
    [HideInInspector]
    public bool Waiting;
    [HideInInspector]
    public string InputToPress;
    
    [Range(0, 2)]
    public float KeyPressPermanenceTime;
    [Range(1, 5)]
    public int MinTimes;
    [Range(1, 5)]
    public int MaxTimes;
    private int ButtonPressions;
    private int timesToPress;
    private float timePassed;

    public SpriteRenderer KeyToPress;
    public TextMeshPro TextMesh;

    public override void Play(Module module)
    {
        base.Play(module);

        timePassed = 0;
        Waiting = true;
        InputToPress = "";
        ButtonPressions = 0;
        // Integer Random.Range excludes MaxTimes, so MinTimes 2 and MaxTimes 4 yield 2 or 3
        // presses.
        timesToPress = Random.Range(MinTimes, MaxTimes);
        TextMesh.text = "X" + timesToPress.ToString ();
    }

    public override void Update()
    {
        base.Update();
        // A time-out has already sent the result and left the minigame.
        if (minigameDurationCount <= 0)
        {
            return;
        }
        // Waiting is set true only in Play, so this branch runs once per game and the same button
        // stays for every press.
        if (Waiting)
        {
            int randomNumber = Random.Range(0, Sprites.Length);
            KeyToPress.gameObject.SetActive (true);
            KeyToPress.sprite = Sprites[randomNumber];
            
            // The sprite index doubles as the button choice: 0 is Jump, 1 Catch and 2 Square, each
            // numbered from 1 per player.
            switch (randomNumber)
            {
                case 0:
                    InputToPress = "Jump" + (int)(module.Core.Player.Player + 1);
                    break;

                case 1:
                    InputToPress = "Catch" + (int)(module.Core.Player.Player + 1);
                    break;

                case 2:
                    InputToPress = "Square" + (int)(module.Core.Player.Player + 1);
                    break;
            }

            timePassed = 0;
            Waiting = false;
        }
        else
        {
            if (Input.GetButtonDown(InputToPress))
            {
                ButtonPressions += 1;
                TextMesh.text = "X" + (timesToPress - ButtonPressions).ToString ();

                if (ButtonPressions >= timesToPress)
                {
                    Waiting = false;
                    module.MinigameResult(true);
                    gameObject.SetActive(false);
                    ExitMinigame();
                }
                else {
                    // Each press restarts the gap timer; with 0.5, the player must press again
                    // within half a second.
                    timePassed = 0;
                }
            }

            else
            {
                timePassed += Time.deltaTime;
                if (timePassed >= KeyPressPermanenceTime)
                {
                    Waiting = false;
                    module.MinigameResult(false);
                    gameObject.SetActive(false);
                    ExitMinigame();
                }
            }
        }
    }
}
