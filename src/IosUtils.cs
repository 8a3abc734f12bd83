/*
 * Lazily creates a single GameObject named [IosUtils] that survives scene loads and carries this
 * component. The callback method logs each message it receives as an error.
 */
using UnityEngine;

public class IosUtils : MonoBehaviour {

	public static IosUtils _inst;
	public static IosUtils Instance{
		get{
			if (_inst == null) {
				GameObject obj = new GameObject ("[IosUtils]");
                DontDestroyOnLoad(obj);
				_inst = obj.AddComponent<IosUtils> ();
			}
			return _inst;
		}
	}

	public void SaveImageToAlbum(string srcAddr){
	}

	/// <summary>
	/// ios调回调
	/// </summary>
	void ioscall_saveImageToAlbum(string msg)
	{
		Debug.LogError("ioscall_saveImageToAlbum:"+ msg);
	}
}
