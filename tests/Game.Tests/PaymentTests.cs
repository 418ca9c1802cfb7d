/*
 * Tests the gem purchase flow from start to end. Each test starts the menu, reads the gem balance
 * through Gems, drives a purchase through store, completion or recovery calls, and compares the
 * balance and purchase flags afterwards. Gems calls UpdateData before every read of GemCount, so
 * each comparison goes through the same refresh. Tests that register
 * PaymentHelper.OnPurchaseFlowEnded use it to see whether the flow ended and with what result.
 */
using System;
using System.Collections.Generic;
using GameServer;
using SimpleJSON;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class PaymentTests
    {
        /// <summary>
        /// Receipt JSON passed as the purchase data to the completion calls; the same order ID and
        /// token are reused in every test that passes it.
        /// </summary>
        const string Json = "{\"orderId\":\"order-1\",\"purchaseToken\":\"token-1\",\"productId\":\"gem_pack_1\"}";

        static int Gems()
        {
            UserResource.Instance.UpdateData();
            return UserResource.Instance.GemCount;
        }

        [Fact]
        public void AShopPackComesBackUnpaidAndAPackTheStoreReportsBoughtGivesItsGemsAndEndsItsPromotion()
        {
            // When Isolated.Run returns true the method returns here, so the steps below run only
            // on a false result.
            if (Isolated.Run(this))
                return;
            using (BackendServer server = new BackendServer().Start())
            {
                List<string> loaded = TestPlayer.StartMenu(serverUrl: server.BaseUrl);
                Assert.Equal(0, SplashController.LockLevel);
                int gems = Gems();
                bool? ended = null;
                // ended stays null until the flow reports an end, then holds the bool it was
                // given; a cancelled purchase is expected to report false.
                PaymentHelper.OnPurchaseFlowEnded = paid => ended = paid;

                // Opens the shop's gem tab and taps the first pack, which starts a store purchase.
                GameObject.Find("GemTabButton").SendMessage("OnClick");
                GameObject.Find("GemPack1").SendMessage("OnClick");
                // Thirty frames pass with no end reported, so the flow stays open until the store
                // answers.
                StandInPlayer.RunFrames(30);
                Assert.Null(ended);
                // Cancelling through the store ends the flow with false and leaves the gem balance
                // unchanged.
                Assert.True(SoomlaStore.StandInCancelPurchase(PaymentItems.GEM_PACK_1_ID));
                Assert.False(ended);
                Assert.Equal(gems, Gems());

                PromotionManager.Instance.GetComponentInChildren<BlazerAndFj40Promotion>(true).SendMessage("OnClick");
                // Completing the promotion pack adds exactly 4500 gems and records a Transaction
                // analytics event carrying that product ID.
                Assert.True(UnityPurchasing.StandInCompletePurchase(PaymentItems.PROMOTION_PACK_BLAZER_FJ40_ID, Json));
                Assert.Equal(gems + 4500, Gems());
                Assert.Contains(UnityEngine.Analytics.Analytics.Events, e => e.Name == "Transaction" && (string)e.Data["productId"] == PaymentItems.PROMOTION_PACK_BLAZER_FJ40_ID);

                // The list is cleared first so the wait sees only this load. Once MainMenu has
                // loaded within 300 frames, the bought promotion must no longer be present, even
                // among inactive children.
                loaded.Clear();
                LevelChange.LoadLevelAsync("MainMenu");
                Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainMenu"), 300));
                Assert.Null(PromotionManager.Instance.GetComponentInChildren<BlazerAndFj40Promotion>(true));
            }
        }

        [Fact]
        public void APurchaseWhoseSignatureDoesNotVerifyGivesNothingAndLogsTheFailure()
        {
            if (Isolated.Run(this))
                return;
            TestPlayer.StartMenu();
            int gems = Gems();
            int ended = 0;
            PaymentHelper.OnPurchaseFlowEnded = paid => ended++;
            List<string> log = new List<string>();
            Application.logMessageReceived += (message, stack, type) => log.Add(message);

            // The signature passed here is expected to be rejected. The flow still ends exactly
            // once, "Verification failed" is logged, no gems are added and HasPurchasedGem stays
            // false.
            Assert.True(SoomlaStore.StandInCompletePurchase(PaymentItems.GEM_PACK_2_ID, "payload", Json, Convert.ToBase64String(new byte[256])));
            StandInPlayer.RunFrames(2);

            Assert.Equal(1, ended);
            Assert.Contains("Verification failed", log);
            Assert.Equal(gems, Gems());
            Assert.False(UserResource.Instance.HasPurchasedGem);
        }

        [Fact]
        public void ARecoveredPurchaseGivesThePacksGemsThroughTheRecoveryClasses()
        {
            if (Isolated.Run(this))
                return;
            TestPlayer.StartMenu();
            int gems = Gems();

            // This path passes product, payload, token and order straight to the recovery handler,
            // with no store flow. It adds the pack's 480 gems and sets HasPurchasedGem.
            PaymentHelper.OnIranAppsRecovery(PaymentItems.GEM_PACK_3_ID, "payload", "token-3", "order-3");

            Assert.Equal(gems + 480, Gems());
            Assert.True(UserResource.Instance.HasPurchasedGem);
        }
    }
}
