using System;
using System.Linq;
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;
using Xunit;

public class LevelObjectTests
{
	static void Steps(int n) { for (int i = 0; i < n; i++) PlayerLoop.Step(1f / 60); }
	static GameObject Shot(float x, float y) => Scene.Trigger(Scene.TagBulletPlayer, x, y, 0.2f, 0.2f);
	static GameObject Sprite(string name, float x, float y) { GameObject g = Scene.Make(name, x, y); g.AddComponent<SpriteRenderer>(); return g; }
	static int Drops() => Enumerable.Range(1, 6).Sum(t => Scene.Active("Pickup" + t));
	static BulletExtra Drop(int t) => Probe.all.Where(g => g != null && g.name == "Pickup" + t + "(Clone)").Select(g => g.GetComponent<BulletExtra>()).SingleOrDefault();
	static Transform[] Points(GameObject g, int n) => Enumerable.Range(0, n).Select(i => Scene.Child(g, "P" + i, 1, i * 0.2f).transform).ToArray();

	static MoveToPos Patrol(GameObject parent, float x, float y, float l, float r)
	{
		GameObject g = Sprite("Patrol", x, y);
		if (parent != null) g.transform.parent = parent.transform;
		MoveToPos m = g.AddComponent<MoveToPos>();
		m.posLeft = Scene.Make("L", l, y).transform;
		m.posRight = Scene.Make("R", r, y).transform;
		return m;
	}

	// Patrols between its points; leaving view removes it (here its parent) only once the player is above its start y
	[Fact]
	public void MoveToPosPatrolsAndGoesOncePassed()
	{
		Scene.Level(1);
		MoveToPos a = Patrol(null, 0, 2, -1, 1), ahead = Patrol(null, 4, 2.5f, 3, 6);
		GameObject group = Scene.Make("Group", 0, 0);
		Patrol(group, 4, -2.5f, 3, 6);
		Steps(30);
		Assert.Equal(0.6f, a.transform.position.x, 3);
		Steps(90);
		Assert.Equal(-0.38f, a.transform.position.x, 3);
		Assert.True(group == null);
		Assert.True(ahead != null);
	}

	// Orbits until GetAngle reads 90, then stops nudged +0.13 and RotateAroundObj bobs 0.25 about its start
	[Fact]
	public void MoveAroundObjStopsAt90AndStartsRotateAroundObj()
	{
		Scene.Reset();
		GameObject o = Scene.Make("Orbiter", 1, 0);
		MoveAroundObj m = o.AddComponent<MoveAroundObj>();
		m.objToMoveAround = Scene.Make("Center", 0, 0).transform;
		m.getAngle = o.AddComponent<GetAngle>();
		m.speed = 0.5f;
		Transform other = Scene.Make("Other", 0, 0).AddComponent<RotateAroundObj>().transform;
		Steps(170);
		Assert.Equal(85f, m.getAngle.angle, 2);
		Assert.Equal(0f, other.position.y);
		Steps(20);
		Assert.True(RotateAroundObj.rotateNow);
		Assert.Equal(90, (int)m.getAngle.angle);
		Assert.InRange(o.transform.position.x, 0.12f, 0.131f);
		Assert.Equal(1f, o.transform.position.y, 3);
		float[] ys = Enumerable.Range(0, 120).Select(i => { Steps(1); return other.position.y; }).ToArray();
		Assert.InRange(ys.Min(), -0.25f, -0.2f);
		Assert.InRange(ys.Max(), 0.2f, 0.25f);
	}

	// The capsule's sine path: x advances 3/s bobbing 1.2 in y, or (isAxisY) y rises 1.5/s swaying 2 in x
	[Fact]
	public void MoveItemPowerFollowsSinePathOnXOrY()
	{
		Scene.Reset();
		Transform x = Scene.Make("X", 1, 1).AddComponent<MoveItemPower>().transform;
		MoveItemPower y = Scene.Make("Y", 1, 1).AddComponent<MoveItemPower>();
		y.isAxisY = true;
		PlayerLoop.Run(1);
		Assert.Equal(4f, x.position.x, 3);
		Assert.Equal(1 + 1.2f * Mathf.Sin(3.9f), x.position.y, 3);
		Assert.Equal(1 + 2 * Mathf.Sin(2.4f), y.transform.position.x, 3);
		Assert.Equal(2.5f, y.transform.position.y, 3);
	}

