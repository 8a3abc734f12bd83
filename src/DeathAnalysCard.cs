/*
 * Shows one card from a shared id list inside a linked chain of card slots. setCardDisplay picks
 * an index next to the one a neighbouring slot shows, and setCardContent fills in that card's name
 * and image from config or shows an empty slot. setCardsId must run before any display call,
 * because the index checks read cardsId.Length.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DeathAnalysCard : MonoBehaviour
{
    private UICache uiCache;
    public int id;

    [HideInInspector]
    public int displaycardid;
    /// <summary>
    /// Neighbouring slots. Their displaycardid decides which index this slot shows next.
    /// </summary>
    public DeathAnalysCard prev, next;
    /// <summary>
    /// Stores the caller's array reference, so changes the caller makes to its array show up here.
    /// </summary>
    public int[] cardsId;
    public void setCardsId(int[] ids)
    {
        this.cardsId = ids;
    }

    public void setCardContent(int cardid)
    {
        // UICache is fetched on first use. If the component is missing, the method returns before
        // displaycardid changes.
        if (this.uiCache == null)
        {
            if (!this.TryGetComponent<UICache>(out uiCache))
            {
                return;
            }
        }
        this.displaycardid = cardid;
        // Index -1, an index past the end, or an entry of -1 all show the empty state. That state
        // turns on the last listGameObject entry, clears the text and hides the image.
        if (cardid >= this.cardsId.Length || cardid == -1 || cardsId[cardid] == -1)
        {
            uiCache.listGameObject[uiCache.listGameObject.Count - 1].gameObject.SetActive(true);
            uiCache.listText[0].text = "";
            uiCache.listImage[0].gameObject.SetActive(false);
        }
        else
        {
            uiCache.listGameObject[uiCache.listGameObject.Count - 1].gameObject.SetActive(false);
            var cardCfg = Cfgblack_tree_card.Get(cardsId[cardid]);
            uiCache.listText[0].text = T.t(cardCfg.name);
            uiCache.listImage[0].gameObject.SetActive(true);
            uiCache.listImage[0].sprite = ResCenter.Instance.Load<Sprite>(cardCfg.img);
        }
    }

    public int getNextCardId()
    {
        // Shows the index just before the next slot's one, wrapping around. For example, if next
        // shows 3 this returns 2, and if it shows 0 this returns Length-1. With an empty array the
        // result is -1, which setCardContent shows as empty.
        var next1 = this.next.displaycardid;
        if (next1 <= 0)
        {
            return cardsId.Length-1;
        }
        else
        {
            return next1 - 1;
        }
    }
    public int getPrevCardId()
    {
        var prev1 = this.prev.displaycardid;
        // Shows the index just after the prev slot's one, wrapping around. For example, with
        // Length 5, if prev shows 4 this returns 0, and if it shows 1 it returns 2.
        if (prev1 >= cardsId.Length - 1)
        {
            return 0;
        }
        else
        {
            return prev1 + 1;
        }
    }

    public void setCardDisplay(bool isNext)
    {
        var curid = isNext ? getNextCardId() : getPrevCardId();
        this.setCardContent(curid);
    }
}
