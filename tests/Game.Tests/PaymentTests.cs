using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using SimpleJSON;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class PaymentTests
    {
        const string Json = "{\"orderId\":\"order-1\",\"purchaseToken\":\"token-1\",\"productId\":\"gem_pack_1\"}";

        static string Sign(RSA rsa, string data)
        {
            return Convert.ToBase64String(rsa.SignData(Encoding.UTF8.GetBytes(data), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
        }

        static int Gems()
        {
            UserResource.Instance.UpdateData();
            return UserResource.Instance.GemCount;
        }

        [Fact]
        public void AGemPackBoughtInTheShopComesBackUnpaidAndAVerifiedPurchaseGivesItsGemsByBothRoutes()
        {
            if (Isolated.Run(this))
                return;
            List<string> loaded = TestPlayer.Start();
            Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainMenu"), 600));
            Assert.Equal(0, SplashController.LockLevel);
            int gems = Gems();
            bool? ended = null;
            PaymentHelper.OnPurchaseFlowEnded = paid => ended = paid;

            GameObject.Find("GemTabButton").SendMessage("OnClick");
            GameObject.Find("GemPack1").SendMessage("OnClick");
            StandInPlayer.RunFrames(30);
            Assert.Null(ended);
            Assert.True(SoomlaStore.StandInCancelPurchase(PaymentItems.GEM_PACK_1_ID));
            Assert.False(ended);
            Assert.Equal(gems, Gems());

            using (RSA rsa = RSA.Create())
            {
                StoreSettings.XmlPublicKey = rsa.ToXmlString(false);
                Assert.True(SoomlaStore.StandInCompletePurchase(PaymentItems.GEM_PACK_1_ID, "payload", Json, Sign(rsa, Json)));
            }
            Assert.True(ended);
            Assert.Equal(gems + 80, Gems());
            Assert.Contains(UnityEngine.Analytics.Analytics.Events, e => e.Name == "Transaction" && (string)e.Data["productId"] == PaymentItems.GEM_PACK_1_ID);
            Assert.True(UserResource.Instance.HasPurchasedGem);
            Assert.True(StandInPlayer.RunUntil(() => UnityEngine.Object.FindObjectOfType<EzMessageBox>() != null, 30));
            Assert.Equal("PURCHASE_COMPLETED", UnityEngine.Object.FindObjectOfType<EzMessageBox>().MessageLabel.text);

            Assert.True(UnityPurchasing.StandInCompletePurchase(PaymentItems.GEM_PACK_1_ID, Json));
            Assert.Equal(gems + 160, Gems());
        }

        [Fact]
        public void APurchaseWhoseSignatureDoesNotVerifyOrIsMissingGivesNothingAndEndsTheFlow()
        {
            if (Isolated.Run(this))
                return;
            List<string> loaded = TestPlayer.Start();
            Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainMenu"), 600));
            int gems = Gems();
            int ended = 0;
            PaymentHelper.OnPurchaseFlowEnded = paid => ended++;

            using (RSA signer = RSA.Create())
            using (RSA market = RSA.Create())
            {
                StoreSettings.XmlPublicKey = market.ToXmlString(false);
                Assert.True(SoomlaStore.StandInCompletePurchase(PaymentItems.GEM_PACK_2_ID, "payload", Json, Sign(signer, Json)));
            }
            PaymentHelper.OnIranAppsBuy(BuyResult.FromJson("{\"success\":true,\"item\":{\"productId\":\"gem_pack_2\",\"developerPayload\":\"p\"}}"));
            PaymentHelper.OnMyketBuy(new MyketWrapper.PurchaseInfo { productId = PaymentItems.GEM_PACK_2_ID, purchaseToken = "t", orderID = "o" });

            Assert.Equal(3, ended);
            Assert.Equal(gems, Gems());
            Assert.False(UserResource.Instance.HasPurchasedGem);
        }

        [Fact]
        public void ARecoveredPurchaseGivesThePacksGemsThroughTheRecoveryClasses()
        {
            if (Isolated.Run(this))
                return;
            List<string> loaded = TestPlayer.Start();
            Assert.True(StandInPlayer.RunUntil(() => loaded.Contains("MainMenu"), 600));
            int gems = Gems();

            PaymentHelper.OnIranAppsRecovery(PaymentItems.GEM_PACK_3_ID, "payload", "token-3", "order-3");

            Assert.Equal(gems + 480, Gems());
            Assert.True(UserResource.Instance.HasPurchasedGem);
        }
    }
}
