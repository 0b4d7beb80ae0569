/*
 * Stores which of the two players this object is and shows the matching indicator sprite at Start;
 * the controller and throw scripts read Player to pick input names ending in 1 or 2.
 */
using UnityEngine;

public enum P { one = 0, two = 1 }

public class PlayerSelector : MonoBehaviour
{
    public P Player;
    public Sprite P1Sprite;
    public Sprite P2Sprite;
    public GameObject playerIndicator;

    private void Start()
    {
        switch (Player)
        {
            case P.one:
                playerIndicator.GetComponent<SpriteRenderer>().sprite = P1Sprite;
                break;

            case P.two:
                playerIndicator.GetComponent<SpriteRenderer>().sprite = P2Sprite;
                break;

        }
    }
}
