using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class Player2Tests
{
	const float F = 1f / 60;
	static readonly Vector3 End = new Vector3(0, 1, 0);
	static int H(string s) => Animator.StringToHash(s);
	static ControlPlayer2 C(GameObject p) => p.GetComponent<ControlPlayer2>();
	static Bullet[] Shots(string n) => Probe.all.Where(g => g.activeInHierarchy && g.name == n + "(Clone)").Select(g => g.GetComponent<Bullet>()).ToArray();
	static void Near(Vector3 a, Vector3 b) => Assert.True((a - b).magnitude < 1e-4f, a + " != " + b);

	[Fact] // Right/left move, up shockwaves (no fire), climbs once the door falls, then next door and jump
	public void StickMovesShockwavesClimbs()
	{
		GameObject p = Scene.Level(2);
		Scene.map2.boxDestroyBulletBot = null;
		PlayerLoop.Run(2.1f);
		Assert.True(GameContext.isReady);
		Scene.joystick.axis = Vector2.right; PlayerLoop.Run(0.5f);
		float x = p.transform.position.x;
		Assert.True(x > 0.5f); Assert.Equal(1, p.transform.localScale.x);
		Scene.joystick.axis = Vector2.left; PlayerLoop.Run(0.5f);
		Assert.True(p.transform.position.x < x - 0.5f); Assert.Equal(-1, p.transform.localScale.x);
		Scene.joystick.axis = Vector2.zero; PlayerLoop.Run(0.5f);
		x = p.transform.position.x; PlayerLoop.Run(0.2f);
		Assert.Equal(x, p.transform.position.x, 3);
		Scene.joystick.axis = Vector2.up; C(p).isFire = true; Input.SetKey(KeyCode.A, true);
		PlayerLoop.Run(0.2f);
		Assert.Equal(H("YSoGEVs/UzQM"), p.GetComponent<Animator>().stateHash);
		Assert.Equal("electric", Scene.audio.clip.name); Assert.Equal(0, Scene.Active("Bullet"));
		C(p).isFire = false; Input.SetKey(KeyCode.A, false);
		int posted = 0;
		EventDispatcher.Instance.RegisterListener(EventID.OnDestroyObj, (c, o) => posted++);
		float y = p.transform.position.y;
		UnityEngine.Object.Destroy(Scene.map2.doors[0]); PlayerLoop.Step(F); PlayerLoop.Step(F);
		Assert.True(Scene.map2.isDoorDestroy && Scene.map2.playerJumpNow); Assert.Equal(1, posted);
		PlayerLoop.Step(F);
		Assert.True(C(p).ignoreMoveByCRC); Assert.True(p.transform.position.y > y);
		Assert.Equal(p.transform.position.y - 0.1f, Scene.map2.groudnPlayer1.transform.position.y, 4);
		PlayerLoop.Run(0.6f);
		Assert.Equal(2, Scene.map2.curDoor); Assert.False(GameContext.isReady); Assert.False(C(p).ignoreMoveByCRC);
		Assert.Equal(-1.95f, Scene.map2.groudnPlayer1.transform.position.y);
		Assert.Equal(H("eDcEAg=="), p.GetComponent<Animator>().stateHash);
		Scene.joystick.axis = Vector2.zero; PlayerLoop.Run(1f);
		Assert.Equal(-1.95f, p.transform.position.y, 3);
	}

	[Theory] // 45..130 moves right, -130..-45 left; up and down do not move sideways
	[InlineData(50, 1)] [InlineData(125, 1)] [InlineData(-50, -1)] [InlineData(-125, -1)]
	[InlineData(40, 0)] [InlineData(-40, 0)] [InlineData(135, 0)] [InlineData(-135, 0)]
	public void StickAngles(float deg, int dir)
	{
		GameObject p = Scene.Level(2);
		PlayerLoop.Run(0.5f);
		Scene.joystick.axis = new Vector2(MathF.Sin(deg * Mathf.Deg2Rad), MathF.Cos(deg * Mathf.Deg2Rad));
		PlayerLoop.Run(0.5f);
		Assert.Equal(dir, Math.Sign(MathF.Round(p.transform.position.x, 3)));
	}

	[Fact] // Idle fire sends one pooled bullet from posBullet toward the corridor's end at speed 5
	public void FireAimsAtCorridorEnd()
	{
		GameObject p = Scene.Level(2);
		PlayerLoop.Run(0.5f);
		C(p).isFire = true;
		PlayerLoop.Step(F);
		Bullet b = Assert.Single(Shots("Bullet"));
		Near((End - C(p).posBullet.position).normalized, b.vectorMove);
		Assert.Equal(5, b.speed); Assert.Equal("fire", Scene.audio.clip.name);
	}

	[Fact] // Held fire shoots once per fireRatePlayer though idle Update calls Fire twice a frame
	public void FireRate()
	{
		GameObject p = Scene.Level(2);
		PlayerLoop.Run(0.5f);
		C(p).isFire = true;
		PlayerLoop.Step(F); PlayerLoop.Run(0.25f);
		Assert.Equal(1, Scene.Active("Bullet"));
		PlayerLoop.Run(0.1f);
		Assert.Equal(2, Scene.Active("Bullet"));
	}

	[Theory] // Firing from an empty pool is ignored, the S spread too
	[InlineData(false, "fire")] [InlineData(true, "fireS")]
	public void FireFromEmptyPool(bool s, string clip)
	{
		GameObject p = Scene.Level(2, 3, 0);
		PlayerLoop.Run(0.5f);
		GameContext.isBulletS = s; C(p).isFire = true;
		Assert.DoesNotContain("Exception", Scene.Log(() => PlayerLoop.Run(0.5f)));
		Assert.Equal(clip, Scene.audio.clip.name);
	}

	[Fact] // At door 6 bullets fly straight up at the prefab's speed
	public void FireUpAtDoor6()
	{
		GameObject p = Scene.Level(2);
		Scene.map2.curDoor = 6;
		PlayerLoop.Run(0.5f);
		C(p).isFire = true;
		PlayerLoop.Step(F);
		Bullet b = Assert.Single(Shots("Bullet"));
		Near(Vector3.up, b.vectorMove); Assert.Equal(6, b.speed);
	}

	[Fact] // S fires one M bullet per spread point, with its rotation, aimed from posBulletS
	public void SpreadS()
	{
		GameObject p = Scene.Level(2);
		PlayerLoop.Run(0.5f);
		GameContext.isBulletS = C(p).isFire = true;
		PlayerLoop.Step(F);
		Bullet[] s = Shots("BulletM");
		Assert.Equal(new[] { 0f, 15f, 345f }, s.Select(b => MathF.Round(b.transform.eulerAngles.z)).OrderBy(z => z));
		foreach (Bullet b in s)
		{
			Near((End - C(p).posBulletS.position).normalized, b.vectorMove); Assert.Equal(5, b.speed);
		}
		Assert.Equal("fireS", Scene.audio.clip.name);
	}

	[Theory] // L sets its rate (0.3 with R, else 0.4), then its hidden coroutine stops it: no L bullet
	[InlineData(false, 0.4f)] [InlineData(true, 0.3f)]
	public void FireLHidden(bool r, float rate)
	{
		GameObject p = Scene.Level(2);
		PlayerLoop.Run(0.5f);
		GameContext.isBulletL = C(p).isFire = true; GameContext.isBulletR = r; GameContext.fireRatePlayer = 1;
		Assert.Contains("Coroutine 'YTIIBXI9Xi4MBnw=' couldn't be started!", Scene.Log(() => PlayerLoop.Step(F)));
		Assert.Equal(0, Scene.Active("BulletL")); Assert.Equal(rate, GameContext.fireRatePlayer);
		Assert.Equal("fireL", Scene.audio.clip.name);
	}

	[Fact] // An enemy bullet kills; the teardown's hidden name stops it: no life taken, no respawn
	public void EnemyBulletKills()
	{
		GameObject p = Scene.Level(2);
		PlayerLoop.Run(2.1f);
		Scene.Trigger(Scene.TagBulletEnemy, p.transform.position.x, p.transform.position.y);
		Assert.Contains("Coroutine 'dicFE0kMWyc=' couldn't be started!", Scene.Log(() => PlayerLoop.Step(F)));
		Assert.True(GameContext.playerDie); Assert.False(GameContext.isReady); Assert.False(Scene.joystick.enabled);
		Assert.Equal(H("disM"), p.GetComponent<Animator>().stateHash); Assert.Equal("die", Scene.audio.clip.name);
		PlayerLoop.Run(3);
		Assert.Equal(3, Scene.gm.lives); Assert.True(p != null); Assert.Same(p, GameManager.staticPlayer);
	}

	[Theory] // Lying (stick down) or jumping (A) dodges before door 6; door 6 always kills; immortal the first 2 s
	[InlineData(1, 1, 2.1f, false)] [InlineData(2, 1, 2.1f, false)]
	[InlineData(1, 6, 2.1f, true)] [InlineData(2, 6, 2.1f, true)] [InlineData(0, 1, 1f, false)]
	public void DeathRule(int pose, int door, float wait, bool dies)
	{
		GameObject p = Scene.Level(2);
		Scene.map2.curDoor = door;
		PlayerLoop.Run(wait);
		if (pose == 1) Scene.joystick.axis = Vector2.down;
		Input.SetKey(KeyCode.A, pose == 2);
		PlayerLoop.Run(0.1f);
		Scene.Trigger(Scene.TagBulletEnemy, p.transform.position.x, p.transform.position.y);
		PlayerLoop.Step(F);
		Assert.Equal(dies, GameContext.playerDie);
	}

	[Fact] // The last door won: walk left to x -2.9, climb to y 2 (hidden line printed), padle shown
	public void WinWalksAndClimbs()
	{
		GameObject p = Scene.Level(2);
		Scene.map2.curDoor = 6;
		PlayerLoop.Run(0.5f);
		UnityEngine.Object.Destroy(Scene.map2.doors[5]);
		PlayerLoop.Run(1);
		Assert.True(GameContext.gameWin); Assert.False(Scene.joystick.enabled);
		Assert.Equal(-1, p.transform.localScale.x); Assert.False(Scene.map2.padle.activeSelf);
		PlayerLoop.Run(1.2f);
		Assert.Equal(-2.9f, p.transform.position.x);
		string log = Scene.Log(() => PlayerLoop.Run(2.5f));
		Assert.Equal(2f, p.transform.position.y); Assert.Equal(1, p.transform.localScale.x);
		Assert.True(Scene.map2.padle.activeSelf); Assert.Contains("XCcRBhAkVzQMHhAmXTU=", log);
	}
}
