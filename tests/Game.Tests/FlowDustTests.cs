/*
 * Builds a dust effect with two particle systems and a cloud sprite, then checks that one
 * setMainColor call tints both systems and gives the cloud its own material with a fog colour,
 * leaving the shared material unchanged.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class FlowDustTests
{
    [Fact]
    public void MainColourTintsBothParticleSystemsAndGivesTheCloudItsOwnFogMaterial()
    {
        EngineHost.Reset();
        // A dust effect as its prefab holds it: children "spot", "circle" and "cloud", the cloud's
        // material shared with another cloud.
        Material shared = new Material((Shader)null);
        GameObject root = new GameObject("dust");
        ParticleSystem spot = new GameObject("spot").AddComponent<ParticleSystem>();
        spot.transform.SetParent(root.transform);
        ParticleSystem circle = new GameObject("circle").AddComponent<ParticleSystem>();
        circle.transform.SetParent(root.transform);
        SpriteRenderer cloud = new GameObject("cloud").AddComponent<SpriteRenderer>();
        cloud.transform.SetParent(root.transform);
        cloud.material = shared;
        // This sprite sits outside the dust root and is linked to the effect only by the shared
        // material, so it shows whether colouring the cloud leaks.
        SpriteRenderer otherCloud = new GameObject("other").AddComponent<SpriteRenderer>();
        otherCloud.material = shared;
        flowDust dust = root.AddComponent<flowDust>();
        EngineHost.Step();

        dust.setMainColor(Color.red, new Color(0f, 0f, 1f, 1f));

        Assert.Equal(Color.red, spot.main.startColor.color);
        Assert.Equal(new Color(0f, 0f, 1f, 1f), spot.colorOverLifetime.color.color);
        Assert.Equal(Color.red, circle.main.startColor.color);
        Assert.Equal(new Color(0f, 0f, 1f, 1f), circle.colorOverLifetime.color.color);
        // The cloud now holds a separate material, so its fog colour cannot reach the other
        // sprite.
        Assert.NotSame(shared, cloud.material);
        // The expected fog colour is the midpoint of red (1,0,0,1) and the blue given (0,0,1,1).
        Assert.Equal(new Vector4(0.5f, 0f, 0.5f, 1f), cloud.material.GetVector("_FogColor"));
        Assert.Equal(Vector4.zero, shared.GetVector("_FogColor"));
    }
}
