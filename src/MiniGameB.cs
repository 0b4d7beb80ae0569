/*
 * Timing minigame: a marker slides along the bar at Speed units per second, bouncing between
 * LeftSide and RightSide. Pressing Jump succeeds only if the marker is then within CorrectDistance
 * of the chosen stop area.
 */
using UnityEngine;

public class MiniGameB : MiniGame
{
    //Minigioco dove spingere in un tempo minimo una leva
    public Sprite[] BarSprites;
    public Transform[] StoppingAreas;
    [HideInInspector]
    public Transform StopArea;
    public SpriteRenderer MainBar;
    public Transform MovingArea;

    public Transform LeftSide;
    public Transform RightSide;

    private Direction direction;
    [Range(0, 20)]
    public float Speed;
    public float CorrectDistance;

    public override void Play(Module module)
    {
        base.Play(module);
        direction = (Direction)Random.Range(0, 2);
        // One index picks both the bar sprite and its stop area, so BarSprites and StoppingAreas
        // need matching entries at 0 to 2.
        int randomNumber = Random.Range(0, 3);
        MainBar.sprite = BarSprites[randomNumber];
        StopArea = StoppingAreas[randomNumber];
        MovingArea.localPosition = Vector3.zero;
    }

    public override void Update()
    {
        base.Update();
        // A time-out has already sent the result and left the minigame.
        if (minigameDurationCount <= 0)
        {
            return;
        }
        switch (direction)
        {
            case Direction.Left:
                MovingArea.position += (new Vector3(-Speed, 0, 0)) * Time.deltaTime;
                break;
            case Direction.Right:
                MovingArea.position += (new Vector3(Speed, 0, 0)) * Time.deltaTime;
                break;
        }

        // The direction flips only after the marker has passed an edge, so it can overshoot by one
        // frame's movement.
        if (MovingArea.position.x > RightSide.position.x)
        {
            direction = Direction.Left;
        }
        else if (MovingArea.position.x < LeftSide.position.x)
        {
            direction = Direction.Right;
        }


        // Z is dropped so the distance is measured in the XY plane only. A marker at (1.2, 0) and
        // a stop at (1.0, 0) are 0.2 apart, which is a hit with CorrectDistance 0.5.
        Vector3 movingAreaPosition2 = new Vector3(MovingArea.position.x, MovingArea.position.y, 0);
        Vector3 stopAreaPosition2 = new Vector3(StopArea.position.x,StopArea.position.y, 0);
        
        Debug.Log (Vector3.Distance (movingAreaPosition2, stopAreaPosition2));

        if (Input.GetButtonDown("Jump" + (int)(module.Core.Player.Player + 1)))
        {
            module.MinigameResult(Vector3.Distance(movingAreaPosition2, stopAreaPosition2) < CorrectDistance);
            gameObject.SetActive(false);
            ExitMinigame();
        }
    }
}
