/*
 * Keeps one weather effect object per instance: each add method destroys the current one,
 * instantiates a snow, rain or fog prefab through ResCenter, then calls setRendererLayer. That
 * method moves the sprite to the "effect" sorting layer, parents the object to the main camera and
 * adds it to MapMgr's cameraStuff list.
 */
using UnityEngine;

public class WeatherControl : Singleton<WeatherControl>
{
    private GameObject _weather;
    public void setRendererLayer()
    {
        _weather.GetComponentInChildren<SpriteRenderer>().sortingLayerID = SortingLayer.NameToID("effect");
        _weather.transform.parent = Camera.main.transform;
        _weather.transform.position = new Vector3(0, 0, 0);
        Singleton<MapMgr>.Instance.cameraStuff.Add(_weather);
    }
    public void addSnow()
    {
        // Unity's bool test on an object is false for null and for a destroyed object, so the
        // first call skips Destroy.
        if (_weather)
            GameObject.Destroy(_weather);
        _weather = GameObject.Instantiate<GameObject>(ResCenter.Instance.Load<GameObject>("MapMaterial/Prefab/snow.prefab"));
        setRendererLayer();
    }
    public void addRain()
    {
        if (_weather)
            GameObject.Destroy(_weather);
        _weather = GameObject.Instantiate<GameObject>(ResCenter.Instance.Load<GameObject>("MapMaterial/Prefab/rain.prefab"));
        setRendererLayer();
    }
    public void addFog()
    {
        if (_weather)
            GameObject.Destroy(_weather);
        _weather = GameObject.Instantiate<GameObject>(ResCenter.Instance.Load<GameObject>("MapMaterial/Prefab/fog.prefab"));
        setRendererLayer();
    }
}
