/*
 * Hides the mesh renderers under the listed objects while they lie outside a box collider sized to
 * an orthographic view, and shows them again when they return. On enable it collects the
 * renderers, sizes the box from size, the screen aspect and length, and loads them into one queue.
 * Before each cull it checks up to stepSize renderers, moving each one from the active queue to
 * the other, and it swaps queues when the active one runs empty, so the whole set is checked over
 * several frames. On disable it re-enables every listed renderer that is disabled.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;

/// <summary>
/// Simple occlusion culling for orthographic camera top-down 2D game
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class SimpleOcclusionCulling : MonoBehaviour 
{
    public int stepSize = 20;
    public float size = 50f;
    public float length = 150f;
    public GameObject[] objects;
    public float offsetZ = 0f;

    protected bool doingQ1 = true;
    protected List<MeshRenderer> renderers;
    protected Queue<MeshRenderer> q1;
    protected Queue<MeshRenderer> q2;
    protected BoxCollider boxCollider;

    protected virtual void Awake()
    {
        boxCollider = GetComponent<BoxCollider>();
        renderers = new List<MeshRenderer>();
    }
    
    protected virtual void OnEnable()
    {
        // Clearing stops the renderers from being added twice when the component is enabled again.
        if (renderers != null)
        {
            renderers.Clear();
        }
        
        foreach (GameObject obj in objects)
        {
            renderers.AddRange(obj.GetComponentsInChildren<MeshRenderer>());
        }
        
        // Example: size 50 on a 1920×1080 screen gives a box 100×16/9≈177.8 wide and 100 high; it
        // runs from offsetZ to offsetZ+length along local z.
        var aspect = (float) Screen.width / (float) Screen.height;
        var h = size * 2f;
        var center = new Vector3(0, 0, length * 0.5f + offsetZ);
        var scale = new Vector3(h * aspect, h, length);
        
        boxCollider.center = center;
        boxCollider.size = scale;

        if (q1 != null)
        {
            q1.Clear();
        }
        
        if (q2 != null)
        {
            q2.Clear();
        }
        
        q1 = new Queue<MeshRenderer>(renderers);
        q2 = new Queue<MeshRenderer>(renderers.Count);

        for (int i = 0; i < renderers.Count; i++)
        {
            MeshRenderer rendererComponent = renderers[i];
            
            // Renderers that are already disabled are checked at once, so those inside the box
            // appear right away; visible ones wait for the queues.
            if (rendererComponent != null && !rendererComponent.enabled)
            {
                Culling(rendererComponent, boxCollider.bounds);
            }
        }
    }
    
    protected virtual void OnDisable()
    {
        for (int i = 0; i < renderers.Count; i++)
        {
            MeshRenderer rendererComponent = renderers[i];

            if (rendererComponent != null && !rendererComponent.enabled)
            {
                rendererComponent.enabled = true;
            }
        }
    }
    
    protected virtual void OnPreCull()
    {
        // Reduce perfomananc spike
        MeshRenderer renderer;
        // Each frame checks at most stepSize renderers; with 100 renderers and a step of 20, one
        // full pass takes five frames plus one to swap.
        for (int i = 0; i < stepSize; i++)
        {
            if (doingQ1)
            {
                if (q1.Count > 0)
                {
                    renderer = q1.Dequeue();
                    Culling(renderer, boxCollider.bounds);
                    q2.Enqueue(renderer);
                }
                else
                {
                    // The break ends this frame's work, so swapping queues uses up a frame.
                    doingQ1 = false;
                    break;
                }
            }
            else
            {
                if (q2.Count > 0)
                {
                    renderer = q2.Dequeue();
                    Culling(renderer, boxCollider.bounds);
                    q1.Enqueue(renderer);
                }
                else
                {
                    doingQ1 = true;
                    break;
                }
            }
        }
    }
    
    protected virtual void Culling(MeshRenderer renderer, Bounds bounds)
    {
        bool hided = !bounds.Intersects(renderer.bounds);
        if (hided && renderer.enabled)
        {
            renderer.enabled = false;
            
            // The nearest Rigidbody on this object or above it is put to sleep when its renderer
            // is hidden.
            Rigidbody rigidbody = renderer.gameObject.GetComponentInParent<Rigidbody>();
            if (rigidbody != null)
            {
                // Save your CPU and stablize your physic engine
                rigidbody.Sleep();
            }
        }
        else if (!hided && !renderer.enabled)
        {
            renderer.enabled = true;
        }
    }
}