	// A player bullet kills the flying capsule, which drops the pickup of its flag, pushed left
	[Fact]
	public void CapsuleDropsItsPickupForcedLeft()
	{
		Scene.Level(1);
		Scene.gpc.SpawItemPowerBullet(5, 0);
		Shot(-4, 1);
		Steps(1);
		Assert.Equal(1, Drops());
		Assert.True(Drop(5).isForceLeft);
	}

	// The first set flag in the order R, M, S, L, F, B picks the pickup; none set: NullReferenceException
	[Theory]
	[InlineData("RMSLFB", 1)]
	[InlineData("MSLFB", 2)]
	[InlineData("SLFB", 4)]
	[InlineData("LFB", 3)]
	[InlineData("FB", 5)]
	[InlineData("B", 6)]
	[InlineData("", 0)]
	public void SpawItemPowerPicksFirstSetFlag(string flags, int type)
	{
		Scene.Level(1);
		SpawItemPower s = UnityEngine.Object.Instantiate(Scene.capsule).GetComponent<SpawItemPower>();
		s.isBulletR = flags.Contains('R'); s.isBulletM = flags.Contains('M'); s.isBulletS = flags.Contains('S');
		s.isBulletL = flags.Contains('L'); s.isBulletF = flags.Contains('F'); s.isBulletB = flags.Contains('B');
		s.itemIsForceLeft = true;
		if (type == 0)
			Assert.Throws<NullReferenceException>(s.SpawExtraBullet);
		else
		{
			s.SpawExtraBullet();
			Assert.Equal(1, Drops());
			Assert.True(Drop(type).isForceLeft);
		}
	}

	static SuportPlayer Box(int type, float x)
	{
		GameObject g = Sprite("Box", x, 0);
		g.AddComponent<Animator>();
		Scene.Box(g, 0.5f, 0.5f, true);
		SuportPlayer s = g.AddComponent<SuportPlayer>();
		s.type = type;
		s.isBulletM = true;
		s.bulletM = Scene.pickups[1];
		return s;
	}

	// SuportPlayer: type 2 releases on any hit, others only while open; forces by level, type and needAddForce; once only
	[Theory]
	[InlineData(1, 2, true, true, 200, 0, 0)]
	[InlineData(1, 1, false, true, 230, 0, 0)]
	[InlineData(1, 3, true, true, -1, 0, 0)]
	[InlineData(3, 3, false, true, 0, 50, 60)]
	[InlineData(1, 2, false, false, 0, 0, 100)]
	public void SuportBoxTypesAndForces(int level, int type, bool close, bool addForce, float force, float fx, float fy)
	{
		Scene.Level(level);
		SuportPlayer s = Box(type, 0);
		s._forceX = 50; s._forceY = 60; s.needAddForce = addForce;
		Steps(1);
		if (close) s.IsClose();
		Shot(0, 0); Steps(1);
		Shot(0, 0); Steps(1);
		Assert.Equal(force < 0 ? 0 : 1, Drops());
		if (force < 0) return;
		BulletExtra be = Drop(2);
		Assert.Equal(force, be.force);
		Assert.Equal(fx, be.forceX);
		Assert.Equal(fy, be.forceY);
	}

	// A seen type 1 box is removed when it leaves view; other types stay
	[Fact]
	public void SeenType1BoxGoesOnLeavingView()
	{
		Scene.Level(1);
		SuportPlayer a = Box(1, 0), b = Box(3, 1);
		Steps(1);
		a.transform.position = b.transform.position = new Vector3(10, 0, 0);
		Steps(1);
		Assert.True(a == null);
		Assert.True(b != null);
	}

