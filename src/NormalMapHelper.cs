/*
 * On start, looks for a normal map named after the sprite's texture with "_n" added, under the
 * common folder, and assigns it to the renderer's material.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class NormalMapHelper : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if(this.gameObject.TryGetComponent<SpriteRenderer>(out SpriteRenderer tl_r)){
            if (tl_r == null || tl_r.sprite == null || tl_r.sprite.texture == null)
            {
                return;
            }
            string tl_rname = tl_r.sprite.texture.name + "_n";
            Texture2D nmap_tl = ResCenter.Instance.Load<Texture2D>(
                "MapMaterial/NMap/Common/" + tl_rname + ".png");
            if (nmap_tl != null)
            {
                // Accessing .material gives this renderer its own material instance, so the normal
                // map does not change other sprites that share the original material.
                tl_r.material.SetTexture("_NormalMap", nmap_tl);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
