/*
 * Hides the cursor and, each frame, places target where the mouse ray meets the horizontal plane
 * at this object's height, lifted by 0.5 units.
 */
using UnityEngine;

public class ProjectToMousePosition : MonoBehaviour
{
    public Transform target;
    public LayerMask layerMask;
    public float maxRayLength = 50;

    // Use this for initialization
    void Start()
    {
        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Distance along the ray to this object's height: the height difference divided by the
        // ray's vertical component.
        float distance = (transform.position.y - ray.origin.y) / ray.direction.y;
        Vector3 target = ray.direction * distance + ray.origin;

        this.target.position = target + Vector3.up * 0.5f;
    }
}
