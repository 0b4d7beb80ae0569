/*
 * Tool whose type, spawn position, sprite and name come from GameMgr in Init. Init must run before
 * any respawn, because it supplies gameManager and starts the timer. SetRespawing starts a
 * countdown in Update; when the countdown reaches zero, the tool returns to its type's spawn point
 * with a fresh Life.
 */
using UnityEngine;

/// <summary>
/// Last has no case in Init or ResetTool, so a tool of that type keeps its position, sprite and
/// name.
/// </summary>
public enum ToolType { Hammer = 0, Spanner = 1, Screwdriver = 2, Last = 3};

public class Tool : MonoBehaviour
{

    [HideInInspector]
    public ToolType ToolType;
    [HideInInspector]
    public int Life;
    [Range(1, 5)]
    public int MinRangeLife;
    [Range(1, 5)]
    public int MaxRangeLife;
    [Range(1, 10)]
    public float RespawnToolTimeDefault;
    float respawnTime;

    [HideInInspector]
    public bool IsRespawning;

    private GameMgr gameManager;

    public void Init(GameMgr gm, ToolType type)
    {
        IsRespawning = false;

        gameManager = gm;
        respawnTime = RespawnToolTimeDefault;

        ToolType = type;
        switch (ToolType)
        {
            case ToolType.Hammer:
                transform.position = gameManager.HammerPos.position;
                GetComponent<SpriteRenderer>().sprite = gameManager.HammerSprite;
                gameObject.name = "Hammer";
                break;
            case ToolType.Spanner:
                transform.position = gameManager.SpannerPos.position;
                GetComponent<SpriteRenderer>().sprite = gameManager.SpannerSprite;
                gameObject.name = "Spanner";
                break;
            case ToolType.Screwdriver:
                transform.position = gameManager.ScrewdriverPos.position;
                GetComponent<SpriteRenderer>().sprite = gameManager.ScrewdriverSprite;
                gameObject.name = "Screwdriver";
                break;
        }

        // Integer Random.Range excludes the maximum, so bounds of 1 and 5 give a Life of 1 to 4.
        Life = Random.Range(MinRangeLife, MaxRangeLife);
    }


    private void Update()
    {
        if (IsRespawning)
        {
            // Example: with RespawnToolTimeDefault 3, the tool is moved back about three seconds
            // after SetRespawing; the timer is then restored for the next use.
            respawnTime -= Time.deltaTime;

            if (respawnTime <= 0)
            {
                this.ResetTool();
                respawnTime = RespawnToolTimeDefault;
                IsRespawning = false;
            }
        }
    }


    public void ResetTool()
    {
        switch (ToolType)
        {
            case ToolType.Hammer:
                transform.position = gameManager.HammerPos.position;
                break;
            case ToolType.Spanner:
                transform.position = gameManager.SpannerPos.position;
                break;
            case ToolType.Screwdriver:
                transform.position = gameManager.ScrewdriverPos.position;
                break;
        }

        Life = Random.Range(MinRangeLife, MaxRangeLife);
    }

    /// <summary>
    /// This only raises the flag; calling it again during a countdown does not restart the timer.
    /// </summary>
    public void SetRespawing()
    {
        IsRespawning = true;
    }
}
