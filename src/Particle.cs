using UnityEngine;

public class Particle : MonoBehaviour
{
    public bool despawnable = true;
    public bool disableOnDetach = true;
    public float duration = 999;
    private float lifetime = 0;
    private ParticleSystem particle;

    // Start is called before the first frame update
    void Start()
    {
        this.particle = this.GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        // The timer only stops emission. The object is destroyed once the existing particles have
        // died out.
        if (this.despawnable == true)
        {
            this.lifetime += Time.deltaTime;
            if (this.lifetime > this.duration)
            {
                this.particle.Stop();
            }
        }
        // This check also runs when despawnable is false, so a system that finishes on its own is
        // still removed.
        if (this.particle.IsAlive() == false)
        {
            Destroy(this.gameObject);
        }
    }
}
