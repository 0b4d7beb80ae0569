/*
 * Base repair minigame: Play binds the module, shows the object and starts a
 * MiniGameDurationDefault countdown, and the module gets a failure when the countdown runs out.
 * Subclasses call base.Update first and return once the count is spent.
 */
using UnityEngine;

public class MiniGame : MonoBehaviour
{
    [Range(0, 5)]
    public float MiniGameDurationDefault;

    protected Module module;
    protected float minigameDurationCount;

    public virtual void Play(Module module)
    {
        this.module = module;
        gameObject.SetActive(true);
        minigameDurationCount = MiniGameDurationDefault;
    }

    public virtual void Update()
    {
        minigameDurationCount -= Time.deltaTime;

        if (minigameDurationCount <= 0)
        {
            gameObject.SetActive(false);
            module.MinigameResult(false);
            ExitMinigame();
        }
    }

    public void ExitMinigame() {
        // Needs module.Core.Player still set, since it clears that player's minigame flag.
        module.Core.Player.GetComponent<PlayerController> ().isInMinigame = false;
    }
}
