/*
 * Holds a message, a total size, a return-to-login flag and OK/No callbacks for an update prompt,
 * and reads current-scene download progress through UpdateSystem.
 */
using System;

namespace Launch.Code.Logic
{
    public class UpdateInfo
    {
        public Action OkAction { get; set; }
        public Action NoAction { get; set; }

        public String Message { get; set; }
        
        public long TotalSize { get; set; }

        public bool ReturnToLogin { get; set; }

        public void GetCurSceneProgress(out long total, out long downloaded)
        {
            UpdateSystem.Instance.GetCurSceneTotalResSize(out total, out downloaded);
        }
    }
}
