/*
 * Pushes an object against the camera's movement on each axis, with a nonzero distance, and eases
 * it toward that target with Lerp for a smoothed parallax.
 */
using UnityEngine;

public class SingleParallaxBackground : MonoBehaviour
{
    public float smoothingX = 1f;
    public float smoothingY = 1f;

    private Transform cam;
    private Vector3 previousCamPos;

    public float distanceX;
    public float distanceY;

    private void Awake()
    {
        cam = Camera.main.transform;
    }

    void Update()
    {
        if(distanceX!=0)
        {
            // If the camera moves right by 2 and distanceX is 0.5, the target is 1 unit left. A
            // Lerp factor of 1 * 0.016 covers about 1.6% of the gap in that frame.
            float parallaxX = (previousCamPos.x - cam.position.x) * distanceX;

            Vector3 bgTargetX = new Vector3(transform.position.x + parallaxX, transform.position.y, transform.position.z);

            transform.position = Vector3.Lerp(transform.position, bgTargetX, smoothingX * Time.deltaTime);
        }
        if (distanceY != 0)
        {
            float parallaxY = (previousCamPos.y - cam.position.y) * distanceY;

            Vector3 bgTargetY = new Vector3(transform.position.x, transform.position.y + parallaxY, transform.position.z);

            transform.position = Vector3.Lerp(transform.position, bgTargetY, smoothingY * Time.deltaTime);
        }

        previousCamPos = cam.position;
    }
}
