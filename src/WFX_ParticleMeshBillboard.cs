/*
 * Turns a particle system's mesh particles to face the camera. Awake gives the renderer its own
 * copy of the mesh and saves its vertices, and before each camera renders the object,
 * OnWillRenderObject rotates the saved vertices toward that camera and writes them into the copy.
 */
using UnityEngine;

[RequireComponent (typeof(ParticleSystemRenderer))]
public class WFX_ParticleMeshBillboard : MonoBehaviour
{
    private Mesh mesh;
    private Vector3[] vertices;
    private Vector3[] rvertices;
    
    void Awake()
    {
        // Instantiate makes a separate copy, so rewriting its vertices leaves the shared mesh
        // asset unchanged for other renderers.
        mesh = Instantiate(GetComponent<ParticleSystemRenderer>().mesh);
        GetComponent<ParticleSystemRenderer>().mesh = mesh;
        
        // Keeps the untouched vertex positions, so each frame starts from the original shape
        // rather than from last frame's rotated result.
        vertices = new Vector3[mesh.vertices.Length];
        for(int i = 0; i < vertices.Length; i++)
        {
            vertices[i] = mesh.vertices[i];
        }
        
        // Buffer reused every frame for the rotated positions, so no new array is made per render.
        rvertices = new Vector3[vertices.Length];
    }
    
    void OnWillRenderObject()
    {
        if(mesh == null || Camera.current == null)
            return;

        Quaternion offsetRotation = Quaternion.LookRotation(Camera.current.transform.forward, Camera.current.transform.up);
        // Applying the inverse of the object's rotation cancels that rotation, so the vertices
        // stay oriented to the camera rather than to the object.
        Quaternion transformRotation = Quaternion.Inverse(transform.rotation);
        for (int i = 0; i < rvertices.Length; i++) {
            rvertices[i] = offsetRotation * vertices[i];
            rvertices[i] = transformRotation * rvertices[i];
        }
        mesh.vertices = rvertices;
    }

    // The copy made in Awake belongs to this object alone, so it goes with it.
    void OnDestroy()
    {
        Destroy(mesh);
    }
}
