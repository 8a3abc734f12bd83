/*
 * Moves a splash effect to a position and plays its child particle systems: waterIn0 for the entry
 * splash, and waterOut0 and waterOut1 for the exit splash.
 */
using System;
using UnityEngine;

public class waterSplash : MonoBehaviour
{
    DateTime lastPlayTime;

    public bool playSplashIn(VInt2 pos) {
        this.transform.position = pos.vec3;
        // The child is looked up by name on every call and must exist under this object.
        ParticleSystem waterIn0 = (this.transform.Find("waterIn0")).GetComponent<ParticleSystem>();
        waterIn0.Play();
        return true;
    }

    public bool playSplashOut(VInt2 pos)
    {
        this.transform.position = pos.vec3;
        ParticleSystem waterOut0 = (this.transform.Find("waterOut0")).GetComponent<ParticleSystem>();
        ParticleSystem waterOut1 = (this.transform.Find("waterOut1")).GetComponent<ParticleSystem>();
        waterOut0.Play();
        waterOut1.Play();
        return true;
    }
}
