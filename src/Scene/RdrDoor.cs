/*
 * Renders a door whose mount object is visible only while the logic door's state is 1 or 6. Its
 * prefab is loaded synchronously through the door branch in BaseRdrBuilding.CreateGO.
 */
using Spine.Unity;
using UnityEngine;

namespace Scene
{
    class RdrDoor : BaseRdrBuilding
    {
        protected override string TemplatePath
        {
            get { return "Prefab/RdrDoor.prefab"; }
        }
        public override void CreateGO()
        {
            base.CreateGO();
            if (createRootFlag != 99)
            {
                return;
            }
            if (goMount != null)
            {
                var lgc = LogicScene.Instance.GetElement(this.id) as LgcDoor;
                goMount.SetActive(lgc.state == 1 || lgc.state == 6);
            }
        }
        public override void Tick(int delta, int renderTime, float percent, bool isNewFrame)
        {
            base.Tick(delta, renderTime, percent, isNewFrame);
            var lgc = LogicScene.Instance.GetElement(this.id) as LgcDoor;
            // Checked on every tick, not only on new logic frames.
            if (lgc.GetChangeFlag(9) && goMount != null)
            {
                goMount.SetActive(lgc.state == 1 || lgc.state == 6);
            }
        }
    }
}
