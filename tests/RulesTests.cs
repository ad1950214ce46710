using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RulesTests {
	[Fact]
	public void DamageModifierHasAFloorThenGrowsWithSpeed() {
		Assert.Equal(0.6f, Util.DamageModifier(0f));
		Assert.Equal(0.6f, Util.DamageModifier(10.4f));
		Assert.Equal(1f, Util.DamageModifier(new Vector2(0f, 16f)), 4);
		Assert.Equal(2f, Util.DamageModifier(30f), 4);
	}

	[Fact]
	public void AchievmentsAreEarnedInAnyOrderAndTheTextShowsLastAndNext() {
		Game.ResetMessages();
		var text = new GameObject("text").AddComponent<Text>();
		Messages.UpdateAchievmentText(text);
		Assert.Equal("☐ Attach a booster", text.text);

		var shield = new GameObject("shield").AddComponent<AbstractAttachable>();
		Messages.CheckAchievments(shield.gameObject, text);
		Assert.Equal("☑ Attach a shield\n☐ Attach a booster", text.text);

		var hero = new GameObject("hero").AddComponent<HeroicScripture>();
		var booster = new GameObject("booster").AddComponent<BoostingScripture>();
		booster.hero = hero;
		booster.boostForce = 25f;
		Messages.CheckAchievments(booster.gameObject, text);
		Assert.Equal("☑ Attach a super booster\n☐ Attach two different boosters", text.text);
	}
}
