/*
 * One breakable part of a core. Break starts a countdown of GameMgr's BreakingTimeDefault; if it
 * reaches zero before a repair finishes, the module is destroyed through its Core. StartRepair
 * freezes the countdown and asks the room to start the minigame for this module's type.
 * MinigameResult then repairs or destroys the module with the matching sound.
 */
using UnityEngine;

public class Module : MonoBehaviour
{
    public Animator ModuleAnimator;
    public Core Core;
    public GameObject ModulePosition;
    public SpriteRenderer SpriteRenderer;

    public ModuleType type;

    [HideInInspector]
    public bool IsBreaking;

    private float BreakingTimeDefault;    
    private float breakingTime;

    private bool isUnderRepair;

    public void Init()
    {
        // Reads through Core.GameManager, so the owning Core must be initialised first.
        BreakingTimeDefault = Core.GameManager.BreakingTimeDefault;
        breakingTime = BreakingTimeDefault;
        isUnderRepair = false;

        // Expects a child named ModuleDestroyed, which Core uses as the parent for the destroyed
        // icon.
        ModulePosition = transform.Find("ModuleDestroyed").gameObject;
    }
    
    void Update()
    {
        // While under repair, the timer pauses rather than resets.
        if (IsBreaking && !isUnderRepair)
        {
            breakingTime -= Time.deltaTime;

            if (breakingTime <= 0)
            {
                DestroyModule();
            }
        }
    }

    public void Break()
    {
        IsBreaking = true;
        // Each break counts down from the start again.
        breakingTime = BreakingTimeDefault;
        ModuleAnimator.SetBool("IsBreaking", IsBreaking);
    }

    public void DestroyModule()
    {
        IsBreaking = false;
        Core.DestroyModule(this);
    }

    public void RepairModule()
    {
        IsBreaking = false;
        ModuleAnimator.SetBool("IsBreaking", IsBreaking);
        Core.RepairModule(this);
    }

    public void StartRepair()
    {
        isUnderRepair = true;
        Core.RoomController.StartMinigame(type, this);
    }

    public void MinigameResult(bool result)
    {
        if (result)
        {
            isUnderRepair = false;
            Core.PlayAudioFromList (Core.MinigameWins, 0.7f);
            RepairModule();
        }
        else
        {
            isUnderRepair = false;
            Core.PlayAudioFromList (Core.MinigameFails, 0.7f);
            DestroyModule();
        }
    }
}