	// A stone every 3 s while visible; leaving view removes the spawner only once the player is above it
	[Fact]
	public void SpawStoneSpawnsEvery3sAndGoesOncePassed()
	{
		Scene.Level(3);
		GameObject stone = Scene.Prefab("Stone");
		stone.AddComponent<Probe>();
		SpawStone a = Sprite("Spaw", 0, 2).AddComponent<SpawStone>(), b = Sprite("Spaw", 1, -2.5f).AddComponent<SpawStone>();
		a.stone = b.stone = stone;
		PlayerLoop.Run(0.5f);
		Assert.Equal(2, Scene.Active("Stone"));
		PlayerLoop.Run(3);
		Assert.Equal(4, Scene.Active("Stone"));
		a.transform.position = b.transform.position = new Vector3(10, 0, 0);
		PlayerLoop.Run(4);
		Assert.Equal(4, Scene.Active("Stone"));
		Assert.True(a != null);
		Assert.True(b == null);
	}

	static StoneFallingDown Rock()
	{
		GameObject r = Scene.Make("Rock", 0, 1);
		CircleCollider2D c = r.AddComponent<CircleCollider2D>();
		c.radius = 0.3f;
		c.isTrigger = true;
		StoneFallingDown s = r.AddComponent<StoneFallingDown>();
		GameObject sp = Scene.Child(r, "Sprite", 0, 0);
		sp.AddComponent<SpriteRenderer>();
		s.si = sp.AddComponent<ShakeItem>();
		s.effDestroy = Scene.effect;
		return s;
	}

	// The shake jitters x; the fall's hidden start is logged and the stone stays; the ground bounces it only while needTrigger
	[Fact]
	public void StoneShakesButHiddenFallNeverStarts()
	{
		Scene.Level(3);
		StoneFallingDown s = Rock();
		float lo = 9, hi = -9;
		string log = Scene.Log(() =>
		{
			for (int i = 0; i < 20; i++)
			{
				Steps(1);
				lo = Mathf.Min(lo, s.si.transform.position.x);
				hi = Mathf.Max(hi, s.si.transform.position.x);
			}
		});
		Assert.Contains("Coroutine 'YTYIAEQMVy4IC3YpXisHFXQnRSw=' couldn't be started!", log);
		Assert.InRange(lo, -0.03f, -0.01f);
		Assert.InRange(hi, 0.01f, 0.03f);
		PlayerLoop.Run(2);
		Assert.Equal(1f, s.transform.position.y);
		for (int i = 0; i < 2; i++)
		{
			s.isFallingDown = true;
			s.transform.position = new Vector3(0, -1.6f, 0); Steps(1);
			Assert.Equal(i == 1, s.isFallingDown);
			s.transform.position = new Vector3(0, 1, 0); Steps(1);
		}
	}

	// Six player-bullet hits leave the stone; the seventh gives 500 points and its effect and removes it
	[Fact]
	public void StoneDiesOnSeventhHit()
	{
		Scene.Level(3);
		StoneFallingDown s = Rock();
		for (int i = 0; i < 7; i++)
		{
			Assert.True(s != null);
			Assert.Equal(0, ScoreManager.current.score + Scene.Active("Effect"));
			GameObject b = Shot(0, 1); Steps(1);
			UnityEngine.Object.Destroy(b); Steps(1);
		}
		Assert.True(s == null);
		Assert.Equal(500, ScoreManager.current.score);
		Assert.Equal(1, Scene.Active("Effect"));
	}

	// Scales x and moves x by the screen aspect against 960x640
	[Fact]
	public void ScaleItemScalesByScreenAspect()
	{
		Scene.Reset();
		Screen.width = 1920; Screen.height = 1080;
		GameObject g = Scene.Make("Item", 1, 0);
		g.transform.localScale = new Vector3(1, 2, 1);
		g.AddComponent<ScaleItem>();
		Steps(1);
		const float r = 1228800f / 1036800f;
		Assert.Equal(2 * r, g.transform.localScale.x, 4);
		Assert.Equal(2f, g.transform.localScale.y);
		Assert.Equal(r, g.transform.localPosition.x, 4);
	}

