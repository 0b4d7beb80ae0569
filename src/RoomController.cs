using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public enum SpawnDirection { Left = 0, Right = 1 };

public enum Direction { Left = 0, Right = 1, Up = 2, Down = 3 };

public class RoomController : MonoBehaviour
{
    [HideInInspector]
    public GameMgr GameManager;
    public List<MiniGame> MiniGames;

    public BoxCollider2D BoxRoomCollider2D;
    public List<GameObject> Players;
    public List<GameObject> Tools;

    public SpawnDirection Dir;
    public Transform SpawnDir;

    public bool RoomAvailable;

    /// <summary>
    /// Tells the child CollisionHandler which room it belongs to and moves the spawn point just
    /// outside this room.
    /// </summary>
    void Awake()
    {
        GetComponentInChildren<CollisionHandler>().RoomController = this;
        RoomAvailable = true;

        GameManager = GameObject.Find("GameMgr").GetComponent<GameMgr>();
        Players = new List<GameObject>();

        //Calcolo il margine giusto tra la stanza attuale e la stanza che si genererà.

        float margin = (BoxRoomCollider2D.size.x * .5f) + 1;

        if (Dir == SpawnDirection.Right)
        {
            //Sposto l'origine dello spawn vicino alla stanza corrente
            SpawnDir.position += new Vector3(margin, 0, 0);
        }
        else
        {
            //Sposto l'origine dello spawn vicino alla stanza corrente
            SpawnDir.position += new Vector3(-margin, 0, 0);
        }
    }

    private void Update()
    {
        // Once, when the room becomes unavailable: players are moved to the spawn point and tools
        // are set to respawn; the solid collider below marks the room as sealed.
        if (RoomAvailable == false && BoxRoomCollider2D.isTrigger)
        {
            if (Players.Count != 0)
            {
                //Risettare tutti gli oggetti interni alla stanza
                for (int i = 0; i < Players.Count; i++)
                {
                    Players[i].transform.position = SpawnDir.position;
                }             
            }

            if (Tools.Count != 0)
            {
                for (int i = 0; i < Tools.Count; i++)
                {
                    Tools[i].GetComponent<Tool>().SetRespawing();
                }
            }

            // Turning off the trigger makes the room solid, so players can no longer walk into it.
            BoxRoomCollider2D.isTrigger = false;

        }
    }

    /// <summary>
    /// MiniGames is indexed by the ModuleType value, so its order must match the enum.
    /// </summary>
    public void StartMinigame(ModuleType type, Module module)
    {
        MiniGames[(int)type].Play(module);
    }
}
