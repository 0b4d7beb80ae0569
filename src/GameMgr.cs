/*
 * Sets up a match and decides how it ends. Awake spawns one tool per ToolType before Last, finds
 * every object tagged Core, initialises it and fills the Cores pool. Each frame, Update advances
 * win progress according to submarine speed and keeps cores breaking. It moves a random core from
 * Cores to BreakingCores whenever fewer than two are breaking, and it lets a third break only
 * after a countdown. Cores call back through RepairCore, which returns them to the pool, and
 * DestroyCore, which drops them and slows the submarine.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameMgr : MonoBehaviour
{
    //Setta una partita e gestisce vittoria e sconfitta
    #region Components

    public UIManager UIManager;

    [Range(0, 360)]
    public float TimeToWinDefault;
    public float timeToWin;

    [Range(0, 100)]
    public float StartingSubmarineSpeed;
    [HideInInspector]
    public float CurrentSubmarineSpeed;
    [HideInInspector]
    public int DestroyedCores;

    //Prefab utensile
    public GameObject ToolPrefab;
    public Transform HammerPos;
    public Transform SpannerPos;
    public Transform ScrewdriverPos;
    public Sprite HammerSprite;
    public Sprite SpannerSprite;
    public Sprite ScrewdriverSprite;
    public List<Core> Cores;
    public List<Core> BreakingCores;
    [Range(1, 10)]
    public float ThirdBreakingTimeDefault;
    private float thirdBreakingTime;
    #endregion

    #region Modules

    [Range(1, 20)]
    public float BreakingTimeDefault;
    private float breakingTime;

    private bool endGame;
    #endregion

    #region Unity Methods
    private void Awake()
    {
        timeToWin = 0;
        endGame = false;
        thirdBreakingTime = ThirdBreakingTimeDefault;
        breakingTime = BreakingTimeDefault;
        DestroyedCores = 0;
        //tools instantiation
        for(int i = 0; i < (int)ToolType.Last; i++)
        {
            GameObject tool = Instantiate(ToolPrefab);
            tool.GetComponent<Tool>().Init(this, (ToolType)i);
        }
        CurrentSubmarineSpeed = StartingSubmarineSpeed;

        //Init Cores
        GameObject[] cores = GameObject.FindGameObjectsWithTag("Core");
        Cores = new List<Core>();
        BreakingCores = new List<Core>();
        for (int i = 0; i < cores.Length; i++)
        {
            Core core = cores[i].GetComponent<Core>();
            core.Init(this);
            Cores.Add(core);
        }
    }

    private void Update()
    {
        //Temp win check
        if (!endGame)
        {
            // Progress reaches 1 after TimeToWinDefault seconds at speed 100; with 120 and speed
            // 75 it takes 160 seconds.
            timeToWin += (Time.deltaTime / TimeToWinDefault) * (CurrentSubmarineSpeed / 100);
            if (timeToWin >= 1f)
            {
                OnWin();
            }
            else
            {
                // Se ci sono meno di 2 moduli in breaking, gira un modulo a caso
                if (BreakingCores.Count < 2 && DestroyedCores < 3)
                {
                    // This runs each frame, so the breaking set is topped up right away until two
                    // cores are breaking; once three cores are destroyed, nothing new is broken
                    // here.
                    BreakCore();
                }
                // Sennò, conta un counter. Se il counter è a 0, gira un modulo a caso
                else if(BreakingCores.Count == 2)
                {
                    // The countdown runs only while exactly two cores are breaking, and it is
                    // reset after each third break.
                    thirdBreakingTime -= Time.deltaTime;
                    if (thirdBreakingTime <= 0)
                    {
                        BreakCore();
                        thirdBreakingTime = ThirdBreakingTimeDefault;
                    }
                }
            }
        }

        // Space ends the match through GameOver at any time.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            GameOver();
        }
    }
    #endregion

    #region Generic Methods
    public void DestroyRoom()
    {
        DestroyedCores += 1;
        // The first loss sets speed to 75% of the starting value and the second to 50%; any later
        // loss ends the game. A starting speed of 80 drops to 60, then 40.
        switch (DestroyedCores)
        {
            case 1:
                CurrentSubmarineSpeed = StartingSubmarineSpeed * 0.75f;
                Debug.Log("DISTRUTTA PRIMA STANZA, VELOCITA' ATTUALE: " + CurrentSubmarineSpeed);
                break;
            case 2:
                CurrentSubmarineSpeed = StartingSubmarineSpeed * 0.50f;
                Debug.Log("DISTRUTTA SECONDA STANZA, VELOCITA' ATTUALE: " + CurrentSubmarineSpeed);
                break;
            default:
                GameOver();
                break;
        }
    }

    public void GameOver()
    {
        Debug.Log("DISTRUTTA TERZA STANZA. GAME OVER.");
        endGame = true;
        UIManager.GameOver ();
    }

    private void BreakCore()
    {
        // With no working core left, there is nothing to break.
        if (Cores.Count == 0)
            return;
        int coreIndex = Random.Range(0, Cores.Count);
        Cores[coreIndex].Break();
        BreakingCores.Add(Cores[coreIndex]);
        Cores.Remove(Cores[coreIndex]);
    }

    public void RepairCore(Core core)
    {
        BreakingCores.Remove(core);
        Cores.Add(core);
    }

    public void DestroyCore(Core core)
    {
        Debug.Log("Distrutto Core " + core.gameObject.name);
        // A destroyed core is not added back to Cores, so it is never broken again.
        BreakingCores.Remove(core);
        DestroyRoom();
    }

    public void OnWin()
    {
        endGame = true;
        UIManager.OnWin ();
        Debug.Log("WINNNN");
    }
    #endregion
}
