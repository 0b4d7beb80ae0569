/*
 * Runs one room core made of modules. When the game manager calls Break, one random working module
 * starts breaking, the alarm for its type plays, and the module moves from Modules to
 * BreakingModules. A player in the trigger who holds Square with a matching tool starts that
 * module's repair minigame. A repaired module goes back to Modules, while a destroyed one gets an
 * icon and is not put back. The third destroyed module makes the room unavailable, reports the
 * core destroyed and plays the explosion; otherwise the core is handed back to GameMgr's pool.
 * Init must run first, since it sets GameManager, the explosion instance and the icon queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Core : MonoBehaviour
{
    #region Components
    [HideInInspector]
    public GameMgr GameManager;

    public PlayerSelector Player;

    public List<Module> Modules;
    public List<Module> BreakingModules;
    [HideInInspector]
    public RoomController RoomController;
    #endregion

    #region Modules
    private int DestroyedModules;

    [HideInInspector]
    public float BreakingTimeDefault;
    #endregion

    #region VariousObjects
    public GameObject DestroyedModuleIcon;
    private Queue<GameObject> destroyedModuleIcons;
    public GameObject Explosion;
    private GameObject expInst;
    private List<Transform> explosionChildAnim;
    #endregion
    #region Sound
    [Header ("Sound")]
    public AudioSource AudioSource;
    public AudioClip FireAlarm;
    public AudioClip SteamAlarm;
    public AudioClip WaterAlarm;
    [Header ("Minigame Sounds")]
    public List<AudioClip> MinigameFails;
    public List<AudioClip> MinigameWins;
    [Header ("CoreExplosions")]
    public AudioClip CoreDestroy;

    #endregion
    #region Unity Methods

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            // Only the most recent player to enter is kept; it is cleared on exit only if the
            // leaving player is that same one.
            Player = collision.gameObject.GetComponent<PlayerSelector>();
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Button names are numbered from 1, so player enum value 0 reads "Square1".
        if (Player != null && Input.GetButton("Square" + ((int)Player.Player + 1)))
        {
            ToolType toolTypeToCheck = Player.GetComponent<ThrowScript>().ObjectToShoot.GetComponent<Tool>().ToolType;
            PlayerController playerController = Player.GetComponent<PlayerController>();
            for (int i = 0; i < BreakingModules.Count; i++)
            {
                // ModuleType and ToolType are compared by integer value, so the two enums must
                // list matching kinds in the same order. The isInMinigame check stops a held
                // button from starting a new repair every frame, and break limits each press to
                // the first matching module.
                if ((int)BreakingModules[i].type == (int)toolTypeToCheck && !playerController.isInMinigame 
                    && Player.GetComponent<ThrowScript>().hasObj)
                {
                    playerController.isInMinigame = true;
                    BreakingModules[i].StartRepair();
                    break;
                }
            }
        }
    }


    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            if (collision.gameObject.GetComponent<PlayerSelector>() == Player)
            {
                Player = null;
            }
        }
    }

    #endregion

    #region Generic Methods
    public void Init(GameMgr gameMgr)
    {
        RoomController = GetComponentInParent<RoomController>();
        GameManager = gameMgr;
        BreakingTimeDefault = GameManager.BreakingTimeDefault;
        DestroyedModules = 0;
        AudioSource = transform.GetComponent<AudioSource> ();

        #region Explosion
        expInst = Instantiate (Explosion, transform);
        expInst.SetActive (false);
        explosionChildAnim = new List<Transform> ();
        for (int i = 0; i < Explosion.transform.childCount; i++) {
            explosionChildAnim.Add (expInst.transform.GetChild (i));
        }
        #endregion
        #region Instantiate Icons
        destroyedModuleIcons = new Queue<GameObject> ();
        // One icon for each destroyed module, up to the three it takes to destroy the core.
        for (int i = 0; i < 3; i++) {
            GameObject icon = Instantiate (DestroyedModuleIcon, transform);
            icon.SetActive (false);
            // Each icon gets a small random tilt of about ±10 degrees.
            icon.transform.rotation *= Quaternion.Euler (0, 0, Random.Range (-10f, 10.1f));
            destroyedModuleIcons.Enqueue (icon);
        }
        #endregion
        // Modules are initialised after GameManager is set, since Module.Init reads the breaking
        // time through it.
        for (int i = 0; i < Modules.Count; i++)
        {
            Modules[i].Init();
        }
    }
    
    public void Break()
    {
        int moduleIndex = Random.Range(0, Modules.Count);
        Modules[moduleIndex].Break();
        ModuleType typeOfModule = Modules [moduleIndex].type;
        AudioClip alarmToPlay = null;
        float alarmVolume = 0.85f;

        // Hammer modules sound the steam alarm and ScrewDriver modules the fire alarm, both at
        // 0.85 volume; every other type gets the water alarm at 0.8.
        if (typeOfModule == ModuleType.Hammer)
        {
            alarmToPlay = SteamAlarm;
        }
        else if (typeOfModule == ModuleType.ScrewDriver)
        {
            alarmToPlay = FireAlarm;
        }
        else
        {
            alarmToPlay = WaterAlarm;
            alarmVolume = 0.8f;
        }

        PlaySpecificSound(alarmToPlay, alarmVolume);
        // Adding before removing keeps moduleIndex pointing at the broken module; reversing the
        // two steps would add whichever module slid into that slot.
        BreakingModules.Add(Modules[moduleIndex]);
        Modules.Remove(Modules[moduleIndex]);
    }

    public void RepairModule(Module module)
    {
        Modules.Add(module);
        BreakingModules.Remove(module);
        // Returns the core to GameMgr's pool so it can be picked to break again.
        GameManager.RepairCore(this);
    }

    public void DestroyModule(Module module)
    {
        DestroyedModules++;
        Debug.Log("Distrutto Modulo " + module.gameObject.name + " Sul Core della stanza " + this.RoomController.gameObject.name);
        BreakingModules.Remove(module);
        GameObject icon = destroyedModuleIcons.Dequeue ();
        icon.transform.SetParent (module.ModulePosition.transform);
        icon.transform.localPosition = Vector3.zero;
        icon.transform.localScale *= 0.5f;
        icon.SetActive (true);
        PlayAudioFromList(MinigameFails, 0.7f);

        // The first and second losses hand the core back to the pool; the third ends the room.
        if (DestroyedModules == 3)
        {
            RoomController.RoomAvailable = false;
            GameManager.DestroyCore(this);
            expInst.SetActive (true);
            expInst.transform.position = transform.position;
            for (int i = 0; i < expInst.transform.childCount; i++) {
                expInst.transform.GetChild (i).GetComponent<Animator> ().SetTrigger ("Explode");
            }
            PlaySpecificSound(CoreDestroy, 0.85f);
        }
        else
        {
            GameManager.RepairCore(this);
        }
    }
    #endregion

    #region Audio
    public void PlayAudioFromList(List<AudioClip> clips, float volume = 1f)
    {
        int index = Random.Range(0, clips.Count);
        AudioSource.PlayOneShot(clips[index], volume);
    }

    public void PlaySpecificSound(AudioClip clip, float volume = 1f) {
        AudioSource.PlayOneShot(clip, volume);
    }
    #endregion
}
