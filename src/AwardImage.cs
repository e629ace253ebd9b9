/*
 * Shows one award slot with an icon, a count and a name. The icon comes from an index into
 * ImageSprites, which is looked up in a shared AwardBooster table. If the lookup fails, the method
 * only logs, so the slot is never activated.
 */
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using net.Domain;
using WelleVo.Lorlabex.Core.BoosterOperations;
using UnityEngine;
using UnityEngine.UI;

public class AwardImage : MonoBehaviour {

    public Image AwardSprite;
    public Text AwardNumText;
    public Text NameText;
    public Sprite[] ImageSprites;
    public BoosterStoreItem BoosterItem;

    public void SetAward(AwardItem item)
    {
        int imageIndex;
        // The enum name of PropId serves as both the lookup key and the shown name. The index
        // found must lie inside ImageSprites.
        if(AwardBooster.AwardDictionary.TryGetValue(((SaleItemType)item.PropId).ToString(),out imageIndex))
        {
            AwardSprite.sprite = this.ImageSprites[imageIndex];
            AwardNumText.text = "X" + item.PropNum;
            NameText.text = ((SaleItemType)item.PropId).ToString();
            gameObject.SetActive(true);
        }
        else
        {
            Debug.Log("The awardname is error" + (SaleItemType)item.PropId);
        }
    }
    //booster召唤
    public void SetAward(BoosterStoreItem item)
    {
        // Stored before the lookup, so it is kept even when the type is unknown; NameText is not
        // touched and keeps its old text.
        BoosterItem = item;
        int imageIndex;
        if (AwardBooster.BoosterImageDictionary.TryGetValue(item.Type, out imageIndex))
        {
            AwardSprite.sprite = this.ImageSprites[imageIndex];
            AwardNumText.text = "X"+item.BoosterCount;
            gameObject.SetActive(true);
        }
        else
        {
            Debug.Log("The awardname is error" + item.Type);
        }
    }
    //金币召唤
    public void SetGold(int goldNum)
    {
        // Gold skips both tables and always uses the first sprite.
        AwardSprite.sprite = this.ImageSprites[0];
        AwardNumText.text = "X" + goldNum;
        NameText.text = "Gold";
        gameObject.SetActive(true);
    }

}
