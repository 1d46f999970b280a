/*
 * Each late frame, snaps obj onto the ground found straight below this object and tilts it to
 * match the surface.
 */
using UnityEngine;

public class AlignObj : MonoBehaviour
{
    Ray ray;
    RaycastHit hit;
    public Transform obj;

    public LayerMask mask;
    public Vector3 offset;

    // Start is called before the first frame update
    void Start()
    {
    }

    public void LateUpdate()
    {
        if (Physics.Raycast(transform.position, -Vector3.up, out hit, 100, mask))
        {
            obj.position = hit.point + offset;
            // Factor 1 makes obj.up equal the hit normal outright.
            obj.up -= (obj.up - hit.normal) * 1f;
            Debug.DrawRay(obj.position, hit.normal * 20f, Color.blue);
            Debug.DrawRay(hit.point, hit.normal * 20f, Color.red);
        }
    }
}
