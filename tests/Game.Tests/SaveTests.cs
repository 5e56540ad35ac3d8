// The save, text and tuning rules the jobs rest on, through the game's own calls.
using UnityEngine;
using Xunit;

/// <summary>
/// Starts a fresh game on an empty save, then checks saved values, the launch screen and block
/// toughness through the game's own calls.
/// </summary>
public class SaveTests
{
	[Fact]
	public void ATraderDelaySavedAsAFractionIsReadWhole()
	{
		var play = Play.Fresh();
		Saver.Set("UnlockedTrade", true);
		Saver.Set("delayMult", 2.5f);
		Assert.Contains("opened: TradeTrader", play.Do("wait 4"));
	}

	[Fact]
	public void TheBoostPackRowCarriesThePackSize()
	{
		Assert.Contains("PurchaseCenterTop: A PACK OF 40 BOOSTS.", Play.Fresh().Launched);
	}

	[Fact]
	public void ABlocksToughnessComesFromTheTunedScalarAndPower()
	{
		Play.Fresh();
		// Without at least one indexed type the loop below would check nothing and pass.
		Assert.Contains(Game.TypeDictionary.Values, type => type.Index >= 0);
		foreach (var type in Game.TypeDictionary.Values)
			if (type.Index >= 0)
				Assert.Equal(Mathf.Pow(type.Index + 1, 1.5f) * 2.2f, type.Toughness, 4);
	}
}
