/*
 * Keeps one global Light2D, creating its GameObject on the first call and reusing it afterwards.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class LightHandler : Singleton<LightHandler>
{
    public Light2D _mainLight;  

    public Light2D createGlobalLight(Color clr, float inten = 1.0f) {
        if (_mainLight == null)
        {
            GameObject _lightRoot = new GameObject();
            _lightRoot.name = "MapGlobalLight";
            _mainLight = _lightRoot.AddComponent<Light2D>();
        }
        // Every call resets the type, colour and intensity, even on the reused light.
        _mainLight.lightType = Light2D.LightType.Global;
        _mainLight.color = clr;
        _mainLight.intensity = inten;
        return _mainLight;
    }
}
