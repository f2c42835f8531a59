using UnityEngine;

/// <summary>
/// Destroys its object after despawnTime seconds. A value of zero or less destroys it on the first
/// frame.
/// </summary>
public class ParticleDespawner : MonoBehaviour
{
    public float despawnTime;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        this.despawnTime -= Time.deltaTime;
        if (despawnTime <= 0)
        {
            Destroy(this.gameObject);
        }
    }
}
