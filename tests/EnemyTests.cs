/*
 * Tests enemy behaviours by building objects in a level with Scene.Level, adding enemies through
 * builder helpers, stepping a simulated player loop, and then checking positions, Animator state
 * hashes, the score, spawned clones and logged coroutine errors. The builders make each object
 * inactive, set its component fields, and only then activate it. Step advances fixed frames of
 * 1/60 s, and R runs whole seconds. On finds results by clone name in Probe.all, and Score reads
 * ScoreManager.current, so every test starts with Scene.Level to reset that shared state.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EnemyTests
{
	/// <summary>
	/// Trigger tags that Leave and RunnerBounds pass to Scene.Trigger: BL and BR go with EnemyMap2,
	/// and RL and RR go with runners and nup shooters.
	/// </summary>
	const string BL = "UC0RAFkvWi8IAgI=", BR = "UC0RHlUuRi8IAgI=", RL = "cC0cHFQpQDs=", RR = "cC0cHFQpQDtJAFkvWjY=";
	static int H(string s) => Animator.StringToHash(s);
	/// <summary>
	/// Builds the exact log text that the tests search for, so the coroutine name passed in must
	/// match the one in the log character for character.
	/// </summary>
	static string Err(string n) => "Coroutine '" + n + "' couldn't be started!";
	/// <summary>
	/// Matches only objects that are active in the hierarchy and named with the "(Clone)" suffix,
	/// so deactivated pooled objects are not counted.
	/// </summary>
	static List<GameObject> On(string n) => Probe.all.FindAll(g => g.activeInHierarchy && g.name == n + "(Clone)");
	static void R(float t) => PlayerLoop.Run(t);
	/// <summary>
	/// Reads the Animator's stateHash, which tests compare with H of a state name, or with 0 when
	/// no state has been played.
	/// </summary>
	static int S(Component c) => c.GetComponent<Animator>().stateHash;
	static int Score => ScoreManager.current.score;
	static Vector3 V(GameObject g) => g.GetComponent<BulletEnemy>().vectorMove;
	static float Z(GameObject g) => g.transform.localRotation.eulerAngles.z;
	/// <summary>
	/// Each frame is 1/60 s, so Step(3) advances 0.05 s of game time.
	/// </summary>
	static void Step(int n = 1) { for (int i = 0; i < n; i++) PlayerLoop.Step(1f / 60); }

	/// <summary>
	/// Unity runs Awake and OnEnable only when SetActive(true) is called, so callers set the enemy
	/// fields first. Passing box 0 skips the trigger collider, as the arm and bomb builders do.
	/// </summary>
	static GameObject Held(string name, float x, float y, float box = .5f)
	{
		GameObject g = Scene.Make(name, x, y);
		g.SetActive(false);
		g.AddComponent<SpriteRenderer>(); g.AddComponent<Animator>();
		if (box > 0) Scene.Box(g, box, box, true);
		return g;
	}

	// Leaves a bound: a tagged trigger over each, then gone
	static void Leave(string tag, params Component[] cs)
	{
		// One trigger is placed at each component's current position. The first Step delivers the
		// trigger entry, and deactivating the triggers before the second Step delivers the exit.
		List<GameObject> ts = new List<GameObject>();
		foreach (Component c in cs) ts.Add(Scene.Trigger(tag, c.transform.position.x, c.transform.position.y));
		Step(); ts.ForEach(t => t.SetActive(false)); Step();
	}

	// A pooled player bullet over the target for a frame
	static GameObject Hit(GameObject target)
	{
		// The bullet is positioned before it is activated, so the next physics step sees it over
		// the target. It is returned so callers can check whether the hit deactivated it.
		GameObject b = Scene.pool.GetPooledBullet(1);
		b.transform.position = target.transform.position;
		b.SetActive(true); Step();
		return b;
	}

	static GameObject Run(float x, float y) => (GameObject)Object.Instantiate(Scene.runner, new Vector3(x, y, 0), Quaternion.identity);

	static EnemyMap2 E2(int type, float x, float y, bool left = false, bool bomb = false)
	{
		GameObject g = Held("E2", x, y);
		// The body is kinematic by default. EnemyMap2Hidden turns this off, along with the
		// trigger, so that its type 1 enemy falls.
		g.AddComponent<Rigidbody2D>().isKinematic = true;
		EnemyMap2 e = g.AddComponent<EnemyMap2>();
		// A score of 10 per kill is what the tests add up: three kills give 30.
		e.typeEnemy = type; e.isLeft = left; e.isBomb = bomb; e.score = 10; e.effDestroy = Scene.effect;
		g.SetActive(true);
		return e;
	}

	static EnemyMap3 Turret(float x)
	{
		GameObject g = Held("Turret", x, 0);
		EnemyMap3 t = g.AddComponent<EnemyMap3>();
		t.score = 5; t.effDie = Scene.effect;
		// The gun sits 0.3 left of the turret and the lane sits 1 below it. The turret test
		// expects the bullet's posY and its y to be -1.
		t.posBullet = Scene.Child(g, "Gun", -.3f, 0).transform;
		t.posBulletMove = Scene.Child(g, "Lane", 0, -1).transform;
		// The Probe component makes each B3 clone visible to On.
		GameObject b = t.bullet = Scene.Prefab("B3");
		b.AddComponent<SpriteRenderer>(); b.AddComponent<Probe>(); b.AddComponent<BulletEnemyMap3>();
		g.SetActive(true);
		return t;
	}

	static EnemyNupShooting Nup(int type, float x, float y, bool check = false)
	{
		GameObject g = Held("Nup", x, y);
		EnemyNupShooting n = g.AddComponent<EnemyNupShooting>();
		// needCheck is what KillStates cases 3 and 4 use to make the kill depend on isReady.
		n.typeEnem = type; n.needCheck = check; n.score = 7; n.effDestroy = Scene.effect;
		n.posBullet = Scene.Child(g, "Gun", 0, 0).transform;
		g.SetActive(true);
		return n;
	}

	static MoveFollowTransform Roller(float y, float speed)
	{
		GameObject g = Held("Roll", 0, y);
		MoveFollowTransform m = g.AddComponent<MoveFollowTransform>();
		// RollerBands and RollerTouch pass a speed of 0, so the roller stays at its starting
		// height band.
		m.posToveMove = Vector3.down; m.speed = speed; m.effDestroy = Scene.effect;
		g.SetActive(true);
		return m;
	}

	[Fact] // Type 2 runs, type 8 aims once its bound is left, a bomber drops bombs, a player bullet kills
	public void EnemyMap2RunsAimsBombsAndDies()
	{
		GameObject p = Scene.Level(1);
		// The aiming enemy is type 8 with isLeft set, which is why it is made to leave the BL
		// bound.
		EnemyMap2 run = E2(2, 3, 2), aim = E2(8, 2, 0, true), bomb = E2(3, -1, 2, false, true);
		Leave(BL, aim);
		Leave(BR, bomb);
		Vector3 dir = (p.transform.position - aim.transform.position).normalized;
		Assert.Equal(dir, V(On("BulletEnemy")[0]));
		// Starting at x 3, the runner ends between 1.85 and 2.0 after 1.05 s, moving left with
		// localScale x of -1.
		R(1.05f);
		Assert.InRange(run.transform.position.x, 1.85f, 2.0f);
		Assert.Equal(-1, run.transform.localScale.x);
		Assert.Single(On("BulletEnemy"));
		Assert.Equal(2, On("Bomb").Count);
		Hit(aim.gameObject);
		// Unity's overloaded == reports a destroyed object as null.
		Assert.True(aim == null);
		Assert.Equal(10, Score);
		Assert.True(Scene.audio.isPlaying && Scene.audio.clip == SoundManager.current.clipEnemyDie);
		Assert.Single(On("Effect"));
	}

	[Fact] // Type 7 (Start) and type 1 (landing) stop at their hidden coroutines
	public void EnemyMap2Hidden()
	{
		Scene.Level(1);
		EnemyMap2 e7 = E2(7, 0, 2), e1 = E2(1, 2, 0);
		e1.GetComponent<Rigidbody2D>().isKinematic = e1.GetComponent<BoxCollider2D>().isTrigger = false;
		string log = Scene.Log(() => R(2));
		Assert.Contains(Err("dywMH0kaRyxe"), log);
		Assert.Contains(Err("eDcEAg=="), log);
		Assert.Equal(0, e7.transform.position.x);
		// e1 drops from y 0 to -1.25, and its state hash stays 0 because its coroutine never
		// starts.
		Assert.Equal(-1.25f, e1.transform.position.y, 3);
		Assert.Equal(0, S(e1));
	}

	[Fact] // A power capsule hit by a player bullet drops its pickup pushed left
	public void EnemyMap2PowerUp()
	{
		Scene.Level(1);
		Scene.pickups[1].GetComponent<BulletExtra>().force = 100;
		Scene.capsule.AddComponent<Probe>();
		Scene.gpc.SpawItemPowerBullet(2, 0);
		// The first Step lets the capsule appear. The Step after the hit lets the pickup spawn.
		Step(); Hit(On("Capsule")[0]); Step();
		GameObject pick = On("Pickup2")[0];
		Assert.True(pick.GetComponent<BulletExtra>().isForceLeft);
		Assert.True(pick.GetComponent<Rigidbody2D>().velocity.x < 0);
	}

	[Fact] // OnDestroyObj kills every EnemyMap2, skipping one already destroyed
	public void EnemyMap2DestroyAll()
	{
		Scene.Level(1);
		EnemyMap2[] es = { E2(3, -1, 1), E2(3, 1, 1), E2(3, 3, 1) };
		Step();
		// es[0] is killed by the hit before the event is posted. A score of 30 and three effects
		// show that it is not counted a second time.
		Hit(es[0].gameObject);
		EventDispatcher.Instance.PostEvent(EventID.OnDestroyObj);
		Step();
		Assert.All(es, e => Assert.True(e == null));
		Assert.Equal(30, Score);
		Assert.Equal(3, On("Effect").Count);
	}

	[Fact] // A visible turret fires, SpawBullet sends its bullet along posY, a hit while firing kills
	public void TurretFiresWhileVisibleDiesWhileOpen()
	{
		Scene.Level(1);
		EnemyMap3 t = Turret(2);
		// At x 2 the turret is on screen, while KillStates case 0 places it at x 6, off screen.
		R(.1f);
		Assert.Equal(H("VCsbFw=="), S(t));
		t.SpawBullet();
		Hit(t.gameObject);
		Assert.True(t == null);
		Assert.Equal(5, Score);
		Assert.Single(On("Effect"));
		R(1);
		BulletEnemyMap3 b = On("B3")[0].GetComponent<BulletEnemyMap3>();
		// The bullet starts at the gun, x 1.7 (2 - 0.3), at the lane's y of -1, and then moves
		// left past 1.6.
		Assert.Equal(-1, b.posY);
		Assert.Equal(-1, b.transform.position.y);
		Assert.True(b.transform.position.x < 1.6f);
	}

	[Fact] // Faces the player and fires straight; three aimed shots, then the hidden pause; dies with its hop
	public void NupShooterFacesFiresAndDies()
	{
		GameObject p = Scene.Level(1);
		EnemyNupShooting f = Nup(1, -4, 0), a = Nup(2, 2, 1);
		Leave(RR, f, a);
		Assert.Equal(-1, f.transform.localScale.x);
		Assert.Equal(H("VywELVYhQCc="), S(f));
		Assert.Equal(H("VywELVE4QicIAA=="), S(a));
		f.SpawBullet();
		// The third aimed shot is the one that logs the coroutine error.
		string log = Scene.Log(() => { a.SpawBullet2(); a.SpawBullet2(); a.SpawBullet2(); });
		List<GameObject> bs = On("BulletEnemy");
		Assert.Equal(Vector3.right, V(bs[0]));
		Assert.Equal((p.transform.position - a.posBullet.position).normalized, V(bs[1]));
		Assert.Contains(Err("dicFE0kOWzAMQA=="), log);
		Animator an = a.GetComponent<Animator>();
		Assert.False(an.enabled);
		// The state is reset to 0 here, and the final assertions show it stays 0 and the Animator
		// stays disabled through f's death.
		an.Play(0);
		Hit(f.gameObject);
		Assert.Equal(H("VywELVQhVw=="), S(f));
		Assert.Equal(7, Score);
		R(5);
		Assert.True(f == null);
		// Relative to f at (-4, 0), the effect is placed at an offset of (0.3, 0.5) with z 1.
		Assert.Equal(new Vector3(-3.7f, .5f, 1), On("Effect")[0].transform.position);
		Assert.False(an.enabled);
		Assert.Equal(0, an.stateHash);
	}

	[Fact] // A spawned runner runs at the player, can be killed once out of its bound
	public void RunnerRunsAtPlayerDiesOutOfBound()
	{
		Scene.Level(1);
		// Makes a 1 by 3 RR bound at (4, -1) for the spawned runner to pass through, after which
		// canDestroy is true.
		Scene.Trigger(RR, 4, -1, 1, 3);
		Scene.gpc.SpawEnemBaloRight(0);
		EnemyRunner r = On("Runner")[0].GetComponent<EnemyRunner>();
		R(1);
		Assert.InRange(r.transform.position.x, 2, 3.2f);
		Assert.True(r.canDestroy);
		Hit(r.gameObject);
		// The kill does not remove the runner at once; the 0.3 s run comes before the null check.
		R(.3f);
		Assert.True(r == null);
		Assert.Equal(100, Score);
		Assert.Single(On("Effect"));
	}

	[Theory] // Jump turns (0) or hops low (1) or high (2) by the random draw
	[InlineData(3, 0f)] [InlineData(5, .3f)] [InlineData(4, 1.2f)]
	public void RunnerJump(int seed, float height)
	{
		Scene.Level(1);
		EnemyRunner r = Run(2, -1).GetComponent<EnemyRunner>();
		R(.5f);
		Vector3 at = r.transform.position;
		// The seed is set just before Jump so that its random draw is the one that picks the
		// branch. Each case tracks the highest y over 60 frames.
		Random.InitState(seed);
		r.Jump();
		float top = at.y;
		for (int i = 0; i < 60; i++) { Step(); top = Mathf.Max(top, r.transform.position.y); }
		Assert.InRange(top - at.y, height - .1f, height + .1f);
		Assert.Equal(height == 0, r.transform.position.x > at.x);
	}

	[Fact] // On level 3 the runner's fire stops at its hidden coroutine
	public void RunnerLevel3()
	{
		Scene.Level(3);
		Scene.gpc.SpawEnemBaloRight(0);
		string log = Scene.Log(() => R(1));
		Assert.Contains(Err("dicFE0kOWzAM"), log);
		Assert.Empty(On("BulletEnemy"));
		Assert.Equal(H("VywELUI9XA=="), S(On("Runner")[0].transform));
	}

	[Theory] // A runner leaves only at the bound it runs into
	[InlineData(RL, 1f, true)] [InlineData(RR, 1f, false)] [InlineData(RR, -4.6f, true)] [InlineData(RL, -4.6f, false)]
	[InlineData(RL, 0f, true)] // spawned already in the bound: Start subscribes before the first physics
	public void RunnerBounds(string tag, float x, bool removed)
	{
		Scene.Level(1);
		GameObject r = Run(x, -1);
		// The bound goes at x -4 for negative starts and at x 0 otherwise, so a runner starting at
		// x 0 is already inside it.
		Scene.Trigger(tag, x < 0 ? -4 : 0, -1, .4f, 3);
		R(.5f);
		Assert.Equal(removed, r == null);
	}

	[Fact] // The arm slides in, swings, fires Boss3 bullets while ready, stops at step 19, DestroyHand
	public void ArmSlidesSwingsFiresAndBreaks()
	{
		GameObject p = Scene.Level(1);
		// With isReady false the arm does not fire while it slides in from x -6 to -1.515.
		GameContext.isReady = false;
		GameObject[] parts = new GameObject[5];
		parts[0] = Held("Arm", -6, 2, 0);
		// Each part is a child placed 0.5 below the previous one, forming a five-link chain.
		for (int i = 1; i < 5; i++) { parts[i] = Scene.Child(parts[i - 1], "P" + i, 0, -.5f); parts[i].AddComponent<SpriteRenderer>(); }
		foreach (GameObject g in parts) g.GetComponent<SpriteRenderer>().enabled = false;
		tay t = parts[0].AddComponent<tay>();
		t.tay2 = parts[1]; t.tay3 = parts[2]; t.tay4 = parts[3]; t.tay5 = parts[4]; t.effDestroy = Scene.effect;
		parts[0].SetActive(true);
		R(1.9f);
		Assert.All(parts, g => Assert.True(g.GetComponent<SpriteRenderer>().enabled));
		R(.3f);
		Assert.Equal(-1.515f, parts[0].transform.position.x);
		Assert.NotEqual(0, Z(parts[0]));
		Assert.Empty(On("BulletBoss3"));
		GameContext.isReady = true;
		Step();
		Assert.Equal((p.transform.position - parts[0].transform.position).normalized, V(On("BulletBoss3")[0]));
		string log = Scene.Log(() => R(10));
		Assert.Contains(Err("dicFE0kZRyMQJlEx"), log);
		// After 10 more seconds the root part rests at z 60 and P3 at z 0, to three decimals.
		Assert.Equal(60, Z(parts[0]), 3);
		Assert.Equal(0, Z(parts[3]), 3);
		t.DestroyHand();
		Step();
		Assert.All(parts, g => Assert.True(g == null));
		Assert.Equal(5, On("Effect").Count);
	}

	static MoveBomb Bomb(bool left, Vector3 end, float y1 = 1)
	{
		GameObject par = Scene.Make("BombParent", 0, 2);
		GameObject b = Held("Bomb", 0, 2, 0);
		b.transform.parent = par.transform;
		MoveBomb m = b.AddComponent<MoveBomb>();
		m.pos1 = Scene.Make("p1", 0, y1).transform;
		m.pos2 = m.pos22 = Scene.Make("p2", left ? -1 : 1, 0).transform;
		m.pos3 = m.pos33 = Scene.Make("p3", end.x, end.y).transform;
		// The layer mask is bit 11, matching the player's layer set to 11 in the bomb tests.
		m.isLeft = left; m.effBomb = Scene.effect; m.parentObj = par; m.layerPlayer = 1 << 11;
		b.SetActive(true);
		return m;
	}

	[Fact] // The bomb follows pos1, pos2, pos3 and kills the player in range at the end, then resets
	public void BombPathKillsPlayerInRange()
	{
		GameObject p = Scene.Level(2);
		p.layer = 11;
		// Waiting past 2 s lets the player be killed, since the first 2 s are immortal in the
		// death rule tests.
		R(2.1f);
		MoveBomb m = Bomb(true, p.transform.position);
		R(3);
		Assert.True(GameContext.playerDie);
		Assert.Equal(p.transform.position.x, On("Effect")[0].transform.position.x, 2);
		Assert.Equal(Vector3.zero, m.transform.localPosition);
		Assert.False(m.parentObj.activeSelf);
	}

	[Fact] // The right path ends out of range (no kill); OnDestroyObj resets a bomb midway
	public void MoveBombMissAndReset()
	{
		Scene.Level(2).layer = 11;
		R(2.1f);
		// With pos1 at y -20, b is still on its path after 3 s, so its parent is active. The event
		// then resets it without a Step.
		MoveBomb a = Bomb(false, new Vector3(3, 1, 0)), b = Bomb(true, Vector3.zero, -20);
		R(3);
		Assert.False(GameContext.playerDie);
		Assert.Equal(new Vector3(3, 1, 0), On("Effect")[0].transform.position);
		Assert.True(b.parentObj.activeSelf);
		EventDispatcher.Instance.PostEvent(EventID.OnDestroyObj);
		Assert.Equal(Vector3.zero, b.transform.localPosition);
		Assert.False(b.parentObj.activeSelf);
	}

	[Fact] // The roller moves down, plays its band clip, dies on the third hit while the player lies
	public void RollerDiesOnThirdHitWhileLying()
	{
		Scene.Level(2);
		R(2.1f);
		MoveFollowTransform m = Roller(-.2f, .5f);
		R(.1f);
		Assert.True(m.transform.position.y < -.2f);
		Assert.Equal(H("QTYIBlV6"), S(m));
		// Holding the stick down makes the player lie, and each of the three hits must deactivate
		// its bullet.
		Scene.joystick.axis = Vector2.down;
		Step();
		for (int i = 0; i < 3; i++) { Assert.False(Hit(m.gameObject).activeSelf); Step(); }
		Assert.True(m == null);
		Assert.Single(On("Effect"));
	}

	[Theory] // Clip by height band, none above -0.15
	[InlineData(0f, null)] [InlineData(-.3f, "QTYIBlV6")] [InlineData(-.6f, "QTYIBlV7")] [InlineData(-1.2f, "QTYIBlV8")]
	public void RollerBands(float y, string clip)
	{
		Scene.Level(2);
		MoveFollowTransform m = Roller(y, 0);
		Step();
		// At y 0, which is above -0.15, no clip plays, so the expected hash is 0.
		Assert.Equal(clip == null ? 0 : H(clip), S(m));
	}

	[Theory] // Touching a standing player kills only below y -1.5
	[InlineData(-1.6f, true)] [InlineData(-1.4f, false)]
	public void RollerTouch(float y, bool kills)
	{
		Scene.Level(2);
		R(2.1f);
		Roller(y, 0);
		Step(3);
		Assert.Equal(kills, GameContext.playerDie);
	}

	[Theory] // kill states: turret unseen, idle; runner in bound; nup unready, ready; nup box off; roller, player up
	[InlineData(0, false)] [InlineData(1, false)] [InlineData(2, false)] [InlineData(3, false)] [InlineData(4, true)] [InlineData(5, false)] [InlineData(6, false)]
	public void KillStates(int c, bool killed)
	{
		// Only case 6, the roller, uses level 2. In case 1 the turret fires and is then left 1.1 s
		// before the hits.
		Scene.Level(c == 6 ? 2 : 1);
		GameObject g;
		if (c < 2) { EnemyMap3 t = Turret(c == 0 ? 6 : 2); R(.1f); if (c == 1) t.SpawBullet(); R(c * 1.1f); g = t.gameObject; }
		else if (c == 2) { Scene.Trigger(RR, 2, -1, 4, 3); g = Run(2, -1); Step(); }
		else if (c < 5) { EnemyNupShooting n = Nup(2, 2, 1, true); n.isReady = c == 4; Step(); g = n.gameObject; }
		else if (c == 5) { EnemyNupShooting n = Nup(1, -4, 0); Leave(RR, n); R(2.6f); g = n.gameObject; }
		else { R(2.1f); g = Roller(-.2f, 0).gameObject; Step(); }
		// Three hits are applied, each with its bullet deactivated, and then 0.5 s passes because
		// removal is delayed. Only case 4, a checked nup that is ready, dies.
		for (int i = 0; i < 3; i++) { Hit(g).SetActive(false); Step(); }
		R(.5f);
		Assert.Equal(killed, g == null);
	}
}
