/*
 * Adds the main menu's reward objects to the scene that BuildMainMenu has already laid out. Each
 * piece is a child under the UI root, the home panel, the garage panel or the shop's coin tab,
 * given its component and then the labels, sprites, tweens and click bindings that the component's
 * fields expect. BuildRewards finds its parent panels with GetComponentInChildren(true), which
 * also searches inactive objects, so the panels must exist before it runs. The helpers
 * RewardsChild and RewardsPrefab make each child or prefab and return its new component. Reward
 * odds, counts and card positions are literal tables here.
 */
using System;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The main menu's rewards: the ads set-up (pointed at the stand-in server's ads config)
        /// and the connection check the free-coin video asks, the daily award, the free-gems timer
        /// and the Nowruz gift on the home panel, the achievement cards, the free-coin menu, the
        /// gem cards, the promotions and the discount offer.
        /// </summary>
        static partial void BuildRewards(GameObject uiRoot)
        {
            // ServerUrl ends in a slash, so the ads config is a path under it. The value is read
            // once, when the scene is built, so a later change to ServerUrl does not reach this
            // component.
            RewardsChild<AdsStatusInitializer>(uiRoot, "AdsStatusInitializer").ConfigUrl = ServerUrl + "users/adsAgency";
            RewardsChild<CheckInternetConnection>(uiRoot, "CheckInternetConnection").ProbeUrl = ServerUrl;
            // The home panel's object is the parent for the timely award, the Nowruz gift and the
            // promotions. If Panel<HomePanel> has not run first, this lookup is null and the next
            // use throws.
            GameObject home = uiRoot.GetComponentInChildren<HomePanel>(true).gameObject;
            BuildDailyAwards(uiRoot);

            TimelyAward timely = RewardsChild<TimelyAward>(home, "TimelyAward");
            timely.timeLabel = Prefabs.Label(timely.gameObject, "Time");
            // The claim handler is bound by its method name as a string, so renaming OnClaimButton
            // has to be matched here.
            timely.button = Prefabs.Clickable(timely.gameObject, timely, "OnClaimButton");
            timely.clamingTween = Prefabs.Tween<TweenScale>(timely.gameObject, 0.5f);

            EydAward eyd = RewardsChild<EydAward>(home, "EydAward");
            // The gift starts hidden; the only place it is referenced afterwards is the objs array
            // given to NowroozObjectActive below.
            eyd.gameObject.SetActive(false);
            eyd.timeLabel = Prefabs.Label(eyd.gameObject, "Time");
            eyd.button = Prefabs.Clickable(eyd.gameObject, eyd, "OnClaimButton");
            eyd.clamingTween = Prefabs.Tween<TweenScale>(eyd.gameObject, 0.5f);
            RewardsChild<NowroozObjectActive>(uiRoot, "NowroozObjectActive").objs = new[] { eyd.gameObject };

            // The garage panel must already have an "Achievements" child; Transform.Find returns
            // null otherwise.
            BuildAchievementCards(uiRoot.GetComponentInChildren<GaragePanel>(true).gameObject);
            BuildFreeCoinMenu(uiRoot, home.GetComponent<HomePanel>());

            // A coin card for the shop's existing CoinTab child, with count 1000 and price 10.
            RewardsGemCard(uiRoot.GetComponentInChildren<ShopPanel>(true).transform.Find("CoinTab").gameObject, "CoinCard", ResourceType.Coin, 1000, 10);

            PromotionManager promotions = RewardsChild<PromotionManager>(home, "Promotions");
            promotions.gameObject.AddComponent<UIGrid>();
            // The single promotion is a prefab with a BoxCollider, the same Blazer and Fj40 that
            // BuildCarDatabase marks as special cars.
            promotions.Promotions = new Promotion[] { RewardsPrefab<BlazerAndFj40Promotion>("BlazerAndFj40Promotion") };
            // The factory makes a DiscountManager prefab whose CloseButton child calls Close. The
            // prefab's DiscountManager component, not its GameObject, is what the initializer
            // receives.
            RewardsChild<DiscountInitializer>(uiRoot, "DiscountInitializer").DiscountManager = StandInPlayer.MakePrefab(() =>
            {
                GameObject go = new GameObject("DiscountManager");
                DiscountManager discount = go.AddComponent<DiscountManager>();
                Prefabs.Clickable(Prefabs.Child(go, "CloseButton"), discount, "Close");
                return go;
            }).GetComponent<DiscountManager>();
        }

        /// <summary>
        /// Three reward boxes are placed inside the daily pop-up. Each box holds its probability
        /// band, its count range, its icon and a back-reference to the DailyAwards manager.
        /// </summary>
        static void BuildDailyAwards(GameObject uiRoot)
        {
            DailyAwards daily = RewardsChild<DailyAwards>(uiRoot, "DailyAwards");
            daily.DailyAwardUIObj = Prefabs.Child(daily.gameObject, "Popup");
            daily.MultiplierLabel = Prefabs.Label(daily.DailyAwardUIObj, "Multiplier");
            Prefabs.Clickable(Prefabs.Child(daily.DailyAwardUIObj, "CloseButton"), daily, "Close");
            // Each tuple is (resource, band start, band end, fewest, most). The bands meet end to
            // end and span 0 to 1, with widths 0.6, 0.3 and 0.1. For example, the first box is
            // coins, with a count from 200 to 500.
            var rewards = new (ResourceType type, float min, float max, int from, int to)[] { (ResourceType.Coin, 0f, 0.6f, 200, 500), (ResourceType.Gem, 0.6f, 0.9f, 2, 5), (ResourceType.Gem, 0.9f, 1f, 10, 20) };
            daily.Items = new DailyAwardItem[rewards.Length];
            for (int i = 0; i < rewards.Length; i++)
            {
                DailyAwardItem item = RewardsChild<DailyAwardItem>(daily.DailyAwardUIObj, "Box" + i);
                // (i - 1) * 200 gives x = -200, 0 and 200, so the middle box sits at the centre. A
                // different number of boxes would no longer be centred.
                item.transform.localPosition = new Vector3((i - 1) * 200, 0, 0);
                item.gameObject.AddComponent<UISprite>();
                // NGUI raycasts against colliders, so each box needs a BoxCollider to receive
                // clicks.
                item.gameObject.AddComponent<BoxCollider>();
                item.logicType = rewards[i].type;
                item.IconName = ItemMaster.GetIcon(rewards[i].type);
                item.MinProbable = rewards[i].min;
                item.MaxProbable = rewards[i].max;
                item.MinRange = rewards[i].from;
                item.MaxRange = rewards[i].to;
                item.IconSprite = RewardsChild<UISprite>(item.gameObject, "Icon");
                item.GottenCountLabel = Prefabs.Label(item.gameObject, "Count");
                item.Manager = daily;
                // Items keeps the table's order, so index i refers to tuple i.
                daily.Items[i] = item;
            }
        }

        /// <summary>
        /// A card per achievement in a vertical scroll view, in the garage panel's achievements (its
        /// achievement button shows them).
        /// </summary>
        static void BuildAchievementCards(GameObject garage)
        {
            UIScrollView view = garage.transform.Find("Achievements").gameObject.AddComponent<UIScrollView>();
            view.movement = UIScrollView.Movement.Vertical;
            view.gameObject.AddComponent<UIPanel>();
            AchievementCardManager manager = view.gameObject.AddComponent<AchievementCardManager>();
            // These are the same two types that BuildAchievements gives rewards for. The order
            // here sets the order of the cards.
            Achievements.NotificationType[] types = { Achievements.NotificationType.Go_5_KM, Achievements.NotificationType.Watch_25_Video };
            manager.Cards = new AchievementCard[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                // Each card's object is named after its enum value, for example "Go_5_KM".
                AchievementCard card = RewardsChild<AchievementCard>(view.gameObject, types[i].ToString());
                // Cards stack downward 150 units apart: card 0 at y 0, card 1 at y -150.
                card.transform.localPosition = new Vector3(0, -150 * i, 0);
                card.gameObject.AddComponent<ScrollItemFocus>();
                card.type = types[i];
                card.TitleLabel = Prefabs.Label(card.gameObject, "Title");
                card.LockObj = Prefabs.Child(card.gameObject, "Lock");
                card.ClaimButton = Prefabs.Child(card.gameObject, "Claim");
                Prefabs.Clickable(card.ClaimButton, card, "OnRewardButton");
                card.ClaimLabel = Prefabs.Label(card.ClaimButton, "Label");
                card.RewardIcon = RewardsChild<UISprite>(card.gameObject, "RewardIcon");
                card.RewardLabel = Prefabs.Label(card.gameObject, "Reward");
                card.XpIcon = RewardsChild<UISprite>(card.gameObject, "XpIcon");
                card.XpLabel = Prefabs.Label(card.gameObject, "Xp");
                card.ProgressBarRoot = Prefabs.Child(card.gameObject, "Progress");
                card.ProgressLabel = Prefabs.Label(card.ProgressBarRoot, "Label");
                card.ProgressSlider = RewardsChild<UISlider>(card.ProgressBarRoot, "Slider");
                // The slider's fill is a UISprite on the slider's own object.
                card.ProgressSlider.foregroundWidget = card.ProgressSlider.gameObject.AddComponent<UISprite>();
                manager.Cards[i] = card;
            }
        }

        /// <summary>
        /// The free-coin menu (hidden until the home panel's button opens it, as a panel that goes
        /// back home): a card per social channel, and the video that gives coins, with the menu's
        /// marker that a video is ready, and its back button that reloads the menu.
        /// </summary>
        static void BuildFreeCoinMenu(GameObject uiRoot, HomePanel home)
        {
            FreeCoinMenu menu = RewardsChild<FreeCoinMenu>(uiRoot, "FreeCoinMenu");
            menu.gameObject.SetActive(false);
            // Going back from this menu returns to the home panel through
            // MenuControlBase.BackPanel.
            MenuControlBase panel = menu.gameObject.AddComponent<MenuControlBase>();
            panel.BackPanel = home;
            // Clickable binds the home panel's button to ShowPanelAfterAnimation. The first
            // parameter of the first onClick delegate is then set to this menu's MenuControlBase,
            // which is the panel that gets opened.
            Prefabs.Clickable(Prefabs.Child(home.gameObject, "FreeCoinsButton"), home, "ShowPanelAfterAnimation").onClick[0].parameters[0].obj = panel;
            Prefabs.Clickable(Prefabs.Child(menu.gameObject, "CloseButton"), menu, "OnBackButton");
            menu.proftisAgent = menu.gameObject.AddComponent<FreeProfits>();
            AdsAwardButton ads = menu.gameObject.AddComponent<AdsAwardButton>();
            // The "video ready" marker is a sprite child of the menu, with an alpha tween.
            ads.VideoReady = Prefabs.Tween<TweenAlpha>(RewardsChild<UISprite>(menu.gameObject, "VideoReady").gameObject, 0.3f);
            ShowVideoAdsAwards video = RewardsChild<ShowVideoAdsAwards>(menu.gameObject, "FreeCoinVideo");
            Prefabs.Clickable(video.gameObject, video, "ShowVideoAds");
            video.sprite = video.gameObject.AddComponent<UISprite>();
            video.statusLable = Prefabs.Label(video.gameObject, "Status");
            video.TimeLabel = Prefabs.Label(video.gameObject, "Time");
            video.PlaySpriteTween = Prefabs.Tween<TweenScale>(video.sprite.gameObject, 0.5f);
            // There is one card per PrizeType value, in the order Enum.GetValues returns them (by
            // underlying value). A new enum value therefore adds a card and needs a matching
            // handler on FreeCoinMenu.
            var types = (FreeCoinItemUnitScr.PrizeType[])Enum.GetValues(typeof(FreeCoinItemUnitScr.PrizeType));
            menu.FreeCoinItems = new FreeCoinItemUnitScr[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                FreeCoinItemUnitScr item = RewardsChild<FreeCoinItemUnitScr>(menu.gameObject, types[i].ToString());
                item.type = types[i];
                item.sprite = item.gameObject.AddComponent<UISprite>();
                item.followLable = Prefabs.Label(item.gameObject, "Follow");
                item.label = Prefabs.Label(item.gameObject, "Coins");
                item.ResourceUnitSprite = RewardsChild<UISprite>(item.gameObject, "CoinIcon");
                // The card's colour is white before the channel is followed and green after.
                item.FirstColor = Color.white;
                item.FollowedColor = Color.green;
                // The handler name is "On" + value + "Button", except that Instagram maps to
                // OnInstaButton.
                Prefabs.Clickable(item.gameObject, menu, "On" + (types[i] == FreeCoinItemUnitScr.PrizeType.Instagram ? "Insta" : types[i].ToString()) + "Button");
                menu.FreeCoinItems[i] = item;
            }
        }

        /// <summary>
        /// Sets up a buy card: a GlobalBuyCard with a sprite and a collider for clicks, its
        /// resource, count and price, and its labels. Particles spawn at the card's own transform.
        /// </summary>
        static void RewardsGemCard(GameObject parent, string name, ResourceType type, int count, int price)
        {
            GlobalBuyCard card = RewardsChild<GlobalBuyCard>(parent, name);
            card.gameObject.AddComponent<UISprite>();
            card.gameObject.AddComponent<BoxCollider>();
            card.typeOfItem = type;
            card.count = count;
            card.Price = price;
            card.PriceLabel = Prefabs.Label(card.gameObject, "Price");
            card.CountLabel = Prefabs.Label(card.gameObject, "Count");
            card.ParticlePosition = card.transform;
        }

        /// <summary>
        /// A clickable prefab with the component.
        /// </summary>
        static T RewardsPrefab<T>(string name) where T : Component
        {
            // The factory builds a named object with a BoxCollider and T, and the caller receives
            // that T.
            return StandInPlayer.MakePrefab(() =>
            {
                GameObject go = new GameObject(name);
                go.AddComponent<BoxCollider>();
                go.AddComponent<T>();
                return go;
            }).GetComponent<T>();
        }

        /// <summary>
        /// Returns the component added to Prefabs.Child's object, so callers can set its fields in
        /// a single expression.
        /// </summary>
        static T RewardsChild<T>(GameObject parent, string name) where T : Component
        {
            return Prefabs.Child(parent, name).AddComponent<T>();
        }
    }
}
