using UnityEngine;

public class ParallaxSubObject : MonoBehaviour
{
    public Vector3 startPos;

    // Start is called before the first frame update
    void Start()
    {
        startPos = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void LateUpdate()
    {
        // Restores the local position taken in Start every frame, cancelling any other local
        // movement, so the child stays fixed to its parent.
        transform.localPosition = startPos;
    }
}
