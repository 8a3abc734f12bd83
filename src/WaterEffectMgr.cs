/*
 * Keeps a pool of three water splash effects that is built on first use and parented under a root
 * kept across scene loads, and plays them in turn.
 */
using UnityEngine;

public class WaterEffectMgr : Singleton<WaterEffectMgr>
{
    GameObject[] waterSplash;
    GameObject waterSplashRoot;
    string effectPath = "Effect/Map/waterSplash.prefab";
    int curPlayIdx = 0;
    public void createWaterSplash() {
        // The pool is built only while the array is null, so later calls return at once.
        if (this.waterSplash == null) {
            waterSplashRoot = new GameObject();
            waterSplashRoot.name = "[WaterRoot]";
            GameObject.DontDestroyOnLoad(waterSplashRoot);
            this.waterSplash = new GameObject[3];
            for (int i = 0; i < this.waterSplash.Length; i++) {
                this.waterSplash[i] = ResCenter.Instance.Load<GameObject>(effectPath);
                GameObject.DontDestroyOnLoad(this.waterSplash[i]);
                this.waterSplash[i].transform.parent = waterSplashRoot.transform;
            }
        }
    }

    public bool playWaterSplash(VInt2 pos,bool isOut = false) {
        createWaterSplash();
        if (isOut)
        {
            // Both branches raise y by 1000 before handing the position to the effect.
            pos.y += 1000;
            this.waterSplash[curPlayIdx].GetComponent<waterSplash>().playSplashOut(pos);
        }
        else {
            pos.y += 1000;
            this.waterSplash[curPlayIdx].GetComponent<waterSplash>().playSplashIn(pos);
        }
        // The index wraps: 0, 1, 2, 0, so a fourth splash reuses the first effect, possibly while
        // it is still playing.
        curPlayIdx++;
        if(curPlayIdx >= this.waterSplash.Length)
        {
            curPlayIdx = 0;
        }
        return true;
    }

}
