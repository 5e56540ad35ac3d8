/*
 * Checks purchases, the trader bonus, the rewarded-video chest, and the one-time rewards for
 * rating and sharing. Store.Billing.PayNextPurchase decides whether the next purchase is paid;
 * otherwise the purchase is logged as cancelled in Output. Trading gives a named player the trade
 * pane unlocked with 25000 stone. Rewards are read from the save counts through Saver.
 */
using System;
using ChartboostSDK;
using UnityEngine;
using Xunit;

public class StoreTests
{
	// A named player who has unlocked the trade pane and opened it.
	static Play Trading()
	{
		var play = Play.Fresh();
		play.Named("Ada", "Rome");
		Saver.Set("Stone", 25000);
		play.Do("wait 1", "press paneSelect trade", "press GainedTradeUpgrade");
		Assert.True(Saver.GetBoolean("UnlockedTrade"));
		return play;
	}

	[Fact]
	public void UnpaidPurchaseAddsNoRubiesAndReleasesTheTrader()
	{
		var play = Play.Fresh();
		play.Named("Ada", "Rome");
		var shown = play.Do("press paneSelect trade", "press BuyRubies0");
		// The ruby row shows its price as listed by the store.
		Assert.Contains("Amount0: $0.99", shown);
		Assert.Contains("Store: rubies0 not paid (cancelled)", play.Output.ToString());
		Assert.Equal(0, Saver.GetInt("Currency"));
		// A cancelled purchase adds nothing and clears the trader hold.
		Assert.False((bool)play.Field("HoldTraderForIAP"));
	}

	[Fact]
	public void PaidPurchasesAddTheTunedRubiesAndBoosts()
	{
		var play = Trading();
		Store.Billing.PayNextPurchase = true;
		play.Do("press BuyRubies1");
		Assert.Equal(600, Saver.GetInt("Currency"));
		Store.Billing.PayNextPurchase = true;
		// The flag covers a single purchase: the boosts are paid for, giving 40 of each, but the
		// rubies after them are not, and the count stays at 600.
		play.Do("press BuyBoosts", "press BuyRubies0");
		for (int i = 0; i < 5; i++)
			Assert.Equal(40, Saver.GetInt("Boosts" + i));
		Assert.Equal(600, Saver.GetInt("Currency"));
	}

	[Fact]
	public void TraderBonusAppliesToAPurchaseWhileItStays()
	{
		var play = Trading();
		var shown = play.Do("press ForceTrader", "wait 1");
		Assert.True(play.Game.TradeTrader.activeSelf);
		int bonus = (int)play.Field("TraderBonus");
		Assert.Contains("TradeTraderBonusValue: +" + bonus + "%", shown);
		Store.Billing.PayNextPurchase = true;
		play.Do("press BuyRubies0");
		// The 200 rubies of row 0 grow by the bonus and are cut to a whole number; for example, a
		// bonus of 25 gives 250.
		Assert.Equal((int)(200 * (1 + bonus * 0.01f)), Saver.GetInt("Currency"));
	}

	[Fact]
	public void RewardedVideoOpensTheChestWithAnArtifactAndRubiesFirst()
	{
		var play = Play.Fresh();
		play.Named("Ada", "Rome");
		// After 20 seconds a rewarded video is cached.
		play.Do("wait 20");
		Assert.True(CBExternal.hasRewardedVideo(CBLocation.Quests));
		// The film reel drops under the camera; tapping it asks to watch.
		play.Game.StartCoroutine(play.Game.PickupCreate(play.Game.transform.position - new Vector3(0f, 4f, 0f), play.Game.VideoPickup, -7));
		Assert.Contains("PopupText: You found a film reel! View it to receive a special prize?", play.Do("wait 1", "tap", "wait 2"));
		Assert.Contains("opened: VideoChest", play.Do("press PopupYes"));
		Assert.Contains("closed: VideoChest", play.Do("tap"));
		Assert.Equal(1, Saver.GetInt("SeenVideoCrateBefore"));
		// The first chest marks the video crate as seen; a second video is cached so that the next
		// chest gives the artifact and the rubies.
		Chartboost.cacheRewardedVideo(CBLocation.Quests);
		play.Do("wait 2", "press VideoPopup true", "tap");
		Assert.True(Saver.GetBoolean("Vart") && Saver.GetBoolean("Vems"));
	}

	[Fact]
	public void NoCachedVideoOpensNoChest()
	{
		var play = Play.Fresh();
		play.Named("Ada", "Rome");
		// Right after naming no video is cached, so the prompt opens no chest.
		Assert.False(CBExternal.hasRewardedVideo(CBLocation.Quests));
		Assert.DoesNotContain("opened: VideoChest", play.Do("press VideoPopup true", "wait 1"));
	}

	[Fact]
	public void RatingAndSharingPayOnceAndOpenTheirPages()
	{
		var play = Play.Fresh();
		play.Named("Ada", "Rome");
		play.Do("press RateButtonPressed", "press RateButtonPressed", "press FacebookButtonPressed", "press FacebookButtonPressed",
			"press TwitterButtonPressed", "press TwitterButtonPressed");
		// Each button is pressed twice, and the three together add 30 rubies, so a second press
		// pays nothing.
		Assert.Equal(30, Saver.GetInt("Currency"));
		var output = play.Output.ToString();
		Assert.Contains("OpenURL: https://play.example.com/store/apps/details?id=com.example.exampleminer", output);
		Assert.Contains("OpenURL: http://facebook.com/", output);
		Assert.Contains("OpenURL: http://twitter.com/", output);
	}

	[Fact]
	public void RatingAgainAfterARestartPaysNothing()
	{
		var play = Play.Fresh();
		play.Named("Ada", "Rome");
		play.Do("press RatePopup true");
		Assert.Equal(20, Saver.GetInt("Currency"));
		play = play.Again();
		play.Do("wait 1", "press RateButtonPressed", "wait 1");
		// The rating reward is kept in the save, so rating again after the relaunch pays nothing.
		Assert.Equal(20, Saver.GetInt("Currency"));
	}
}
