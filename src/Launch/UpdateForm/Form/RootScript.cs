/*
 * MonoBehaviour that invokes the static UpdateEventLisenter delegate every frame when one is set,
 * and aborts the update manager's flows on quit.
 */
using com.weldanix.corgi.core;
using Launch.Update.Delegate;
using Launch.Update.Manager;
using UnityEngine;

namespace Launch.UpdateForm.Form
{
    public class RootScript:MonoBehaviour
    {
        public static UpdateEventLisenter UpdateEventLisenter;
        // Use this for initialization
        void Start () {
		
        }
	
        // Update is called once per frame
        void Update ()
        {
            if (UpdateEventLisenter != null)
            {
                // Runs every subscriber each frame while the delegate is non-null.
                UpdateEventLisenter();
            }
        }

        void OnApplicationQuit()
        {
            UpdateManager.Instance.AbortFlows();
        }
    }
}
