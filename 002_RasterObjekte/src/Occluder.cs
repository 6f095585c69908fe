/*
 * Makes the listed renderers see-through and restores them, keeping each material's RGB but
 * setting alpha to strength.
 */
using UnityEngine;

public class Occluder : MonoBehaviour
{
    [SerializeField]
    private Renderer[] renderers;
    [SerializeField]
    private float strength = .5f;
    
    private Color[] colors;
    
    void Start()
    {
        // Start must run before either method, since both read colors.
        colors = new Color[renderers.Length];
        for (int i = 0; i < renderers.Length; i++)
        {
            // Renderer.material gives a per-renderer material instance, so changing it leaves the
            // shared material alone.
            colors[i] = renderers[i].material.color;
        }
    }

    public void StartOccluding()
    {
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].material.color = new Color(colors[i].r, colors[i].g, colors[i].b, strength);
        }
    }

    public void StopOccluding()
    {
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].material.color = colors[i];
        }
    }
}
