/*
 * Offers a static IDFA request hook whose body is empty, so calling it does nothing.
 */
using UnityEngine;

namespace PlatformHelper
{
    public class AppTrackingTransparencyUtil
    {
        public static void RequestIosIDFA()
        {
           
        }
       
    }
}
