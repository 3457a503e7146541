/*
 * Moves a trail effect toward the current target object and shows whether the last pick was
 * accepted or rejected. SetSelectedGameObject stops the particles under the old target, restores
 * the trail's original gradient, aims the trail, and starts its particles. ResetTrailEffect does
 * the same but uses badTrailGradient and sends the trail back to startPosition. Each frame, Update
 * eases the trail toward the target and stops its particles once it arrives. Start must run before
 * either method, because it sets the target and saves the original gradient.
 */
using UnityEngine;

public class SelectedGameObject : MonoBehaviour
{
    public GameObject startPosition;
    public GameObject trailEffect;
    public GameObject particleEffect;
    GameObject selectedObject;

    private Gradient trailGradient;
    public Gradient badTrailGradient;
    // Start is called before the first frame update
    void Start()
    {
        selectedObject = startPosition;
        trailEffect.transform.position = startPosition.transform.position;
        // The inspector gradient is saved here so SetSelectedGameObject can restore it after
        // ResetTrailEffect has swapped in the bad one.
        trailGradient = trailEffect.GetComponent<TrailRenderer>().colorGradient;
    }

    public void SetSelectedGameObject(GameObject obj) {
        if(selectedObject != null) {
            ParticleSystem prev = selectedObject.GetComponentInChildren<ParticleSystem>();
            if(prev != null) {
                prev.Stop();
            }
        }

        trailEffect.GetComponent<TrailRenderer>().colorGradient = trailGradient;
        selectedObject = obj;
        // The direction runs from the target to the trail, so the trail's forward axis points away
        // from where it is heading.
        trailEffect.transform.rotation = Quaternion.LookRotation(trailEffect.transform.position - selectedObject.transform.position);
    
        if(!trailEffect.GetComponent<ParticleSystem>().isPlaying) {
            trailEffect.GetComponent<ParticleSystem>().Play();
        }
    }

    public void ResetTrailEffect() {
        if(selectedObject != null) {
            ParticleSystem prev = selectedObject.GetComponentInChildren<ParticleSystem>();
            if(prev != null) {
                prev.Stop();
            }
        }
        trailEffect.GetComponent<TrailRenderer>().colorGradient = badTrailGradient;
        selectedObject = startPosition;
        trailEffect.transform.rotation = Quaternion.LookRotation(trailEffect.transform.position - selectedObject.transform.position);
        if(!trailEffect.GetComponent<ParticleSystem>().isPlaying) {
            trailEffect.GetComponent<ParticleSystem>().Play();
        }
    }


    // Update is called once per frame
    void Update()
    {
        // Each frame closes 20% of the remaining gap, regardless of frame time. Starting 1 unit
        // away, the gap is 0.8^7 ≈ 0.21 after seven frames and 0.8^8 ≈ 0.17 after eight, so the
        // stop test below first passes on the eighth frame.
        trailEffect.transform.position = Vector3.Lerp(trailEffect.transform.position, selectedObject.transform.position, 0.2f);
        if(Vector3.Distance(trailEffect.transform.position, selectedObject.transform.position) < 0.2f && trailEffect.GetComponent<ParticleSystem>().isPlaying) {
            trailEffect.GetComponent<ParticleSystem>().Stop();
        }
    }
}
