/*
 * Applies the configured sorting layer and order to this object's particle renderer and to an
 * optional trail.
 */
using UnityEngine;

public class ParticleSorter : MonoBehaviour
{
    private ParticleSystem Rend;
    public string Layer;
    public int Sort;
    public TrailRenderer Trail;

    void Awake()
    {
        Rend = gameObject.GetComponent<ParticleSystem>();
        if (Rend)
        {
            Rend.GetComponent<Renderer>().sortingLayerName = Layer;
            Rend.GetComponent<Renderer>().sortingOrder = Sort;
        }

        if (Trail)
        {
            Trail.sortingLayerName = Layer;
            // One order lower so the trail draws behind the particles.
            Trail.sortingOrder = Sort - 1;
        }
    }
}
