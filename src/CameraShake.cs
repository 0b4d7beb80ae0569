/*
 * Shakes the camera by adding a fresh random offset to its position each frame, then snaps back to
 * the position stored at Start when a shake ends. A rise in gm.DestroyedCores starts a
 * ShakeTime-second shake of up to ±ShakeAmount per frame. When EnableOutOfContextShake is on, a
 * second timer also runs half-strength shakes for NormalShakeDuration, after waits of
 * NormalShakeTime plus a random extra.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public GameMgr gm;
    int CoresRotti;
    public float ShakeTime;
    float ShakeTimeElapsed;
    public float ShakeAmount;
    bool Shaking;
    public bool EnableOutOfContextShake;
    public float NormalShakeTime;
    float NormalShakeTimeElapsed;
    public float NormalShakeDuration;
    float NormalShakeDurationElapsed;
    public float NormalShakeRandomRange;
    Vector3 camerapos;

    // Start is called before the first frame update
    void Start()
    {
        // Starts from the current count, so cores already destroyed before Start do not trigger a
        // shake.
        CoresRotti = gm.DestroyedCores;
        ShakeTimeElapsed = ShakeTime;
        Shaking = false;
        camerapos = transform.position;
        NormalShakeTimeElapsed = NormalShakeTime;
        NormalShakeDurationElapsed = NormalShakeDuration;
    }

    void ShakeMe() {
        if (Shaking) {
            if (ShakeTimeElapsed > 0) {
                Vector3 toShake = new Vector3 (Random.Range (-ShakeAmount, ShakeAmount), Random.Range (-ShakeAmount, ShakeAmount), 0); 
                transform.position += toShake;
                ShakeTimeElapsed -= Time.deltaTime;
            } else {
                ShakeTimeElapsed = ShakeTime;
                Shaking = false;
                transform.position = camerapos;
            }   
        }
    }

    void OutOfContextShake() {
        if (NormalShakeTimeElapsed < 0) {
            if (NormalShakeDurationElapsed > 0) {
                Vector3 toShake = new Vector3 (Random.Range (-ShakeAmount / 2, ShakeAmount / 2), Random.Range (-ShakeAmount / 2, ShakeAmount / 2), 0); 
                transform.position += toShake;
                NormalShakeDurationElapsed -= Time.deltaTime;
            } else {
                NormalShakeDurationElapsed = NormalShakeDuration;
                transform.position = camerapos;
                // Each new wait adds a random 0 to NormalShakeRandomRange seconds; with
                // NormalShakeTime 4 and a range of 2, the next wait lands between 4 and 6 seconds.
                NormalShakeTimeElapsed = NormalShakeTime + Random.Range (0, NormalShakeRandomRange);
            }
        } else {
            NormalShakeTimeElapsed -= Time.deltaTime;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (gm.DestroyedCores > CoresRotti) {
            CoresRotti = gm.DestroyedCores;
            Shaking = true;
        }
        ShakeMe ();
        if (EnableOutOfContextShake) {
            OutOfContextShake ();
        }
    }
}
