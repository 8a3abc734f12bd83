/*
 * A singleton type that declares no members of its own.
 */
using UnityEngine;
using UnityEngine.Rendering;
public class BloomCtrl:Singleton<BloomCtrl> {

}
