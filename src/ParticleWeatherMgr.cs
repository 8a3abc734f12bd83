using UnityEngine;

/// <summary>
/// 地图天气：一次只有一种天气特效，跟随主相机
/// Weather ids: 0 clear (no effect), 1 snow, 2 rain, 3 fog.
/// </summary>
public class ParticleWeatherMgr : Singleton<ParticleWeatherMgr>
{
    private static readonly string[] WEATHER_PREFABS = new string[]
    {
        null,
        "MapMaterial/Prefab/snow.prefab",
        "MapMaterial/Prefab/rain.prefab",
        "MapMaterial/Prefab/fog.prefab",
    };

    private GameObject _weather;

    /// <summary>
    /// Removes the current effect and leaves the weather clear.
    /// </summary>
    public void clearWeatherData()
    {
        if (_weather)
        {
            GameObject.Destroy(_weather);
        }
        _weather = null;
    }

    /// <summary>
    /// Replaces the current effect by the one of id, drawn on the "effect" sorting layer and
    /// parented to the main camera so it follows the view. It joins MapMgr's cameraStuff, which is
    /// destroyed with the map. An id outside the list, or 0, leaves the weather clear, and so does
    /// a missing camera.
    /// </summary>
    public void setWeatherById(int id)
    {
        clearWeatherData();
        if (id <= 0 || id >= WEATHER_PREFABS.Length || Camera.main == null)
        {
            return;
        }

        GameObject prefab = ResCenter.Instance.Load<GameObject>(WEATHER_PREFABS[id]);
        if (prefab == null)
        {
            return;
        }
        _weather = GameObject.Instantiate<GameObject>(prefab);
        foreach (Renderer renderer in _weather.GetComponentsInChildren<Renderer>(true))
        {
            renderer.sortingLayerID = SortingLayer.NameToID("effect");
        }
        // Centred on the view at depth 0, where the map is drawn.
        Vector3 cameraPos = Camera.main.transform.position;
        _weather.transform.parent = Camera.main.transform;
        _weather.transform.position = new Vector3(cameraPos.x, cameraPos.y, 0);
        Singleton<MapMgr>.Instance.cameraStuff.Add(_weather);
    }

    /// <summary>
    /// Any weather of the list, clear included, each as likely.
    /// </summary>
    public void randomWeather()
    {
        setWeatherById(Random.Range(0, WEATHER_PREFABS.Length));
    }
}
