/*
 * Renders a pickup item from a generic element prefab, using the item's icon as its sprite and a
 * glow effect chosen by item quality. A static offset advanced by FlushItemPos is shared by every
 * item, so all resting items bob in step. Tick applies that offset only once the item has stopped
 * dropping; until then the glow stays hidden. Recycle hands the glow object back to ResCenter.
 */
namespace Scene
{
    using UnityEngine;

    internal class RdrItem : BaseRdrElement
    {
        private Transform transRenderer;
        protected GameObject goMount;
        /// <summary>
        /// Copied from the logic item and refreshed only while true, so once it turns false it
        /// stays false for this renderer.
        /// </summary>
        private bool isDroping;
        /// <summary>
        /// Phase of the shared bob, accumulated across all items.
        /// </summary>
        private static float yPosDelta;
        private static Vector3 itemPosOffset;

        public override void CreateGO()
        {
            // 0x63 marks a root that was already created, so repeated calls do nothing.
            if (this.createRootFlag != 0x63)
            {
                GameObject prefab = ResCenter.Instance.Load<GameObject>("Prefab/RdrElement.prefab");
                if (prefab != null)
                {
                    this.createRootFlag = 0x63;
                    LgcItem element = LogicScene.Instance.GetElement(this.id) as LgcItem;
                    this.isDroping = element.isDroping;
                    // Shown only when the logic item is visible and not hidden; Tick re-applies
                    // this when change flag 9 is set.
                    prefab.SetActive(element.showSelf && !element.hide);
                    this.cache = prefab.GetComponent<ElementCache>();
                    this.root = prefab.transform;
                    this.root.SetParent(RenderScene.Instance.Root);
                    this.cache.renderer.sprite = ResCenter.Instance.Load<Sprite>(element.cfgitem.icon);
                    this.cache.renderer.enabled = true;
                    // Uses the atlas's sorting layer when there is one, otherwise the "item"
                    // layer.
                    this.cache.renderer.sortingLayerID = (element.atlas == null) ? SortingLayer.NameToID("item") : element.atlas.layer;
                    this.transRenderer = this.cache.renderer.transform;
                    this.transRenderer.rotation = Quaternion.identity;
                    this.root.position = element.renderPos;
                    this.root.localRotation = Quaternion.identity;
                    // Scale is stored in percent; a scale of 150 gives a local scale of 1.5.
                    this.root.localScale = (Vector3.one * ((float) element.scale)) / 100f;
                    string str = "Effect/ItemLight/White.prefab";
                    // Qualities 2 to 6 pick a coloured glow; any other value, including 1, keeps
                    // the white one.
                    switch (element.cfgitem.quality)
                    {
                        case 2:
                            str = "Effect/ItemLight/Green.prefab";
                            break;

                        case 3:
                            str = "Effect/ItemLight/Blue.prefab";
                            break;

                        case 4:
                            str = "Effect/ItemLight/Yellow.prefab";
                            break;

                        case 5:
                            str = "Effect/ItemLight/Orange.prefab";
                            break;

                        case 6:
                            str = "Effect/ItemLight/Red.prefab";
                            break;
                    }
                    this.goMount = ResCenter.Instance.Load<GameObject>(str);
                    this.goMount.transform.SetParent(this.root);
                    this.goMount.transform.localPosition = Vector3.zero;
                    this.goMount.transform.rotation = Quaternion.identity;
                    this.goMount.transform.localScale = Vector3.one;
                    // The glow stays hidden while the item is still dropping.
                    this.goMount.SetActive(!this.isDroping);
                }
            }
        }

        public static void FlushItemPos(float delta)
        {
            // The phase grows by 5 per unit of delta. The offset's height is 0.1 × (2 + sin), so
            // it ranges from 0.1 to 0.3; a phase of 0 gives 0.2.
            yPosDelta += delta * 5f;
            itemPosOffset = (Vector3.up * (2f + Mathf.Sin(yPosDelta))) * 0.1f;
        }

        public override void Recycle()
        {
            base.Recycle();
            if (this.goMount != null)
            {
                ResCenter.Instance.UnLoad(this.goMount);
            }
            this.goMount = null;
        }

        public override void Tick(int delta, int renderTime, float percent, bool isNewFrame)
        {
            base.Tick(delta, renderTime, percent, isNewFrame);
            LgcItem element = LogicScene.Instance.GetElement(this.id) as LgcItem;
            // The non-short-circuit & still combines two bools. The drop state is re-read only
            // while dropping, and only on new logic frames.
            if ((element != null) && (this.isDroping & isNewFrame))
            {
                this.isDroping = element.isDroping;
                this.goMount.SetActive(!this.isDroping);
            }
            if (!this.isDroping)
            {
                // The sprite and the glow are moved together by the shared bob offset.
                this.transRenderer.localPosition = itemPosOffset;
                this.goMount.transform.localPosition = itemPosOffset;
            }
            if ((element != null) && element.GetChangeFlag(9))
            {
                this.root.gameObject.SetActive(element.showSelf && !element.hide);
            }
        }
    }
}
