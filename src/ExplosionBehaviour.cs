using UnityEngine;

public class ExplosionBehaviour : MonoBehaviour
{
    Animator anim;
    int hash = Animator.StringToHash ("Idle2");
    // Start is called before the first frame update
    void Start()
    {
        anim = transform.GetComponent<Animator> ();
    }

    // Update is called once per frame
    void Update()
    {
        // Hides the explosion once its animator reaches the Idle2 state on layer 0.
        if (anim.GetCurrentAnimatorStateInfo (0).shortNameHash == hash) {
            gameObject.SetActive (false);
        } else {
            gameObject.SetActive (true);
        }
    }
}
