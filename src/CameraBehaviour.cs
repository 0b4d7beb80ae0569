using UnityEngine;

public class CameraBehaviour : MonoBehaviour
{
    Camera self;
    public Transform P1;
    public Transform P2;

    // Start is called before the first frame update
    void Start()
    {
        self = gameObject.GetComponent<Camera> ();
    }

    // Update is called once per frame
    void Update()
    {
        // Targets the midpoint between both players, keeping the camera's own z so the view plane
        // does not move.
        Vector3 targetPosition = (P1.transform.position + P2.transform.position) / 2;
        targetPosition = new Vector3 (targetPosition.x, targetPosition.y, transform.position.z);
        // Eases toward the target; a factor of 10 per second closes most of the gap within a
        // fraction of a second.
        transform.position = Vector3.Lerp (transform.position, targetPosition, Time.deltaTime * 10);

        //Set orthographic view size proportionally to the distance of the players
        float cameraDistance = Vector3.Distance (P1.transform.position, P2.transform.position);
        // Example: players 30 units apart give size 12; under 25 units clamps to 10, over 42.5
        // clamps to 17.
        float cameraSize = cameraDistance * 0.4f;
        cameraSize = Mathf.Clamp (cameraSize, 10, 17);
        self.orthographicSize = cameraSize;
    }
}
