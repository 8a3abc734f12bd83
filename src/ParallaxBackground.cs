/*
 * Moves a background sprite by the camera's per-frame movement scaled by parallaxEffectMultiplier,
 * which makes layers appear to lag at different depths. Start records the camera and the sprite's
 * world-size width and height. LateUpdate applies the movement and, when infinite scrolling is on,
 * snaps the layer back to the camera once it drifts one texture size away.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class ParallaxBackground : MonoBehaviour
{
    [SerializeField]
    private Vector2 parallaxEffectMultiplier;
    [SerializeField]
    private bool infiniteHorizontal;
    [SerializeField]
    private bool infiniteVertical;
    [SerializeField]
    private bool pixelPerfectSurpport;
    [SerializeField]
    private bool showInfiniteHorizontal;
    [SerializeField]
    private bool showInfiniteVertical;

    private Transform cameraTransform;
    private Vector3 lastCameraPosition;
    float textureUnitSizeX;
    float textureUnitSizeY;
    public Vector2 getParallaxParams()
    {
        return parallaxEffectMultiplier;
    }
    private void checkEdge()
    {
        if (textureUnitSizeX * textureUnitSizeY > 0)
        {
            Vector2 tl = Camera.main.ViewportToWorldPoint(new Vector2(0, 0));
            Vector2 br = Camera.main.ViewportToWorldPoint(new Vector2(1, 1));
            // current position +/ half of texture size, get real bounding
            Vector2 ltl = transform.TransformPoint(new Vector2(-textureUnitSizeX / 2, -textureUnitSizeY / 2));
            Vector2 lbr = transform.TransformPoint(new Vector2(textureUnitSizeX / 2, textureUnitSizeY / 2));
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        cameraTransform = Camera.main.transform;
        lastCameraPosition = cameraTransform.position;

        SpriteRenderer sr;
        if (TryGetComponent<SpriteRenderer>(out sr) && sr.sprite != null && sr.sprite.texture != null)
        {
            // Size in world units: a 512-pixel-wide sprite at 100 pixels per unit with scale 2
            // gives 10.24. It stays 0 when there is no sprite.
            textureUnitSizeX = sr.sprite.rect.width / sr.sprite.pixelsPerUnit * transform.localScale.x;
            textureUnitSizeY = sr.sprite.rect.height / sr.sprite.pixelsPerUnit * transform.localScale.y;
        }
    }

    // Update is called once per frame
    void LateUpdate()
    {
        ProCamera2DPixelPerfectSprite pixelPerfectSprite;
        // The component is added only once; on later frames TryGetComponent finds it.
        if (pixelPerfectSurpport && !transform.TryGetComponent<ProCamera2DPixelPerfectSprite>(out pixelPerfectSprite))
        {
            pixelPerfectSprite = transform.gameObject.AddComponent(typeof(ProCamera2DPixelPerfectSprite)) as ProCamera2DPixelPerfectSprite;
            pixelPerfectSprite.IsAMovingObject = true;
        }
        Vector3 deltaMovement = cameraTransform.position - lastCameraPosition;
        // A multiplier of 0.5 moves the layer half the camera's movement; 1 keeps it fixed on
        // screen, and 0 leaves it in world space.
        transform.position += new Vector3(deltaMovement.x * parallaxEffectMultiplier.x, deltaMovement.y * parallaxEffectMultiplier.y);
        lastCameraPosition = cameraTransform.position;

        // When textureUnitSizeX is 0 the distance is always >= 0, so the layer snaps to the
        // camera's x every frame.
        if (infiniteHorizontal && Mathf.Abs(cameraTransform.position.x - transform.position.x) >= textureUnitSizeX)
        {
            float offsetPositionX = 0;
            transform.position = new Vector3(cameraTransform.position.x + offsetPositionX, transform.position.y);

            // Debug output of the snap values, enabled per instance.
            if (showInfiniteHorizontal)
            {
                Debug.LogWarning(string.Format("textureUnitSizeX:{0} - offsetPositionX:{1} - cameraPositionX:{2} - finalPositionX:{3}",
                    textureUnitSizeX, offsetPositionX, cameraTransform.position.x, transform.position.x));
            }
        }

        if (infiniteVertical && Mathf.Abs(cameraTransform.position.y - transform.position.y) >= textureUnitSizeY)
        {
            float offsetPositionY = 0;
            transform.position = new Vector3(transform.position.x, cameraTransform.position.y + offsetPositionY);
        }
    }
}
