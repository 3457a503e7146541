/*
 * Destroys its GameObject after expiry seconds and fades it out over that time. When it has a
 * particle system, the fade goes through the colour-over-lifetime alpha. Otherwise, when it is a
 * mesh, the fade goes through the alpha of the first child MeshRenderer's material.
 */
using UnityEngine;

public class RemoveThings : MonoBehaviour
{
    [Header("Properties")]
    public float expiry = 2f;

    private float currExpiry;
    public bool isParticle;
    public bool isMesh;
    public Gradient grad = new Gradient();

    private float alpha = 1;
    private ParticleSystem clouds;
    private MeshRenderer myMesh;

    [Header("Audio")]
    public AudioSource aSource;
    public AudioClip audioToPlay;

    public bool hitEnemy;
    public float audioVol;
    void Start()
    {
        aSource = GetComponent<AudioSource>();
        currExpiry = expiry;

        // The particle path needs both the tag and isParticle; if either is missing and isMesh is
        // set, the mesh path is used instead.
        if(this.gameObject.tag == "ParticleEffect" && isParticle) {
            clouds = GetComponent<ParticleSystem>();
        } else if(isMesh) {
            myMesh = GetComponentInChildren<MeshRenderer>();
        }

        // Destruction is scheduled once at Start, so changing expiry later does not move it.
        Destroy(gameObject, expiry);
    }

    void Update()
    {
        currExpiry -= Time.deltaTime;
        if(clouds != null) {
            var colorOverLifetime = clouds.colorOverLifetime;
            // The alpha ratio falls from 1 toward 0. For example, with expiry 2 and 0.5 s gone,
            // currExpiry is 1.5 and alpha is 0.75.
            grad.SetKeys(grad.colorKeys, new GradientAlphaKey[] { new GradientAlphaKey(currExpiry/expiry, 0.0f), new GradientAlphaKey(currExpiry/expiry, 1.0f) });
            colorOverLifetime.color = grad;
        } else if(myMesh != null) {
            alpha = (currExpiry)/expiry;
            myMesh.material.color = new Vector4(myMesh.material.color.r, myMesh.material.color.g, myMesh.material.color.b, alpha);
        }
    }
}
