/*
 * Tests of the Google in-app purchase flow in the garage. Each test first waits until the store
 * manager has listed its products. It then raises purchase events or sends OnClick to GUI buttons,
 * steps the player loop so the handlers run, and checks the profile's gems, money, cars and stored
 * receipts. Paid builds a purchase record whose originalJson repeats its order and product ids,
 * and Message reads the title of the OK dialog on screen.
 */
using System;
using LorleMex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class InAppTests : Engine
    {
        Wizard w;
        GoogleInAppManager store;

        // The garage, once the game's store manager (on the Manager of the first scene) has listed the products.
        void OpenStore()
        {
            w = StartInGarage();
            store = (GoogleInAppManager)UnityEngine.Object.FindObjectOfType(typeof(GoogleInAppManager));
            // RunUntil's result is asserted, so a product list that never arrives fails here
            // rather than in a later purchase check.
            Assert.True(RunUntil(() => GoogleInAppManager.ProductList != null));
        }

        static GooglePurchase Paid(string product, string order)
        {
            // The package name is the game's own; PurchaseOfAnotherAppGrantsNothing changes only
            // this field to show that a mismatch is refused. originalJson is the text the profile
            // keeps in InAppCertificates.
            return new GooglePurchase { packageName = "com.norvotor.dubairacing2", orderId = order, productId = product, originalJson = "{\"orderId\":\"" + order + "\",\"productId\":\"" + product + "\"}" };
        }

        static string Message()
        {
            return ((OkmessageButton)UnityEngine.Object.FindObjectOfType(typeof(OkmessageButton))).titleLabel.text;
        }

        [Fact]
        public void GoldIsGrantedOnlyForAPaidPurchaseAndOnlyOnce()
        {
            OpenStore();
            // Asking the store to buy with no purchase event behind it must show "Purchase Failed"
            // and grant no gems.
            store.IH_purchaseProduct("DRGold_50");
            PlayerLoop.Step();
            Assert.Equal("Purchase Failed", Message());
            Assert.Equal(0, w.Profile.Gems);

            // The paid event carries the lower-case product id, while the request above used
            // "DRGold_50".
            GooglePurchase paid = Paid("drgold_50", "GPA.1");
            GoogleIABManager.RaisePurchaseSucceeded(paid);
            PlayerLoop.Step();
            Assert.Equal(50, w.Profile.Gems);
            Assert.Contains(paid.originalJson, w.Profile.InAppCertificates);

            // The same purchase, with the same order and receipt, is raised again and gems stay at
            // 50, so a receipt already recorded is not granted twice.
            GoogleIABManager.RaisePurchaseSucceeded(paid);
            PlayerLoop.Step();
            Assert.Equal(50, w.Profile.Gems);
        }

        [Fact]
        public void PremiumCarPaidInTheStoreIsInTheGarageAtOnce()
        {
            OpenStore();
            GooglePurchase paid = Paid("drpremium_fatman", "GPA.2");
            GoogleIABManager.RaisePurchaseSucceeded(paid);
            PlayerLoop.Step();

            // The garage starts empty (MarketOffersTheStoreButAPlayerNotSignedInCannotBuy asserts
            // it is), so the first car is the purchased one.
            CarV0 car = w.Profile.Garage.Cars[0];
            Assert.Equal("Premium_Fatman", car.Key);
            // A delivery time not in the future means the car does not wait for delivery.
            Assert.True(car.DeliverAt <= DateTime.UtcNow);
            // Money stays 0, so the car was not charged to in-game cash.
            Assert.Equal(0, w.Profile.Money);
            Assert.Contains(paid.originalJson, w.Profile.InAppCertificates);
        }

        [Fact]
        public void PurchaseOfAnotherAppGrantsNothing()
        {
            OpenStore();
            GooglePurchase paid = Paid("drgold_105", "GPA.3");
            paid.packageName = "com.example.other";
            GoogleIABManager.RaisePurchaseSucceeded(paid);
            PlayerLoop.Step();

            Assert.Equal("Transaction is Corrupted!", Message());
            Assert.Equal(0, w.Profile.Gems);
            Assert.Empty(w.Profile.InAppCertificates);
        }

        [Fact]
        public void MarketOffersTheStoreButAPlayerNotSignedInCannotBuy()
        {
            OpenStore();
            // The garage GUI prefab needs one frame to start before its buttons take OnClick
            // through SendMessage.
            Transform garage = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("garageGui"))).transform;
            PlayerLoop.Step();
            garage.Find("marketButton").SendMessage("OnClick");
            garage.Find("topMenu/cars").SendMessage("OnClick");
            PlayerLoop.Step();
            // If no market item has the key "Mustang", this stays null and the Buy lookup below
            // throws.
            MarketCarItem mustang = null;
            foreach (MarketCarItem item in UnityEngine.Object.FindObjectsOfType(typeof(MarketCarItem)))
            {
                if (item.CarKey == "Mustang") mustang = item;
            }

            mustang.transform.Find("Buy").SendMessage("OnClick");
            ShowMessageTwoButtonsCommand ask = mustang.GetComponent<ShowMessageTwoButtonsCommand>();
            // The player lacks cash, so Buy opens a two-button prompt whose second button runs the
            // "InAppBuy" command.
            Assert.Equal("Not Enough Cash", ask.message);
            Assert.Equal("InAppBuy", ask.button2Command);
            mustang.SendMessage("OnButton2"); // the dialog's "Buy"
            PlayerLoop.Step();
            // An in-app buy by a player who is not signed in opens the Login dialog.
            Assert.Equal("Login", ((messageTowButtons)UnityEngine.Object.FindObjectOfType(typeof(messageTowButtons))).titleLabel.text);

            int failed = 0;
            // The failure callback counts its calls; exactly one failure, with no car, gems or
            // money added.
            BuyUtil.BuyCar(w.MarketPlace.GetItem("Premium_Fatman"), null, () => failed++);
            Assert.Equal(1, failed);
            Assert.Empty(w.Profile.Garage.Cars);
            Assert.Equal(0, w.Profile.Gems + w.Profile.Money);
        }

        // The market's shop lists the store's gold and cash; a player not signed in is asked to sign in to buy.
        [Fact]
        public void ShopListsTheStoresGoldAndCashAndAsksToSignIn()
        {
            OpenStore();
            TelvabexGuiObj hud = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("garageGui"))).GetComponent<TelvabexGuiObj>();
            PlayerLoop.Step();
            hud.shopButton.SendMessage("OnClick");
            PlayerLoop.Step();
            InAppPurcahse shop = (InAppPurcahse)UnityEngine.Object.FindObjectOfType(typeof(InAppPurcahse));
            InAppItem[] gold = shop.GoldTable.GetComponentsInChildren<InAppItem>();
            // Only active gold items are counted here, while the money table passes true so that
            // inactive items count too; both tables hold eight.
            Assert.Equal(8, gold.Length);
            Assert.Equal(8, shop.MoneyTable.GetComponentsInChildren<InAppItem>(true).Length);

            gold[0].SendMessage("OnClick");
            Assert.Equal("Login", ((messageTowButtons)UnityEngine.Object.FindObjectOfType(typeof(messageTowButtons))).titleLabel.text);
        }
    }
}
