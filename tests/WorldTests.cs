/*
 * Checks which level parts exist in which rows around the hero. A row is world y divided by Tile
 * and truncated, so y = 8.5 × 16 = 136 falls in row 8.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests {
	const float Tile = 16f;

	/// <summary>
	/// Gives the distinct rows, sorted, of every found component of type T, optionally filtered.
	/// </summary>
	static int[] Rows<T>(System.Func<T, bool> which = null) where T : Component {
		return UnityEngine.Object.FindObjectsOfType<T>().Where(which ?? (c => true))
			.Select(c => (int)(c.transform.position.y / Tile)).Distinct().OrderBy(r => r).ToArray();
	}

	[Fact]
	public void J3_RowsAndCloudsAppearAroundTheRisingBall() {
		GameObject hero = Game.Load("Bob");
		Assert.Equal(5, Rows<AbstractAttachable>().Max());
		hero.transform.position = new Vector3(0f, 8.5f * Tile, 0f);
		Game.Frames(1);

		// Raising the hero to row 8 must extend the parts up to row 13 after one frame.
		Assert.Equal(13, Rows<AbstractAttachable>().Concat(Rows<SpikeyScripture>()).Max());
		var clouds = UnityEngine.Object.FindObjectsOfType<UnpassableTile>();
		Assert.Contains(clouds, c => c.transform.position.y > 8f * Tile);
		Assert.All(clouds, c => Assert.Equal(4, c.GetComponentsInChildren<MeshFilter>().Length));
	}

	[Fact]
	public void EachHeightBandGetsItsOwnParts() {
		GameObject hero = Game.Load("Bob");
		hero.transform.position = new Vector3(0f, 18.5f * Tile, 0f);
		Game.Frames(1);

		int[] big = Rows<BoostingScripture>(b => b.boostForce > 20f);
		Assert.Equal(10, big.Min());
		// Boost forces of exactly 20 fall in neither group.
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 7, 8, 9 }, Rows<BoostingScripture>(b => b.boostForce < 20f));
		Assert.Equal(5, Rows<AbstractAttachable>(a => !(a is BoostingScripture)).Min());
		// Row 6 holds no attachable of any kind.
		Assert.DoesNotContain(6, Rows<AbstractAttachable>());
		Assert.Equal(6, Rows<SpikeyScripture>(s => !s.DieOnCollision).Min());
		Assert.Equal(new[] { 16, 17 }, Rows<MeteoriteSpawnification>());
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<MeteoriteScripture>());
	}
}
