using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The home panel's rate-us button and the cross-promotion buttons of the maker's other
        /// games.
        /// </summary>
        static partial void BuildShareMenu(GameObject uiRoot)
        {
            GameObject home = uiRoot.GetComponentInChildren<HomePanel>(true).gameObject;
            GameObject rate = Sprite(home, "RateUsButton").gameObject;
            rate.AddComponent<BoxCollider>();
            rate.AddComponent<RateUsButton>();

            GameOffer offer = Prefabs.Child(home, "GameOffer").AddComponent<GameOffer>();
            foreach (string item in new[] { "Item1", "Item2", "Item3" })
                Prefabs.Clickable(Sprite(offer.gameObject, item).gameObject, offer, item);
        }

        /// <summary>
        /// The level's camera button: a white flash that fades out, the loading sprite shown
        /// while the shot is saved, and the result's menu and retry buttons hidden in the shot.
        /// </summary>
        static partial void BuildShareLevel(GameObject uiRoot)
        {
            GameObject hud = uiRoot.GetComponentInChildren<HUDPanel>(true).gameObject;
            GameObject result = uiRoot.GetComponentInChildren<StoryResultPanel>(true).gameObject;
            TakePicture picture = Sprite(result, "ShareButton").gameObject.AddComponent<TakePicture>();
            picture.gameObject.AddComponent<BoxCollider>();
            picture.LoadingSprite = Sprite(picture.gameObject, "Loading");
            picture.HideInShot = new[] { result.transform.Find("MenuButton").gameObject, result.transform.Find("RetryButton").gameObject };
            picture.WhiteFlash = Sprite(hud, "WhiteFlash").gameObject;
            TweenAlpha fade = Prefabs.Tween<TweenAlpha>(picture.WhiteFlash, 0.3f);
            fade.to = 0;
            fade.onFinished.Add(new EventDelegate(picture, "Flashfinish"));
        }
    }
}
