using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerMoveFireTests
{
	const string Idle = "YTYIHFQXeyYFFw==";
	static readonly string[] Pools = { "Bullet", "BulletM", "BulletL", "BulletF" };

	static int H(string s) => Animator.StringToHash(s);
	static void Run(float s) => PlayerLoop.Run(s);
	static void Step() => PlayerLoop.Step(1f / 60);
	static int State(GameObject p) => p.GetComponent<Animator>().stateHash;
	static Vector3 Pos(GameObject p) => p.transform.position;

	static ControlPlayer Start()
	{
		GameObject p = Scene.Level(1);
		Run(0.2f);
		return p.GetComponent<ControlPlayer>();
	}

	static void Stick(float deg)
	{
		float r = deg * MathF.PI / 180;
		Scene.joystick.axis = new Vector2(MathF.Sin(r), MathF.Cos(r));
	}

	static Vector3 Shot(string name)
	{
		Bullet b = Probe.all.Last(g => g.activeInHierarchy && g.name == name + "(Clone)").GetComponent<Bullet>();
		return b.vectorMove * Math.Sign(b.speed);
	}

	// The stick moves and faces the player; releasing it stops him on the ground.
	[Fact]
	public void StickMovesFacesAndReleaseStops()
	{
		GameObject p = Start().gameObject;
		float x0 = Pos(p).x;
		Stick(90); Run(0.5f);
		float x1 = Pos(p).x;
		Assert.True(x1 > x0 + 0.5f);
		Assert.Equal(1, p.transform.localScale.x);
		Stick(-90); Run(0.5f);
		Assert.True(Pos(p).x < x1);
		Assert.Equal(-1, p.transform.localScale.x);
		Scene.joystick.axis = Vector2.zero; Run(0.5f);
		float x2 = Pos(p).x; Run(0.5f);
		Assert.Equal(x2, Pos(p).x, 3);
		Assert.Equal(H(Idle), State(p));
	}

	// Stick ranges: each moves, faces and poses its way; the exact boundary angles change nothing.
	[Theory]
	[InlineData(45, 1, "YTYIHFQXVCsbF28rXTAHF0I=")]
	[InlineData(90, 1, "YDcH")]
	[InlineData(135, 1, "YDcHLVYhQCc2Fl8/XA==")]
	[InlineData(170, 0, "fisMLVksXic=")]
	[InlineData(-170, 0, "fisMLVksXic=")]
	[InlineData(-135, -1, "YDcHLVYhQCc2EV86XCcbLVQnRSw2HlUuRg==")]
	[InlineData(-90, -1, "YDcH")]
	[InlineData(-45, -1, "YTYIHFQXVCsbF28rXTAHF0IXXicPBg==")]
	[InlineData(0, 0, "YTYIHFQXRzI2G1QkVw==")]
	[InlineData(25, 0, Idle)]
	[InlineData(70, 0, Idle)]
	[InlineData(115, 0, Idle)]
	[InlineData(150, 0, Idle)]
	[InlineData(-150, 0, Idle)]
	[InlineData(-115, 0, Idle)]
	[InlineData(-70, 0, Idle)]
	[InlineData(-25, 0, Idle)]
	public void StickRanges(float deg, int dir, string state)
	{
		GameObject p = Start().gameObject;
		float x = Pos(p).x;
		Stick(deg); Run(0.3f);
		Assert.Equal(dir, Math.Sign(Math.Round(Pos(p).x - x, 2)));
		Assert.Equal(dir < 0 ? -1 : 1, p.transform.localScale.x);
		Assert.Equal(H(state), State(p));
	}

	// Left arrow with S moves and fires left, up with S fires up, A jumps.
	[Fact]
	public void KeyboardMovesAimsFiresAndJumps()
	{
		GameObject p = Start().gameObject;
		float x = Pos(p).x;
		Input.SetKey(KeyCode.LeftArrow, true); Input.SetKey(KeyCode.S, true); Run(0.15f);
		Assert.True(Pos(p).x < x - 0.1f);
		Assert.Equal(new Vector3(-1, 0, 0), Shot("Bullet"));
		Input.SetKey(KeyCode.LeftArrow, false); Input.SetKey(KeyCode.UpArrow, true); Run(0.4f);
		Assert.Equal(new Vector3(0, 1, 0), Shot("Bullet"));
		Input.SetKey(KeyCode.UpArrow, false); Input.SetKey(KeyCode.S, false); Input.SetKey(KeyCode.A, true); Run(0.3f);
		Assert.True(Pos(p).y > 0);
	}

	// A jump lands with its sound; lying plus jump drops through a one-way platform.
	[Fact]
	public void JumpLandsAndLyingDropsThroughOneWay()
	{
		ControlPlayer c = Start();
		GameObject p = c.gameObject;
		Scene.audio.clip = null;
		c.needJump = true; Step(); c.DisableJump();
		float top = 0;
		for (int i = 0; i < 90; i++) { Step(); top = Math.Max(top, Pos(p).y); }
		Assert.True(top > 1);
		Assert.Equal(-1, Pos(p).y, 2);
		Assert.Equal("ground", Scene.audio.clip.name);
		Scene.Solid(-3, 0.9f, 2, 0.2f, Scene.OneWay);
		p.transform.position = new Vector3(-3, 1.5f, 0); Run(0.3f);
		Assert.Equal(1.5f, Pos(p).y, 2);
		Stick(180); c.needJump = true; Run(1);
		Assert.Equal(-1, Pos(p).y, 2);
	}

	// Each weapon takes its bullets from its own pool, with its sound.
	[Theory]
	[InlineData(1, "Bullet", 1, "fire")]
	[InlineData(2, "BulletM", 1, "fire")]
	[InlineData(5, "BulletF", 1, "fireL")]
	[InlineData(4, "BulletM", 3, "fireS")]
	public void WeaponsFireFromTheirPools(int w, string name, int count, string clip)
	{
		ControlPlayer c = Start();
		GameContext.isBulletM = w == 2; GameContext.isBulletS = w == 4; GameContext.isBulletF = w == 5;
		c.isFire = true; Stick(90); Step();
		Assert.Equal(count, Scene.Active(name));
		Assert.Equal(count, Pools.Sum(Scene.Active));
		Assert.Equal(clip, Scene.audio.clip.name);
	}

	// The L shot sets its rate and stops at its hidden coroutine; no L bullet comes out.
	[Theory]
	[InlineData(false, 0.4f)]
	[InlineData(true, 0.25f)]
	public void LStopsAtHiddenCoroutine(bool r, float rate)
	{
		ControlPlayer c = Start();
		GameContext.isBulletL = true; GameContext.isBulletR = r; c.isFire = true;
		string log = Scene.Log(() => { Stick(90); Step(); });
		Assert.Contains("Coroutine 'YTIIBXI9Xi4MBnw=' couldn't be started!", log);
		Assert.Equal(0, Pools.Sum(Scene.Active));
		Assert.Equal(rate, GameContext.fireRatePlayer);
		Assert.Equal("fireL", Scene.audio.clip.name);
	}

	// Aim by the flags: up and facing left on the ground; diagonals, down and left in the air.
	[Theory]
	[InlineData(0, false, 0, 1)]
	[InlineData(-90, false, -1, 0)]
	[InlineData(45, true, 1, 1.2f)]
	[InlineData(-45, true, -1, 1.2f)]
	[InlineData(-135, true, -1, -1.2f)]
	[InlineData(135, true, 1, -1.2f)]
	[InlineData(170, true, 0, -1)]
	[InlineData(-90, true, -1, 0)]
	public void FireAimsByFlags(float deg, bool air, float x, float y)
	{
		ControlPlayer c = Start();
		if (air) { c.needJump = true; Run(0.1f); }
		c.isFire = true; Stick(deg); Step();
		Assert.Equal(new Vector3(x, y, 0), Shot("Bullet"));
	}

	// Fire rate: no second shot before fireRatePlayer has passed; an empty pool is harmless.
	[Fact]
	public void FireRateAndEmptyPool()
	{
		GameObject p = Scene.Level(1, poolSize: 2); Run(0.2f);
		p.GetComponent<ControlPlayer>().isFire = true;
		Stick(90); Step();
		Run(0.28f);
		Assert.Equal(1, Scene.Active("Bullet"));
		Run(0.05f);
		Assert.Equal(2, Scene.Active("Bullet"));
		string log = Scene.Log(() => Run(0.4f));
		Assert.Equal(2, Scene.Active("Bullet"));
		Assert.DoesNotContain("Exception", log);
		GameContext.isBulletS = true;
		log = Scene.Log(() => Run(0.4f));
		Assert.Equal(2, Scene.Active("BulletM"));
		Assert.DoesNotContain("Exception", log);
	}

	// Water swims, down dives (enemy bullets and keyboard left ignored), leaving water ends it.
	[Fact]
	public void WaterSwimDiveAndLeave()
	{
		GameObject p = Start().gameObject;
		Scene.Trigger(Scene.TagWater, -3, -1, 2, 2);
		Run(2.5f);
		Assert.Equal(H("YTUAHw=="), State(p));
		Stick(180); Input.SetKey(KeyCode.LeftArrow, true); Run(0.1f);
		float x = Pos(p).x;
		Scene.Trigger(Scene.TagBulletEnemy, x, -1, 0.2f, 0.2f);
		Run(0.3f);
		Assert.Equal(H("YTUAH28kUyw="), State(p));
		Assert.Equal(x, Pos(p).x, 3);
		Assert.False(GameContext.playerDie);
		Input.SetKey(KeyCode.LeftArrow, false); Stick(90); Run(1);
		Assert.True(Pos(p).x > -1.7f);
		Assert.Equal(H("YDcH"), State(p));
	}

	// An up diagonal in water ends the dive, so an enemy bullet kills again.
	[Theory]
	[InlineData(45)]
	[InlineData(-45)]
	public void WaterUpDiagonalEndsDive(float deg)
	{
		GameObject p = Start().gameObject;
		Scene.Trigger(Scene.TagWater, -3, -1, 6, 2);
		Run(2.5f);
		Stick(180); Run(0.1f);
		Stick(deg); Run(0.1f);
		Scene.Trigger(Scene.TagBulletEnemy, Pos(p).x, -1, 0.2f, 0.2f);
		Run(0.1f);
		Assert.True(GameContext.playerDie);
	}

	// A bullet fired left twice from the same pool still flies left.
	[Fact]
	public void ReusedBulletFiredLeftStillFliesLeft()
	{
		GameObject p = Scene.Level(1, poolSize: 1); Run(0.2f);
		Scene.Trigger(Scene.TagWater, -3, -1, 4, 2); Step();
		p.GetComponent<ControlPlayer>().isFire = true; Stick(-90); Step();
		Assert.Equal(new Vector3(-1, 0, 0), Shot("Bullet"));
		Run(0.25f);
		Assert.Equal(0, Scene.Active("Bullet"));
		Run(0.1f);
		Assert.Equal(1, Scene.Active("Bullet"));
		Assert.Equal(new Vector3(-1, 0, 0), Shot("Bullet"));
	}
}