	// SetAnimWater shows and hides its tilemap
	[Fact]
	public void SetAnimWaterShowsAndHidesTilemap()
	{
		Scene.Reset();
		GameObject g = Scene.Make("Water", 0, 0);
		Tilemap t = g.AddComponent<Tilemap>();
		SetAnimWater w = g.AddComponent<SetAnimWater>();
		Steps(1);
		w.EnableTileMap();
		Assert.True(t.IsVisible);
		w.DisableTileMap();
		Assert.False(t.IsVisible);
	}

	// SoundManager plays through PlaySound unless statesound is 1; muteSound stops it
	[Theory]
	[InlineData(0, true)]
	[InlineData(1, false)]
	[InlineData(2, true)]
	public void SoundPlaysUnlessStatesoundIs1(int state, bool plays)
	{
		Scene.Level(1);
		PlayerPrefs.SetInt("statesound", state);
		SoundManager.current.PlaySound(SoundManager.current.clipEnemyDie);
		Assert.Equal(plays, Scene.audio.isPlaying);
		Assert.Equal(plays ? "enemyDie" : null, Scene.audio.clip?.name);
		PlaySound.current.muteSound();
		Assert.False(Scene.audio.isPlaying);
	}

	// PlayerShooting fires one pooled M bullet from posBullet, or one from each point, at the player fire rate
	[Fact]
	public void PlayerShootingFiresPooledMBullets()
	{
		Scene.Level(1);
		PlayerShooting ps = Scene.Make("Shooter", 0, 0).AddComponent<PlayerShooting>();
		ps.objPool = Scene.pool;
		ps.posBullet = Scene.Child(ps.gameObject, "Pos", 1, -1).transform;
		ps.arrPosbullet = Points(ps.gameObject, 3);
		Steps(1);
		ps.Fire(); ps.Fire();
		Assert.Equal(1, Scene.Active("BulletM"));
		Assert.Equal(new Vector3(1, -1, 0), Probe.all.Single(g => g.activeInHierarchy && g.name == "BulletM(Clone)").transform.position);
		PlayerLoop.Run(0.35f);
		ps.Fire2();
		Assert.Equal(4, Scene.Active("BulletM"));
	}

	// F held plays the fire state and fires from each point (an empty pool stops the rest); release plays the other state
	[Fact]
	public void TestObjectPoolingFiresWhileFHeld()
	{
		Scene.Level(1, poolSize: 2);
		GameObject g = Scene.Make("Tester", 0, 0);
		Animator an = g.AddComponent<Animator>();
		TestObjectPooling t = g.AddComponent<TestObjectPooling>();
		t.objPool = Scene.pool;
		t.arrPosbullet = Points(g, 3);
		Input.SetKey(KeyCode.F, true);
		string log = Scene.Log(() => Steps(1));
		Assert.DoesNotContain("Exception", log);
		Assert.Equal(Animator.StringToHash("VCsbFw=="), an.stateHash);
		Assert.Equal(2, Scene.Active("BulletM"));
		Input.SetKey(KeyCode.F, false);
		Steps(1);
		Assert.Equal(Animator.StringToHash("WyYFFw=="), an.stateHash);
	}

	// Kills add up in the score; MinusLife respawns the player while lives remain, then the game is over
	[Fact]
	public void ScoreAddsUpAndLivesEndInGameOver()
	{
		GameObject p = Scene.Level(1, lives: 2);
		Scene.capsule.GetComponent<EnemyMap2>().score = 100;
		Scene.gpc.SpawItemPowerBullet(1, 0);
		Scene.gpc.SpawItemPowerBullet(1, 1);
		Shot(-4, 1); Shot(-4, 2);
		Steps(1);
		Assert.Equal(200, ScoreManager.current.score);
		GameContext.playerDie = true;
		Scene.joystick.enabled = false;
		Scene.gm.MinusLife();
		Assert.NotSame(p, GameManager.staticPlayer);
		Assert.Equal(new Vector3(-3, -1, 0), GameManager.staticPlayer.transform.position);
		Assert.False(GameContext.playerDie || GameContext.gameOver);
		Assert.True(Scene.joystick.enabled);
		Scene.gm.MinusLife();
		Assert.True(GameContext.gameOver);
	}
}
