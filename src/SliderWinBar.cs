/*
 * Places this object between A and B each frame, using GameMgr's timeToWin as the fraction; Lerp
 * clamps it, so 0.5 sits halfway.
 */
using UnityEngine;

public class SliderWinBar : MonoBehaviour
{
    public GameObject A;
    public GameObject B;
    public GameMgr GameManager;
    private float timeToWin;
    private float currentTime;
    private float barX;

    void Start()
    {
        timeToWin = GameManager.TimeToWinDefault;
    }

    void Update()
    {
        currentTime = GameManager.timeToWin;
        this.transform.position = Vector3.Lerp(A.transform.position, B.transform.position, currentTime);
    }
}
