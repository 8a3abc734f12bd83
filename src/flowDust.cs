/*
 * Tints a dust effect: two particle systems get the start and over-lifetime colours, and a cloud
 * sprite's fog colour gets their average.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class flowDust : MonoBehaviour
{
    public ParticleSystem spot;
    public ParticleSystem circle;
    public SpriteRenderer cloud;
    /// <summary>
    /// Skipped when the particle system is not set. main and colorOverLifetime are module handles,
    /// so assigning through them changes the live system.
    /// </summary>
    public void setSpotColor(Color startcolor,Color overlefttimecolor) {
        if (spot == null) return; 
        var main = spot.main;
        main.startColor = startcolor;
        var colorOverLifetime = spot.colorOverLifetime;
        colorOverLifetime.color = overlefttimecolor;
    }

    public void setCircleColor(Color startcolor, Color overlefttimecolor) {
        if (circle == null) return;
        var main = circle.main;
        main.startColor = startcolor;
        var colorOverLifetime = circle.colorOverLifetime;
        colorOverLifetime.color = overlefttimecolor;
    }

    public void setMainColor(Color startcolor, Color overlefttimecolor) {
        setSpotColor(startcolor, overlefttimecolor);
        setCircleColor(startcolor, overlefttimecolor);
        // Example: red (1,0,0,1) and blue (0,0,1,1) average to (0.5,0,0.5,1).
        Color cld_clr = (startcolor + overlefttimecolor) / 2;
        // The cloud is looked up here as well, so a call made before Start can still find it.
        if (cloud == null && transform.Find("cloud") != null) cloud = transform.Find("cloud").GetComponent<SpriteRenderer>();
        if (cloud == null) return;
        cloud.material.SetColor("_FogColor",cld_clr);
    }

    /// <summary>
    /// Fills any reference not set in the inspector from the children named spot, circle and cloud,
    /// and each such child must exist.
    /// </summary>
    void Start()
    {
        if (spot == null)
        {
            spot = (this.transform.Find("spot")).GetComponent<ParticleSystem>();
        }
        if (circle == null)
        {
            circle = (this.transform.Find("circle")).GetComponent<ParticleSystem>();
        }
        if (cloud == null)
        {
            cloud = (this.transform.Find("cloud")).GetComponent<SpriteRenderer>();
        }
    }
}
