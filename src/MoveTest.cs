using UnityEngine;

/// <summary>
/// Jumps this object through "TestPosition"-tagged objects on N, wrapping to the first.
/// </summary>
public class MoveTest : MonoBehaviour
{
    GameObject[] movePositions;
    int maxlen, currpos;
    // Start is called before the first frame update
    void Start()
    {
        movePositions = GameObject.FindGameObjectsWithTag("TestPosition");
        maxlen = movePositions.Length;
        currpos = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.N))
        {
            currpos++;
            // Wraps after the last position; with none found this indexes an empty array.
            if(currpos == maxlen)
            {
                currpos = 0;
            }
            transform.position = movePositions[currpos].transform.position;
        }
    }
}
