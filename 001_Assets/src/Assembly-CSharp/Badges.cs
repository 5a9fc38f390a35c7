/*
 * Shows a panel of car-ownership badges and keeps it in step with the player's garage. Start wires
 * the slider and close buttons, numbers each badge button through its Data, runs UnlockBadges once
 * and subscribes to the profile's OnBuyCar. A purchase only sets a dirty flag, and Update reruns
 * the checks at most once per throttle window. Each unlock test compares market item keys with the
 * keys of garage cars. A badge that passes gets its unlocked texture and, when Facebook is logged
 * in and the profile flag is unset, a feed post.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;
using LorleMex;

public class Badges : MonoBehaviour
{
   public Action Slider;
   public Action Close;

   private bool isActive;
   /// <summary>
   /// Set by a purchase and cleared when Update reruns UnlockBadges.
   /// </summary>
   private bool isDirty;
   public Action[] badges;

   void Start()
   {
      Slider.OnClicked += HandleSliderOnClicked;
      Close.OnClicked += HandleCloseOnClicked;

      // Run here so the panel shows current badges before any purchase happens.
      UnlockBadges();

      // OnBuyCar's data argument is ignored; the real recheck is deferred to Update.
      WizardManager.Current.Profile.OnBuyCar += onDirtyBadge;

      // Index i becomes the badge's Data, which onBadgeClicked maps back: 0 to 5 are tiers 1 to 6,
      // 6 is the boss badge and 7 the police badge.
      for (int i = 0; i < badges.Length; i++)
      {
         badges[i].Data = i;
         badges[i].OnClicked += onBadgeClicked;
      }
   }

   private void onDirtyBadge (object data)
   {
      isDirty = true;
   }

   /// <summary>
   /// Seconds since the last recheck. It is set to -1 after each recheck, so the next recheck needs
   /// about three more seconds rather than two.
   /// </summary>
   private float lastBadgeChanged = 0;

   void Update()
   {
      lastBadgeChanged += Time.deltaTime;

      // Example: a car bought 0.5 s after a recheck leaves the counter near -0.5. The badges
      // update once it passes 2, about 2.5 s later, and several purchases in that window cause
      // only one recheck.
      if (isDirty && lastBadgeChanged > 2f && lastBadgeChanged != -1f)
      {
         isDirty = false;
         UnlockBadges();
         lastBadgeChanged = -1f;
      }
   }

   void HandleCloseOnClicked(Action self, object data)
   {
      // Close turns camera rotation back on and the slider turns it off, both passing this panel
      // to cameraRotate; nothing happens while cameraRotate is null.
      if (TelvabexGUI.MainGui.cameraRotate != null)
      {
         TelvabexGUI.MainGui.cameraRotate.EnableAll(this);
      }
   }

   void HandleSliderOnClicked(Action self, object data)
   {
      if (TelvabexGUI.MainGui.cameraRotate != null)
      {
         TelvabexGUI.MainGui.cameraRotate.DisableAll(this);
      }
   }

   void OnDestroy()
   {
      // While the application quits the profile is left alone; otherwise the handler is removed so
      // purchases no longer reach this destroyed panel.
      if (!WizardManager.ApplicationIsQuiting)
      {
         WizardManager.Current.Profile.OnBuyCar -= onDirtyBadge;
      }
   }

   /// <summary>
   /// Hides or shows the panel by toggling the child UICamera named "Camera", not this object.
   /// </summary>
   public void HideBadge()
   {
      utiles.findChildByName<UICamera>(this, "Camera").gameObject.SetActive(false);
   }

   public void ShowBadge()
   {
      utiles.findChildByName<UICamera>(this, "Camera").gameObject.SetActive(true);
   }

   /// <summary>
   /// Reruns every unlock test on each call and reapplies the unlocked texture for each badge that
   /// passes. A badge that stops passing keeps whatever texture it already has.
   /// </summary>
   private void UnlockBadges()
   {
      for (int i = 1; i <= 6; i++)
      {
         if (UnlockBadgeForTier(i))
         {
            // The child texture is looked up by name, Tier1 to Tier6; without it, this tier posts
            // nothing and changes nothing.
            var component = utiles.findChildByName<UITextureDynamic>(gameObject, "Tier" + i);
            if (component != null)
            {
               string title = "Owned Tier " + i + " Badge";
               // The title names the tier, e.g. "Owned Tier 2 Badge", and the description inserts
               // the GetMyFacebookName result twice.
               string description = WizardManager.Current.Profile.GetMyFacebookName() + " just earned " + title + ". These are rare badges that is only earned by buying cars. " + WizardManager.Current.Profile.GetMyFacebookName() + " is a high roller and is sharing 1 FREE fuel.";
               // Link and picture are shortened for every unlocked badge on every run, before the
               // login and flag checks decide whether a post happens.
               string link = GoogleURLShortener.GetShortener(Config.FBGameUrl);
               string picture = GoogleURLShortener.GetShortener(Config.OwnedBadges + "Tier" + i + "_badge.png");

               // Picks the profile flag and feed type for this tier; the initial values would
               // remain only if i were outside 1 to 6.
               V0_FacebookFeed.FacebookFeedTypes type = V0_FacebookFeed.FacebookFeedTypes.UnlockBadgeTier1;
               bool hasActivated = false;
               if (i == 1)
               {
                  hasActivated = WizardManager.Current.Profile.FBFeedUnlockBadgeTier1;
                  type = LorleMex.V0_FacebookFeed.FacebookFeedTypes.UnlockBadgeTier1;
               }
               else if (i == 2)
               {
                  hasActivated = WizardManager.Current.Profile.FBFeedUnlockBadgeTier2;
                  type = LorleMex.V0_FacebookFeed.FacebookFeedTypes.UnlockBadgeTier2;
               }
               else if (i == 3)
               {
                  hasActivated = WizardManager.Current.Profile.FBFeedUnlockBadgeTier3;
                  type = LorleMex.V0_FacebookFeed.FacebookFeedTypes.UnlockBadgeTier3;
               }
               else if (i == 4)
               {
                  hasActivated = WizardManager.Current.Profile.FBFeedUnlockBadgeTier4;
                  type = LorleMex.V0_FacebookFeed.FacebookFeedTypes.UnlockBadgeTier4;
               }
               else if (i == 5)
               {
                  hasActivated = WizardManager.Current.Profile.FBFeedUnlockBadgeTier5;
                  type = LorleMex.V0_FacebookFeed.FacebookFeedTypes.UnlockBadgeTier5;
               }
               else if (i == 6)
               {
                  hasActivated = WizardManager.Current.Profile.FBFeedUnlockBadgeTier6;
                  type = LorleMex.V0_FacebookFeed.FacebookFeedTypes.UnlockBadgeTier6;
               }

               // Posts only when logged in and the tier's profile flag is false, then passes the
               // tier's feed type to FacebookFeed.
               if (FB.IsLoggedIn && !hasActivated)
               {
                  FB.Feed(
                     FB.UserId,
                     link,
                     Config.AppName,
                     title,
                     description,
                     picture,
                     string.Empty,
                     string.Empty,
                     string.Empty,
                     string.Empty);

                  WizardManager.Current.FacebookFeed(type);
               }

               // The texture swap happens whether or not a post was made, e.g.
               // "awards/Tier3_unlocked" for i = 3.
               component.File = "awards/Tier" + i + "_unlocked";
            }
         }
      }

      // The police, boss and one-car-from-each-tier badges follow the tier pattern, each with its
      // own child name, picture, profile flag and feed type.
      if (UnlockBadgeForPoliceCars())
      {
         var component = utiles.findChildByName<UITextureDynamic>(gameObject, "PoliceCarBadge");
         if (component != null)
         {
            string title = "Owned All Police Car Badge";
            string description = WizardManager.Current.Profile.GetMyFacebookName() + " just earned " + title + ". These are rare badges that is only earned by buying cars. " + WizardManager.Current.Profile.GetMyFacebookName() + " is a high roller and is sharing 1 FREE fuel.";
            string link = GoogleURLShortener.GetShortener(Config.FBGameUrl);
            string picture = GoogleURLShortener.GetShortener(Config.OwnedBadges + "police_badge.png");

            if (FB.IsLoggedIn && !WizardManager.Current.Profile.FBFeedUnlockPoliceBadge)
            {
               FB.Feed(
                  FB.UserId,
                  link,
                  Config.AppName,
                  title,
                  description,
                  picture,
                  string.Empty,
                  string.Empty,
                  string.Empty,
                  string.Empty);

               WizardManager.Current.FacebookFeed(V0_FacebookFeed.FacebookFeedTypes.UnlockBadgePolice);
            }

            component.File = "awards/policebadge_unlocked";
         }
      }

      if (UnlockBadgeForBossCars())
      {
         var component = utiles.findChildByName<UITextureDynamic>(gameObject, "BossCarBadge");
         if (component != null)
         {
            string title = "Owned All Boss Car Badge";
            string description = WizardManager.Current.Profile.GetMyFacebookName() + " just earned " + title + ". These are rare badges that is only earned by buying cars. " + WizardManager.Current.Profile.GetMyFacebookName() + " is a high roller and is sharing 1 FREE fuel.";
            string link = GoogleURLShortener.GetShortener(Config.FBGameUrl);
            string picture = GoogleURLShortener.GetShortener(Config.OwnedBadges + "bossbadge.png");

            if (FB.IsLoggedIn && !WizardManager.Current.Profile.FBFeedUnlockBossBadge)
            {
               FB.Feed(
                  FB.UserId,
                  link,
                  Config.AppName,
                  title,
                  description,
                  picture,
                  string.Empty,
                  string.Empty,
                  string.Empty,
                  string.Empty);

               WizardManager.Current.FacebookFeed(V0_FacebookFeed.FacebookFeedTypes.UnlockBadgeBoss);
            }

            component.File = "awards/bossbadge_unlocked";
         }
      }


      if (UnlockOneCarFromEachTier())
      {
         var component = utiles.findChildByName<UITextureDynamic>(gameObject, "OneCarFromEachTier");
         if (component != null)
         {
            string title = "Owned One Car From Each Tier Badge";
            string description = WizardManager.Current.Profile.GetMyFacebookName() + " just earned " + title + ". These are rare badges that is only earned by buying cars. " + WizardManager.Current.Profile.GetMyFacebookName() + " is a high roller and is sharing 1 FREE fuel.";
            string link = GoogleURLShortener.GetShortener(Config.FBGameUrl);
            string picture = GoogleURLShortener.GetShortener(Config.OwnedBadges + "onecarfromeach_badge.png");

            if (FB.IsLoggedIn && !WizardManager.Current.Profile.FBFeedUnlockOneCarFromEachTierBadge)
            {
               FB.Feed(
                  FB.UserId,
                  link,
                  Config.AppName,
                  title,
                  description,
                  picture,
                  string.Empty,
                  string.Empty,
                  string.Empty,
                  string.Empty);

               WizardManager.Current.FacebookFeed(V0_FacebookFeed.FacebookFeedTypes.UnlockBadgeOneCarFromEachTier);
            }

            component.File = "awards/onecarfromeach_unlocked";
         }
      }
      
   }

   /// <summary>
   /// True when every boss car in the market matches a garage car by key. An empty boss list
   /// returns false because of the Count check, where the loop alone would pass it. Example: with
   /// bosses A and B and only A owned, the test fails at B.
   /// </summary>
   private bool UnlockBadgeForBossCars()
   {
      ProfileV0 profile = WizardManager.Current.Profile;
      List<ProfileV0.Market.Item> bosses = WizardManager.Current.Profile.MarketPlace.GetAllBossCars();

      // Nested scan, so the cost grows with the number of boss cars times the garage size.
      for (int i = 0; i < bosses.Count; i++)
      {
         bool owned = false;
         for (int j = 0; j < profile.Garage.Cars.Count; j++)
         {
            if (bosses[i].Key.Equals(profile.Garage.Cars[j].Key))
            {
               owned = true;
               break;
            }
         }

         if (!owned)
            return false;
      }

      if(bosses.Count > 0)
         return true;

      return false;
   }

   /// <summary>
   /// Needs, for each level 1 to 6, at least one garage car whose market item has that Level and
   /// whose key contains neither "Police_" nor "Boss_". Garage cars missing from the market
   /// (GetItem returns null) are ignored. Example: cars at levels 1 to 5 only fail at level 6.
   /// </summary>
   private bool UnlockOneCarFromEachTier()
   {
      ProfileV0 profile = WizardManager.Current.Profile;

      for (int i = 1; i <= 6; i++)
      {
         bool owned = false;

         for (int j = 0; j < profile.Garage.Cars.Count; j++)
         {
            var item = profile.MarketPlace.GetItem(profile.Garage.Cars[j].Key);
            if (item != null && item.Level == i && !item.Key.Contains("Police_") && !item.Key.Contains("Boss_"))
            {
               owned = true;
               break;
            }
         }

         if (!owned)
            return false;
      }

      return true;
   }


   /// <summary>
   /// Same all-owned test as the boss badge, run over the market's police cars; an empty police
   /// list gives false.
   /// </summary>
   private bool UnlockBadgeForPoliceCars()
   {
      ProfileV0 profile = WizardManager.Current.Profile;
      List<ProfileV0.Market.Item> polices = WizardManager.Current.Profile.MarketPlace.GetAllPoliceCars();
      
      for (int i = 0; i < polices.Count; i++)
      {
         bool owned = false;
         for (int j = 0; j < profile.Garage.Cars.Count; j++)
         {
            if (polices[i].Key.Equals(profile.Garage.Cars[j].Key))
            {
               owned = true;
               break;
            }
         }

         if(!owned)
            return false;
      }

      if(polices.Count > 0)
         return true;

      return false;
   }

   /// <summary>
   /// Premium cars of the tier are appended to the regular ones, so the badge needs every car of
   /// both kinds. A tier with no cars at all gives false.
   /// </summary>
   private bool UnlockBadgeForTier(int tier)
   {
      ProfileV0 profile = WizardManager.Current.Profile;
      List<ProfileV0.Market.Item> cars = WizardManager.Current.Profile.MarketPlace.GetCarsFromTier(tier);
      serverUtiles.AddRange(cars, WizardManager.Current.Profile.MarketPlace.GetPremiumCarsOfTier(tier));

      for (int i = 0; i < cars.Count; i++)
      {
         bool owned = false;
         for (int j = 0; j < profile.Garage.Cars.Count; j++)
         {
            if(cars[i].Key.Equals(profile.Garage.Cars[j].Key))
            {
               owned = true;
               break;
            }
         }

         if(!owned)
            return false;
      }

      if(cars.Count > 0)
         return true;

      return false;
   }

   /// <summary>
   /// data is the index set in Start. Each branch reruns the matching unlock test and shows a
   /// dialog saying either what to buy or that it is done. Indices above 7 show no dialog.
   /// </summary>
   void onBadgeClicked(Action self, object data)
   {
      int index = (int)data;
      if (index == 0)
      {
         if (!UnlockBadgeForTier(1))
         {
            GuiManager.ShowOKMessage2("Tier 1 Badge", "Buy all the cars from tier 1", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
         }
         else
         {
            GuiManager.ShowOKMessage2("Tier 1 Badge", "Bought all the cars from tier 1", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
         }
      }
      else if (index == 1)
      {
         if (!UnlockBadgeForTier(2))
         {
            GuiManager.ShowOKMessage2("Tier 2 Badge", "Buy all the cars from tier 2", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
         }
         else
         {
            GuiManager.ShowOKMessage2("Tier 2 Badge", "Bought all the cars from tier 2", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
         }
      }
      else if (index == 2)
      {
         if (!UnlockBadgeForTier(3))
         {
            GuiManager.ShowOKMessage2("Tier 3 Badge", "Buy all the cars from tier 3", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
         }
         else
         {
            GuiManager.ShowOKMessage2("Tier 3 Badge", "Bought all the cars from tier 3", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
         }
      }
      else if (index == 3)
      {
         if (!UnlockBadgeForTier(4))
         {
            GuiManager.ShowOKMessage2("Tier 4 Badge", "Buy all the cars from tier 4", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
         }
         else
         {
            GuiManager.ShowOKMessage2("Tier 4 Badge", "Bought all the cars from tier 4", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
         }
      }
      else if (index == 4)
      {
         if (!UnlockBadgeForTier(5))
         {
            GuiManager.ShowOKMessage2("Tier 5 Badge", "Buy all the cars from tier 5", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
         }
         else
         {
            GuiManager.ShowOKMessage2("Tier 5 Badge", "Bought all the cars from tier 5", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
         }
      }
      else if (index == 5)
      {
         if (!UnlockBadgeForTier(6))
         {
            GuiManager.ShowOKMessage2("Tier 6 Badge", "Buy all the cars from tier 6", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
         }
         else
         {
            GuiManager.ShowOKMessage2("Tier 6 Badge", "Bought all the cars from tier 6", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
         }
      }
      else if (index == 6)
      {
         // Index 6 is the boss badge and index 7 the police badge, the reverse of the order in
         // which UnlockBadges checks them.
         if (!UnlockBadgeForBossCars())
         {
            GuiManager.ShowOKMessage2("Boss Badge", "Buy all boss cars", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
         }
         else
         {
            GuiManager.ShowOKMessage2("Boss Badge", "Bought all boss cars", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
         }
      }
      else if (index == 7)
      {
         if (!UnlockBadgeForPoliceCars())
         {
            GuiManager.ShowOKMessage2("Police Badge", "Buy all police cars", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
         }
         else
         {
            GuiManager.ShowOKMessage2("Police Badge", "Bought all police cars", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
         }
      }
   }
}
