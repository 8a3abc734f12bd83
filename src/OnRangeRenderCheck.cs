using UnityEngine;

public class OnRangeRenderCheck : MonoBehaviour
{
    [HideInInspector]
    public bool isRendering = false;
    public Vector3 fixVec = Vector3.zero;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void OnBecameVisible()
    {
        isRendering = true;
    }
    private void OnBecameInvisible()
    {
        isRendering = false;

        OutRangeCheck check;
        // transform.parent must exist. Elements are moved only if the camera moved on its last
        // Update.
        if (transform.parent.TryGetComponent<OutRangeCheck>(out check) && check.isMoving)
        {
            // The side is judged against the camera centre.
            bool isAtleft = transform.position.x < Camera.main.transform.position.x;
            // camera moving right and element in left , move it to right
            if (isAtleft && !transform.parent.GetComponent<OutRangeCheck>().isCamLeft)
            {
                Vector2 newPos = transform.position;
                // Right view edge plus fixVec.x, so the element comes back on the side the camera
                // is heading to.
                newPos.x = Camera.main.ViewportToWorldPoint(new Vector2(1, 1)).x + fixVec.x;
                // check if newPos out of screen
                // move it to right side
                Vector2 newPos2 = Camera.main.WorldToViewportPoint(newPos); // for visual check
                // If the new spot is still inside the viewport, x moves 30 more world units.
                if(newPos2.x >0 && newPos2.x < 1)
                {
                    newPos.x += 30;
                }

                transform.position = newPos;
            }
            // camera moving left and element in right, move it to left
            else if (!isAtleft && transform.parent.GetComponent<OutRangeCheck>().isCamLeft)
            {
                Vector2 newPos = transform.position;
                // check if newPos out of screen
                newPos.x = Camera.main.ViewportToWorldPoint(new Vector2(0, 0)).x - fixVec.x;
                Vector2 newPos2 = Camera.main.WorldToViewportPoint(newPos); // for visual check
                if (newPos2.x > 0 && newPos2.x < 1)
                {
                    newPos.x += 30;
                }

                transform.position = newPos;
            }
        }
    }
}
