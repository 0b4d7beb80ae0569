using UnityEngine;

/// <summary>
/// Switches the alarm animation on once two or more cores are destroyed; it is never switched back
/// off.
/// </summary>
public class AlarmBB : MonoBehaviour
{
    public GameMgr gm;
    Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator> ();
        anim.SetBool ("2cores", false);
    }

    // Update is called once per frame
    void Update()
    {
        if (gm.DestroyedCores >= 2)
            anim.SetBool ("2cores", true);
    }
}
