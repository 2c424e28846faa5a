using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerLevelTests
{
	const string Spawn = "YTIIBRAnXCdJF14l", Loop = "YTIIBRAtXC9JHl8nQg==", Item = "YTIIBRAhRicEUkAnRScb", Stop = "YTYGAhA7QiMeUlUmV2IFHV84",
		CamBox = "cSoMEVtoUC0aAQ==", BridgeTag = "cDAAFVQt", Climb = "cSoMEVsPQC0cHFQ=", Done = "cS0EAlwtRidJHlU+Vy4=",
		Platform = "YTYGHFUFXTQM", Stone = "YTYGHFUOUy4FNl8/XA==", LoopLR = "YTIIBRAtXC9JHl8nQmIFF1Y8EjAAFVg8", Follow = "YTIIBRAtXC9JFF8kXi0eUkAnQQ==";

	static void Step() => PlayerLoop.Step(1 / 60f);

	static GameObject At(GameObject p, string tag) => Scene.Trigger(tag, p.transform.position.x, p.transform.position.y);

	static GameObject Hit(GameObject p, string tag)
	{
		GameObject t = At(p, tag);
		Step();
		return t;
	}

	static GameObject[] Clones(string name) => Probe.all.Where(g => g != null && g.name == name + "(Clone)").ToArray();

	static int Hash(GameObject p) => p.GetComponent<Animator>().stateHash;

	// A SuportPlayer box holding an S pickup at (x, y).
	static SuportPlayer SupBox(int type, float x, float y)
	{
		GameObject b = Scene.Make("Sup", x, y);
		b.SetActive(false);
		b.AddComponent<Animator>();
		b.AddComponent<SpriteRenderer>();
		Scene.Box(b, 0.5f, 0.5f, true);
		SuportPlayer s = b.AddComponent<SuportPlayer>();
		s.type = type;
		s.isBulletS = true;
		s.bulletS = Scene.PickupPrefab(4);
		b.SetActive(true);
		return s;
	}

	// Returns the pickups out of a box at (x, 0) after a player bullet hits it.
	static int ShootBox(int type, float x, bool open)
	{
		SuportPlayer s = SupBox(type, x, 0);
		Step();
		if (open)
			s.IsOpen();
		Scene.Trigger(Scene.TagBulletPlayer, x, 0);
		Step();
		return Scene.Active("Pickup4");
	}

	[Fact] // Level-1 spawn box, loop boxes, item power boxes, stop box
	public void Level1SpawnBoxes()
	{
		GameObject p = Scene.Level(1);
		Scene.capsule.AddComponent<Probe>();
		Step();
		GameObject box = Hit(p, Spawn);
		Assert.Equal(4.5f, Clones("Runner")[0].transform.position.x, 1);
		Assert.True(box == null);
		Hit(p, Loop);
		Assert.True(Scene.gpc.isSpawEnmLoopRight && Scene.gpc.numberPosRight == 1);
		Hit(p, Loop);
		Assert.Equal(2, Scene.gpc.numberPosRight);
		for (int i = 0; i < 4; i++)
			Hit(p, Item);
		GameObject[] caps = Clones("Capsule");
		Assert.Equal("RSRL", string.Concat(caps.Select(c => c.GetComponent<SpawItemPower>()).Select(s => s.isBulletR ? "R" : s.isBulletS ? "S" : s.isBulletL ? "L" : "?")));
		Assert.Equal(2, caps[3].transform.position.y, 0);
		Scene.gpc.isSpawEnmLoopLeft = true;
		Hit(p, Stop);
		Assert.False(Scene.gpc.isSpawEnmLoopRight || Scene.gpc.isSpawEnmLoopLeft);
	}

	[Theory] // loop box counter: 2nd box picks the right point by height, 3rd point 1, 4th ends the left loop
	[InlineData(1, 1f, 1, true)]
	[InlineData(2, -1f, 1, true)]
	[InlineData(3, -1f, 0, false)]
	public void LoopBoxCounter(int count, float y, int posRight, bool left)
	{
		GameObject p = Scene.Level(1);
		Step();
		GameContext.countTriggerBoxEnemyLoop = count;
		Scene.gpc.isSpawEnmLoopLeft = true;
		p.transform.position = new Vector3(-3, y, 0);
		Hit(p, Loop);
		Assert.Equal(posRight, Scene.gpc.numberPosRight);
		Assert.Equal(left, Scene.gpc.isSpawEnmLoopLeft);
	}

	[Fact] // Climb nudge, bridge pieces blown in turn, camera box (stick off), complete box stops the dying
	public void Level1StageBoxes()
	{
		GameObject p = Scene.Level(1);
		Step();
		Vector3 a = p.transform.position;
		Hit(p, Climb);
		Assert.Equal(a.x + 0.1f, p.transform.position.x, 3);
		Assert.Equal(a.y + 0.4f, p.transform.position.y, 1);
		Bridge b = At(p, BridgeTag).AddComponent<Bridge>();
		b.pieces = new[] { Scene.Make("B0", 0, -1.5f), Scene.Make("B1", 1, -1.5f) };
		b.effDestroy = Scene.effect;
		Step();
		Assert.True(b.pieces[0] == null && b.pieces[1] != null && Scene.Active("Effect") == 1);
		PlayerLoop.Run(0.35f);
		Assert.True(b.pieces[1] == null && Scene.Active("Effect") == 2);
		Hit(p, CamBox);
		float x = p.transform.position.x;
		Scene.joystick.axis = Vector2.right;
		PlayerLoop.Run(1.1f);
		Assert.Equal(x, p.transform.position.x, 3);
		Assert.Equal(Scene.cam.endPos, Scene.cam.transform.position);
		Hit(p, Scene.TagBox);
		Assert.True(GameContext.playerDie);
		Assert.Contains("US0EAlwtRidJHlU+Vy5FUl4tSjZJHlU+Vy5JHF8/", Scene.Log(() => Hit(p, Done)));
		PlayerLoop.Run(2);
		Assert.True(Scene.gm.lives == 3 && p != null);
	}

	[Fact] // Level-3 platform ride, spawn boxes, loop and follow-pos boxes, stop, power box, camera box
	public void Level3Boxes()
	{
		GameObject p = Scene.Level(3);
		GamePlayControl g = Scene.gpc;
		Step();
		GameObject plat = Hit(p, Platform);
		Assert.Same(plat.transform, p.transform.parent);
		plat.GetComponent<BoxCollider2D>().enabled = false;
		Step();
		Assert.True(p.transform.parent == null);
		for (int i = 0; i < 3; i++)
			Hit(p, Spawn);
		Assert.Equal(new[] { 3f, 3f, 1f }, Clones("Runner").Select(r => (float)System.Math.Round(r.transform.position.y)));
		Hit(p, LoopLR);
		Assert.True(g.isSpawEnmLoopLeftRight);
		Hit(p, Follow);
		Assert.True(g.isSpawEnmFollowPos && g.posSpawEnem == new Vector3(-4.6f, 36, 0));
		Hit(p, Follow);
		Hit(p, Follow);
		Assert.Equal(new Vector3(4.38f, 45, 0), g.posSpawEnem);
		Hit(p, Stop);
		Assert.False(g.isSpawEnmLoopLeftRight || g.isSpawEnmFollowPos);
		GameObject power = GamePlayControlMap3.Instance.bulletPower;
		power.SetActive(false);
		Hit(p, Item);
		Assert.True(power.activeSelf);
		Hit(p, CamBox);
		PlayerLoop.Run(1.1f);
		Assert.Equal(Scene.cam.endPosMap3, Scene.cam.transform.position);
	}

	[Theory] // A falling stone kills once spawn immortality is over; a resting one never
	[InlineData(true, 2.1f, true)]
	[InlineData(false, 2.1f, false)]
	[InlineData(true, 0f, false)]
	public void FallingStone(bool falling, float wait, bool dies)
	{
		GameObject p = Scene.Level(3);
		PlayerLoop.Run(wait + 0.05f);
		GameObject s = Scene.Make("Stone", p.transform.position.x, p.transform.position.y, Stone);
		s.SetActive(false);
		s.AddComponent<CircleCollider2D>().isTrigger = true;
		StoneFallingDown f = s.AddComponent<StoneFallingDown>();
		f.isFallingDown = falling;
		f.si = Scene.Child(s, "Shake", 0, 0).AddComponent<ShakeItem>();
		Assert.Contains("Coroutine 'YTYIAEQMVy4IC3YpXisHFXQnRSw=' couldn't be started!", Scene.Log(() => { s.SetActive(true); Step(); }));
		Assert.Equal(dies, GameContext.playerDie);
	}

	[Fact] // Immortal after spawning; death takes a life after 1.5 s, player back at the born point; then game over
	public void DeathAndRespawn()
	{
		GameObject p = Scene.Level(1, 2);
		Step();
		Hit(p, Scene.TagEnemy);
		Assert.False(GameContext.playerDie);
		PlayerLoop.Run(2.1f);
		Hit(p, Scene.TagEnemy);
		Assert.True(GameContext.playerDie);
		PlayerLoop.Run(1.4f);
		Assert.Equal(2, Scene.gm.lives);
		PlayerLoop.Run(0.15f);
		GameObject q = GameManager.staticPlayer;
		Assert.True(Scene.gm.lives == 1 && !GameContext.playerDie && p == null && Scene.joystick.enabled);
		Assert.Equal(-3, q.transform.position.x, 2);
		Hit(q, Scene.TagBox);
		PlayerLoop.Run(1.6f);
		Assert.True(GameContext.gameOver && GameManager.staticPlayer == null);
	}

	[Theory] // damage tags: the box tag kills even an immortal player, the other two only a mortal one
	[InlineData(Scene.TagBox, true)]
	[InlineData(Scene.TagBox, false)]
	[InlineData(Scene.TagBulletEnemy, true)]
	[InlineData(Scene.TagBulletEnemy, false)]
	[InlineData(Scene.TagEnemy, true)]
	[InlineData(Scene.TagEnemy, false)]
	public void DamageTags(string tag, bool immortal)
	{
		GameObject p = Scene.Level(1);
		PlayerLoop.Run(immortal ? 0.1f : 2.1f);
		Hit(p, tag);
		Assert.Equal(!immortal || tag == Scene.TagBox, GameContext.playerDie);
	}

	[Theory] // level-3 respawn: ground near in the camera band, edge offsets; else ray up at the player's x; else columns 1.6..9.6
	[InlineData(0f, -2f, 9.5f, -2f, 10.5f)]
	[InlineData(-3f, -4f, 9.5f, -3.5f, 10.5f)]
	[InlineData(3f, 4f, 9.5f, 3.8f, 10.5f)]
	[InlineData(-0.5f, 1.5f, 7.2f, -0.5f, 7.9f, -0.5f, 6.9f)]
	[InlineData(-4f, 4.6f, 8f, 4.4f, 9f)]
	[InlineData(-4f, 20f, 8f, 0f, 1f)]
	public void RespawnSearch(float px, float gx, float gy, float bx, float by, float hx = 99, float hy = 99)
	{
		GameObject p = Scene.Level(3);
		Step();
		Scene.cam.transform.position = new Vector3(0, 10, 0);
		p.transform.position = new Vector3(px, 10, 0);
		Scene.Solid(gx, gy, 0.5f, 0.2f);
		Scene.Solid(hx, hy, 0.5f, 0.2f);
		p.GetComponent<ControlPlayer>().PlayerDie();
		Assert.Equal(bx, Scene.gm.posPlayerBornMap3.x, 3);
		Assert.Equal(by, Scene.gm.posPlayerBornMap3.y, 3);
	}

	[Fact] // MoveToEndGame turns right to run; JumpToEndGame completes the level, walks on, rises (from the air)
	public void EndOfLevel()
	{
		GameObject p = Scene.Level(1);
		Scene.joystick.axis = Vector2.left;
		PlayerLoop.Run(0.1f);
		Scene.joystick.axis = Vector2.zero;
		PlayerLoop.Run(0.1f);
		ControlPlayer c = p.GetComponent<ControlPlayer>();
		c.MoveToEndGame();
		Assert.True(p.transform.localScale.x == 1 && Hash(p) == Animator.StringToHash("YDcH"));
		c.JumpToEndGame();
		Assert.True(GameContext.isCompleteLevel && Hash(p) == Animator.StringToHash("eDcEAg=="));
		float x = p.transform.position.x;
		PlayerLoop.Run(1);
		Assert.True(p.transform.position.x > x + 1);
		p.transform.position = new Vector3(x, 0, 0);
		Step();
		c.JumpToEndGame();
		PlayerLoop.Run(0.2f);
		Assert.True(p.transform.position.y > 0.5f);
	}

	[Fact] // The shot capsule drops its R pickup pushed left; the player's own bullet opens a SuportPlayer box, its pickup lands and stays, walking to it sets the weapon
	public void WeaponPickups()
	{
		GameObject p = Scene.Level(1);
		Scene.capsule.AddComponent<Probe>();
		Step();
		Hit(p, Item);
		Hit(Clones("Capsule")[0], Scene.TagBulletPlayer);
		Assert.True(Clones("Pickup1").Single().GetComponent<BulletExtra>().isForceLeft && Clones("Capsule").Length == 0);
		SupBox(2, 0, -1);
		ControlPlayer c = p.GetComponent<ControlPlayer>();
		c.isFire = true;
		Scene.joystick.axis = Vector2.right;
		PlayerLoop.Run(1.5f);
		c.isFire = false;
		Scene.joystick.axis = Vector2.zero;
		float x = Clones("Pickup4").Single().transform.position.x;
		PlayerLoop.Run(1);
		Assert.Equal(x, Clones("Pickup4")[0].transform.position.x);
		Scene.joystick.axis = Vector2.right;
		PlayerLoop.Run(3);
		Assert.True(GameContext.isBulletS && !GameContext.isBulletR && Clones("Pickup4").Length == 0);
	}

	[Theory] // SuportPlayer: type 2 releases on any hit, other types only once open (IsOpen)
	[InlineData(2, false, 1)]
	[InlineData(1, false, 0)]
	[InlineData(1, true, 1)]
	public void SupportBoxOpen(int type, bool open, int drops)
	{
		Scene.Level(1);
		Assert.Equal(drops, ShootBox(type, 6, open));
	}

	[Theory] // pickups: R adds to the weapon, M, L, S, F replace each other, B gives a long immortality
	[InlineData(1, "11001")]
	[InlineData(2, "01000")]
	[InlineData(3, "00100")]
	[InlineData(4, "00010")]
	[InlineData(5, "00001")]
	[InlineData(6, "01001")]
	public void PickupTypes(int type, string flags)
	{
		GameObject p = Scene.Level(1);
		Step();
		GameContext.isBulletM = GameContext.isBulletF = true;
		Object.Instantiate(Scene.pickups[type - 1], p.transform.position, Quaternion.identity);
		PlayerLoop.Run(2.5f);
		bool[] f = { GameContext.isBulletR, GameContext.isBulletM, GameContext.isBulletL, GameContext.isBulletS, GameContext.isBulletF };
		Assert.Equal(flags, string.Concat(f.Select(b => b ? "1" : "0")));
		Assert.Equal(type == 6, p.GetComponent<ControlPlayer>().isImmortal);
	}
}
