/*
 * Gives a one-time coin reward for each social follow button. Claimed flags live in a LikeInfo
 * object read from and written to the FILE_NAME file. Each button handler first calls the
 * FreeProfits agent. If that flag is not yet set, it sets it, grants 1000 coins, starts a coin
 * effect from the matching visible list item, saves, and refreshes the check marks. List items are
 * redrawn on start, enable and language change.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class FreeCoinMenu : MonoBehaviour,IEzSaver {
    public FreeProfits proftisAgent;
    public FreeCoinItemUnitScr[] FreeCoinItems;
    /// <summary>
    /// Claimed flags, one per prize type; false means the reward can still be given.
    /// </summary>
    public class LikeInfo
    {
        public bool Insta;
        public bool FaceBook;
        public bool Telegram;
    }
    public const string FILE_NAME = "FreeCoinData";
    LikeInfo _data;
    /// <summary>
    /// Updated from OnApplicationFocus, so the coin effect is held back while the application is
    /// out of focus.
    /// </summary>
    bool _gameFocused = true;

    void Start()
    {
        LoadData();
        RefreshChecks();
        foreach (var c in FreeCoinItems)
        {
            // Each label shows 1000, the same amount each handler grants.
            c.SetCoinCount(1000);
        }
    }

    void OnEnable()
    {
        RefreshChecks();
    }

    void OnLocalize()
    {
        RefreshChecks();
    }

    void OnApplicationFocus(bool hasFocus)
    {
        _gameFocused = hasFocus;
    }

    public void OnBackButton()
    {
        LevelChange.LoadLevelAsync("MainMenu", true, false,false);
    }

    public void OnInstaButton()
    {
        proftisAgent.LikeInsta();
        // The agent is called on every press, but coins only on the first one. The flag is written
        // to FILE_NAME right after, so it is stored with the rest of the data.
        if (_data.Insta == false)
        {
            _data.Insta = true;
            ItemMaster.GiveCoin(1000);
            // Only an item active in the hierarchy is used as the effect origin; without one, the
            // coins are still given but no effect plays.
            FreeCoinItemUnitScr itemScr = FreeCoinItems.FirstOrDefault(x => x.type == FreeCoinItemUnitScr.PrizeType.Instagram && x.gameObject.activeInHierarchy);
            if (itemScr != null)
            {
                StartCoroutine(CreateCoinParticle(itemScr.transform.position));
            }
            SaveData();
            RefreshChecks();
        }
    }

    public void OnFacebookButton()
    {
        proftisAgent.LikeFacebook();
        if (_data.FaceBook == false)
        {
            _data.FaceBook = true;
            ItemMaster.GiveCoin(1000);
            FreeCoinItemUnitScr itemScr = FreeCoinItems.FirstOrDefault(x => x.type == FreeCoinItemUnitScr.PrizeType.Facebook && x.gameObject.activeInHierarchy);
            if (itemScr != null)
            {
                StartCoroutine(CreateCoinParticle(itemScr.transform.position));
            }
            SaveData();
            RefreshChecks();
        }
    }

    public void OnTelegramButton()
    {
        proftisAgent.FollowTelegram();
        if (_data.Telegram == false)
        {
            _data.Telegram = true;
            ItemMaster.GiveCoin(1000);
            FreeCoinItemUnitScr itemScr = FreeCoinItems.FirstOrDefault(x => x.type == FreeCoinItemUnitScr.PrizeType.Telegram && x.gameObject.activeInHierarchy);
            if (itemScr != null)
            {
                StartCoroutine(CreateCoinParticle(itemScr.transform.position));
            }
            SaveData();
            RefreshChecks();
        }
    }

    IEnumerator CreateCoinParticle(Vector3 FirstPosition)
    {
        // Waits half a second, then keeps waiting frame by frame while unfocused, before the shop
        // menu animates the coin resource from the item's position.
        yield return new WaitForSeconds(0.5f);
        while (_gameFocused == false)
        {
            yield return null;
        }
        ShopMenu.Instance.UpdateResourceWithEffect(ResourceType.Coin, FirstPosition);
    }

    void LoadData()
    {
        _data = this.ReadFromFile<LikeInfo>(FILE_NAME);
    }

    void SaveData()
    {
        this.WriteToFile(_data, FILE_NAME);
    }

    void RefreshChecks()
    {
        // OnEnable runs before Start loads the data, so a null _data skips the redraw until Start
        // calls this again.
        if (_data == null) return;

        foreach(var c in FreeCoinItems)
        {
            switch (c.type)
            {
                case FreeCoinItemUnitScr.PrizeType.Instagram:
                    c.SetCheck(_data.Insta);
                    break;
                case FreeCoinItemUnitScr.PrizeType.Facebook:
                    c.SetCheck(_data.FaceBook);
                    break;
                case FreeCoinItemUnitScr.PrizeType.Telegram:
                    c.SetCheck(_data.Telegram);
                    break;
                default:
                    break;
            }
        }
    }

}
