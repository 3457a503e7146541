/*
 * Pulses the object's scale to the beat, jumping to scaleTo on every on-beat and shrinking
 * steadily in between.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(BeatObserver))]
public class Stereo : MonoBehaviour
{
    public Vector3 scaleTo = new Vector3(1.1f, 1.1f, 1.1f);
    Vector3 scaleCurrent = new Vector3(1f, 1f, 1f);
    private Animator animator;
    private BeatObserver observer;

    public bool triggered;
    private Vector3 scaleDifference;
    public int index;
    void Start()
    {
        animator = GetComponent<Animator>();
        observer = GetComponent<BeatObserver>();
        scaleDifference = scaleTo - scaleCurrent;
    }

    // Update is called once per frame
    void Update()
    {
        // The scale falls by scaleDifference per second with no floor. With the defaults it drops
        // 0.1 per second, from 1.1 to 1.0 in one second, and keeps falling if no beat arrives.
        scaleCurrent -= Time.deltaTime * scaleDifference;
        gameObject.transform.localScale = scaleCurrent;
        // A bitwise test, so a mask that also carries other beat flags still triggers the pulse.
        if((observer.beatMask & BeatType.OnBeat) == BeatType.OnBeat) {
            scaleCurrent = scaleTo;
        }
    }
}
