/*
 * Lets a player pick up the nearest tool and throw it. While empty-handed, Update runs CatchObj,
 * which finds the closest active tool within CatchDistance; if Shoot is held, it deactivates that
 * tool and shows its sprite as CarriedTool. While carrying, holding Aim places Aim two units out
 * along the right stick and turns the arrow that way. Releasing Aim with a nonzero direction
 * reactivates the tool at Aim and launches it. ObjectToShoot holds the carried tool between the
 * two phases.
 */
using System;
using UnityEngine;

public class ThrowScript : MonoBehaviour
{
    private P player;

    public GameObject Aim;
    public GameObject ObjectToShoot;
    public GameObject DirectionalArrow;

    [Header("DESIGN STUFF")]
    [Range(1, 15)]
    public float ThrowSpeed;

    [Range(0, 5)]
    [Tooltip("il random sara` +x e -x rispetto al valore indicato")]
    public float RandomDelta;

    public float CatchDistance;

    public GameObject[] tools;
    public GameObject NearestTool;
    public SpriteRenderer CarriedTool;
    public bool hasObj;
    private Vector2 Dir;

    private PlayerAudioController pac;

    void Start()
    {
        DirectionalArrow.SetActive(false);
        hasObj = false;
        // Tools are collected once here, so only objects tagged Tool at Start can be caught.
        tools = GameObject.FindGameObjectsWithTag("Tool");
        player = GetComponent<PlayerSelector>().Player;
        Dir = Vector2.zero;
        CarriedTool = transform.Find("CarriedTool").GetComponent<SpriteRenderer>();

        pac = transform.GetComponent<PlayerAudioController>();
    }

    void CatchObj()
    {
        float dist = float.MaxValue;
        NearestTool = null;
        for (int i = 0; i < tools.Length; ++i)
        {
            var o = tools[i];
            float tempDist = Vector3.Distance(o.transform.position, this.transform.position);
            // Inactive tools, including a carried one, are skipped; on equal distances the earlier
            // array entry wins because replacement needs a strictly smaller distance.
            if (tempDist < CatchDistance && o.activeInHierarchy) //Piu vicino della distanza minima di cattura?
            {
                //Controllo quale degli attrezzi e` il piu vicino
                if (dist > tempDist)
                {
                    dist = tempDist;
                    NearestTool = o;
                }
            }
        }

        if (NearestTool != null)
        {
            if (Input.GetButton("Shoot" + ((int)player + 1)))
            {
                hasObj = true;

                ObjectToShoot = NearestTool;

                ToolType typeTool = ObjectToShoot.GetComponent<Tool>().ToolType;

                // Hammer and Spanner have their own catch clips; Screwdriver and any other type
                // use the screwdriver clips.
                switch (typeTool)
                {
                    case ToolType.Hammer:
                        pac.PlayAudioFromList(pac.CatchHammerClips, .7f);
                        break;
                    case ToolType.Spanner:
                        pac.PlayAudioFromList(pac.CatchSpannerClips, .7f);
                        break;
                    default:
                        pac.PlayAudioFromList(pac.CatchScrewdriverClips, .7f);
                        break;
                }

                CarriedTool.sprite = ObjectToShoot.GetComponent<SpriteRenderer>().sprite;

                NearestTool.SetActive(false);
            }
        }
    }

    void ShootOBJ(Vector2 dir)
    {
        ObjectToShoot.transform.position = Aim.transform.position;
        ObjectToShoot.SetActive(true);
        // Dir has length 2, so ThrowSpeed 10 with RandomDelta 1 gives a launch speed between 18
        // and 22.
        ObjectToShoot.GetComponent<Rigidbody2D>().velocity = dir * (ThrowSpeed + UnityEngine.Random.Range(-RandomDelta, RandomDelta));
        CarriedTool.sprite = null;

        hasObj = false;
    }

    void Update()
    {
        if (hasObj)
        {
            if (Input.GetButton("Aim" + ((int)player + 1)))
            {
                float horizontal = Input.GetAxis("HRight" + ((int)player + 1));
                float vertical = -Input.GetAxis("VRight" + ((int)player + 1));

                // A centered stick normalizes to zero, which leaves Dir zero and blocks the throw
                // on release.
                Dir = new Vector2(horizontal, vertical).normalized * 2;
                Aim.transform.position = this.transform.position + new Vector3(Dir.x, Dir.y, 0);
                
                //Visibile solo quando faccio la mira
                DirectionalArrow.SetActive(true);

                DirectionalArrow.transform.right = Dir.normalized;
            }
            else
            {
                DirectionalArrow.SetActive(false);
            }

            // The throw fires on the frame Aim is released, using the direction set on the last
            // frame Aim was held.
            if (Input.GetButtonUp("Aim" + ((int)player + 1)) && Dir != Vector2.zero)
            {
                pac.PlayAudioFromList(pac.ThrowClips, 1.2f);
                this.ShootOBJ(Dir);
            }
        }
        else
        {
            DirectionalArrow.SetActive(false);
            this.CatchObj();
        }     
    }
}
