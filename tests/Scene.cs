/*
 * Builds test levels by creating GameObjects, adding components, wiring their fields and then
 * waking them. Level is the main entry point. It first calls Reset to clear the loop and the
 * shared statics. It then makes prefabs and held (inactive) scene objects, fills in their fields,
 * and activates them in a fixed order with GameManager last, so that its Awake spawns the player
 * from the wired prefab. The public statics keep the built objects within reach of tests. Probe
 * records each object it wakes on; Active counts clones among those, and Log captures console
 * output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;

/// <summary>
/// Builds the objects of a level the way the game's scenes join them, through the host side of the
/// engine stand-in. Tags are the encoded strings the scripts compare against. The example uses it too.
/// </summary>
static class Scene
{
	/// <summary>
	/// Layer numbers; masks are built as 1 &lt;&lt; layer, so Ground gives 256, OneWay 512 and
	/// Boundary 1024.
	/// </summary>
	public const int Ground = 8, OneWay = 9, Boundary = 10;
	public const string TagPlayer = "Yi4IC1U6", TagBulletPlayer = "cDcFHlU8Yi4IC1U6", TagBulletEnemy = "cDcFHlU8dywMH0k=",
		TagEnemy = "dywMH0k=", TagBox = "cC0RNlkt", TagWater = "ZSMdF0I=", TagGround = "VTAGB14s";

	/// <summary>
	/// Level and CapsulePrefab set these, and each new build overwrites them; Reset does not clear
	/// them, so a level-2 build leaves gpc pointing at whatever an earlier build set.
	/// </summary>
	public static GameManager gm;
	public static ObjecPooling pool;
	public static EasyJoystick joystick;
	public static AudioSource audio;
	public static SmoothFollowPlayer cam;
	public static GamePlayControl gpc;
	public static GamePlayControlMap2 map2;
	public static GameObject effect, runner, capsule;
	public static GameObject[] pickups;

	/// <summary>Empties the scene and every static the scripts read.</summary>
	public static void Reset()
	{
		PlayerLoop.Clear();
		// Emptying Probe.all makes Active count only objects woken after this reset.
		Probe.all.Clear();
		GameContext.playerDie = GameContext.isReady = GameContext.gameOver = GameContext.gameWin = false;
		GameContext.isCompleteLevel = GameContext.isPause = GameContext.disableObj = false;
		GameContext.isBulletR = GameContext.isBulletM = GameContext.isBulletL = GameContext.isBulletS = GameContext.isBulletF = false;
		// Every flag goes back to false and every counter to 0; the player's fire rate returns to
		// 0.3.
		GameContext.fireRatePlayer = 0.3f;
		GameContext.currentLevel = GameContext.countTriggerBoxEnemyLoop = GameContext.countTriggerBoxItemPower = 0;
		GameContext.countTriggerBoxSpawOneEnm = GameContext.countTriggerBoxEnemyLoopFollowPos = 0;
		GameManager.staticPlayer = null;
		RotateAroundObj.rotateNow = false;
		// A fixed screen size and random seed 1 make repeated runs draw the same random values.
		Screen.width = 960;
		Screen.height = 640;
		UnityEngine.Random.InitState(1);
	}

	/// <summary>
	/// Places the object at (x, y, 0) in world space; every other builder here goes through this
	/// method.
	/// </summary>
	public static GameObject Make(string name, float x, float y, string tag = "Untagged", int layer = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		go.tag = tag;
		go.layer = layer;
		return go;
	}

	/// <summary>An object out of the scene, for Instantiate.</summary>
	public static GameObject Prefab(string name, string tag = "Untagged", int layer = 0)
	{
		GameObject go = Make(name, 0, 0, tag, layer);
		PlayerLoop.Prefab(go);
		return go;
	}

	public static GameObject Child(GameObject parent, string name, float x, float y)
	{
		// The child is parented first and only then given a local position, so x and y are
		// relative to the parent, e.g. a child at (0.4, 0.1) under a parent at (-3, -1) lands at
		// (-2.6, -0.9) when the parent is unrotated and unscaled.
		GameObject go = Make(name, 0, 0);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static BoxCollider2D Box(GameObject go, float w, float h, bool trigger)
	{
		// The collider is returned so callers can change its offset afterward, as PlayerPrefab and
		// Level do.
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>A trigger box with a tag, as the level's trigger boxes and bounds are.</summary>
	public static GameObject Trigger(string tag, float x, float y, float w = 1, float h = 1)
	{
		// The object is named after its tag and defaults to a 1 by 1 box.
		GameObject go = Make(tag, x, y, tag);
		Box(go, w, h, true);
		return go;
	}

	public static GameObject Solid(float x, float y, float w, float h, int layer = Ground, string tag = TagGround)
	{
		// A solid box on the Ground layer by default, which puts it inside the platformMask given
		// to the player and the runner.
		GameObject go = Make("Ground", x, y, tag, layer);
		Box(go, w, h, false);
		return go;
	}

	public static GameObject BulletPrefab(string name, string tag, float speed, bool enemy)
	{
		GameObject go = Prefab(name, tag);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<Probe>();
		Box(go, 0.2f, 0.2f, true);
		// Speed goes on BulletEnemy or Bullet depending on the flag; the Probe lets Active count
		// this prefab's clones.
		if (enemy)
			go.AddComponent<BulletEnemy>().speed = speed;
		else
			go.AddComponent<Bullet>().speed = speed;
		return go;
	}

	/// <summary>The player prefab: ControlPlayer (levels 1 and 3) or ControlPlayer2 (level 2).</summary>
	public static GameObject PlayerPrefab(int level)
	{
		GameObject p = Prefab("Player", TagPlayer);
		p.AddComponent<SpriteRenderer>();
		p.AddComponent<Animator>();
		// On level 2 the scripts place the player by his feet and the floors by their tops.
		Box(p, 0.5f, 1f, true).offset = new Vector2(0, level == 2 ? 0.5f : 0);
		CharacterController2D cc = p.AddComponent<CharacterController2D>();
		cc.platformMask = 1 << Ground;
		cc.oneWayPlatformMask = 1 << OneWay;
		p.AddComponent<Rigidbody2D>().isKinematic = true;
		p.AddComponent<SetTweenAlpha>();
		Transform posBullet = Child(p, "PosBullet", 0.4f, 0.1f).transform;
		Transform posBulletS = Child(p, "PosBulletS", 0.4f, 0.2f).transform;
		Transform[] spread = new Transform[3];
		// Three spread muzzles rotated by (i - 1) * 15 degrees, which gives -15, 0 and 15.
		for (int i = 0; i < 3; i++)
		{
			spread[i] = Child(p, "PosS" + i, 0.4f, 0.1f).transform;
			spread[i].localRotation = Quaternion.Euler(0, 0, (i - 1) * 15f);
		}
		Transform checkWall = Child(p, "CheckWall", 0.5f, 0).transform;
		// ControlPlayer2 gets only the boundary mask, while ControlPlayer also gets the ground
		// mask; field names are used as they stand.
		if (level == 2)
		{
			ControlPlayer2 c2 = p.AddComponent<ControlPlayer2>();
			c2.posBullet = posBullet;
			c2.posBulletS = posBulletS;
			c2.arrPostBulletS = spread;
			c2.checkWall = checkWall;
			c2.layerBoundary = 1 << Boundary;
		}
		else
		{
			ControlPlayer c = p.AddComponent<ControlPlayer>();
			c.posBullet = posBullet;
			c.posBulletS = posBulletS;
			c.arrPostBulletS = spread;
			c.checkWall = checkWall;
			c.layerBoudary = 1 << Boundary;
			c.layerGround = 1 << Ground;
		}
		return p;
	}

	/// <summary>An inactive scene object, so fields can be set before Awake; Activate wakes it.</summary>
	static GameObject Held(string name)
	{
		GameObject go = Make(name, 0, 0);
		// Deactivating before any component is added defers Awake until Level calls
		// SetActive(true), after the fields are set.
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Builds a level's scene: camera, pool, sound, score, joystick, the level's control, the ground,
	/// and GameManager, whose Awake spawns the player. Returns the player.
	/// </summary>
	public static GameObject Level(int level, int lives = 3, int poolSize = 20)
	{
		Reset();
		// The effect prefab must exist before RunnerPrefab and CapsulePrefab run, because both
		// store it as effDestroy.
		effect = Prefab("Effect");
		effect.AddComponent<Probe>();

		GameObject camObj = Held("MainCamera");
		camObj.AddComponent<Camera>().orthographicSize = 3.2f;
		cam = camObj.AddComponent<SmoothFollowPlayer>();
		cam.endPos = new Vector3(20, 0, 0);
		cam.endPosMap3 = new Vector3(0, 20, 0);

		GameObject poolObj = Held("Pool");
		pool = poolObj.AddComponent<ObjecPooling>();
		pool.bullet = BulletPrefab("Bullet", TagBulletPlayer, 6, false);
		pool.bulletM = BulletPrefab("BulletM", TagBulletPlayer, 7, false);
		pool.bulletL = BulletPrefab("BulletL", TagBulletPlayer, 8, false);
		pool.bulletF = BulletPrefab("BulletF", TagBulletPlayer, 5, false);
		pool.bulletEnemy = BulletPrefab("BulletEnemy", TagBulletEnemy, 2, true);
		pool.bombEnemy = BulletPrefab("Bomb", TagBulletEnemy, 2, true);
		// The bomb keeps the enemy-bullet speed of 2 but moves straight down.
		pool.bombEnemy.GetComponent<BulletEnemy>().vectorMove = Vector2.down;
		pool.bulletBoss3 = BulletPrefab("BulletBoss3", TagBulletEnemy, 2, true);
		// All seven pool amounts take poolSize, which is 20 by default.
		pool.amountBullet = pool.amountBulletM = pool.amountBulletL = pool.amountBulletF = poolSize;
		pool.amountBulletEnemy = pool.amountBombEnemy = pool.amountBulletBoss3 = poolSize;

		GameObject sound = Held("Sound");
		audio = sound.AddComponent<AudioSource>();
		sound.AddComponent<PlaySound>();
		SoundManager sm = sound.AddComponent<SoundManager>();
		sm.clipPlayerFire = Clip("fire");
		sm.clipPlayerFireBulletL = Clip("fireL");
		sm.clipPlayerFireBulletS = Clip("fireS");
		sm.clipPlayerOnGround = Clip("ground");
		sm.clipPlayerDie = Clip("die");
		sm.clipPlayerElectric = Clip("electric");
		sm.clipDestroyBullet = Clip("hit");
		sm.clipEnemyDie = Clip("enemyDie");
		sound.AddComponent<ScoreManager>();

		GameObject joy = Held("Joystick");
		joystick = joy.AddComponent<EasyJoystick>();

		GameObject control = Held("GamePlay");
		if (level == 2)
		{
			map2 = control.AddComponent<GamePlayControlMap2>();
			map2.groudnPlayer1 = Solid(0, -1.95f, 10, 1);
			map2.groudnPlayer2 = Solid(0, -4, 10, 1);
			// With an offset of (0, -0.5) on a box 1 high, each box's top sits at its object's y,
			// so the upper floor spans -2.95 to -1.95, meeting the level-2 birth point at y =
			// -1.95.
			map2.groudnPlayer1.GetComponent<BoxCollider2D>().offset = map2.groudnPlayer2.GetComponent<BoxCollider2D>().offset = new Vector2(0, -0.5f);
			map2.boxDestroyBulletBot = Trigger("BoxBot", 0, -1.5f);
			map2.boxDestroyBulletMid = Trigger("BoxMid", 0, -1);
			map2.bgCorridor = Make("Corridor", 0, 0).transform;
			map2.padle = Make("Padle", 0, 1.5f);
			map2.padle.SetActive(false);
			map2.doors = new GameObject[6];
			for (int i = 0; i < 6; i++)
				map2.doors[i] = Make("Door" + (i + 1), 0, 1);
		}
		else
		{
			// RunnerPrefab and CapsulePrefab also fill the runner, capsule and pickups statics as
			// a side effect.
			gpc = control.AddComponent<GamePlayControl>();
			gpc.enemyRunner = runner = RunnerPrefab();
			gpc.itemPower = capsule = CapsulePrefab();
			gpc.posRight = new[] { Make("R0", 4, -1).transform, Make("R1", 4.5f, -1).transform, Make("R2", 4, 0).transform };
			gpc.posLeft = Make("L", -4.5f, -1).transform;
			gpc.posSpawOneEnm = new Transform[5];
			for (int i = 0; i < 5; i++)
				gpc.posSpawOneEnm[i] = Make("P" + i, 3, -1 + i).transform;
			gpc.posItemPower = new[] { Make("I0", -4, 1).transform, Make("I1", -4, 2).transform };
			if (level == 3)
				control.AddComponent<GamePlayControlMap3>().bulletPower = Make("PowerCapsule", 0, 0);
			// A floor 200 wide centred on the origin; its top is at y = -1.5 (centre -2, height
			// 1).
			Solid(0, -2, 200, 1);
		}

		GameObject gmObj = Held("GameManager");
		gm = gmObj.AddComponent<GameManager>();
		gm.curLevel = level;
		gm.lives = lives;
		gm.player = PlayerPrefab(level);
		// The player is born at (0, -1.95) on level 2 and at (-3, -1) otherwise.
		gm.posPlayerBorn = Make("Born", level == 2 ? 0 : -3, level == 2 ? -1.95f : -1).transform;
		gm.objectPooling = pool;
		gm.sfp = cam;
		gm.joystick = joystick;

		// Camera, pool, sound, joystick and control wake before GameManager, so their Awake has
		// already run when GameManager's Awake spawns the player.
		foreach (GameObject go in new[] { camObj, poolObj, sound, joy, control, gmObj })
			go.SetActive(true);
		// This is the player GameManager stored, or null if none was set.
		return GameManager.staticPlayer;
	}

	static AudioClip Clip(string name) => new AudioClip { name = name };

	/// <summary>The runner GamePlayControl spawns.</summary>
	public static GameObject RunnerPrefab()
	{
		GameObject r = Prefab("Runner", TagEnemy);
		r.AddComponent<SpriteRenderer>();
		r.AddComponent<Probe>();
		r.AddComponent<Animator>();
		Box(r, 0.5f, 1f, true);
		// The runner collides only with Ground, not with one-way platforms.
		r.AddComponent<CharacterController2D>().platformMask = 1 << Ground;
		EnemyRunner e = r.AddComponent<EnemyRunner>();
		e.score = 100;
		e.effDestroy = effect;
		e.posBullet = Child(r, "PosBullet", 0.3f, 0).transform;
		return r;
	}

	/// <summary>A weapon pickup of a type (1 to 6: R, M, L, S, F, B).</summary>
	public static GameObject PickupPrefab(int type)
	{
		GameObject p = Prefab("Pickup" + type);
		p.AddComponent<SpriteRenderer>();
		p.AddComponent<Probe>();
		Box(p, 0.3f, 0.3f, true);
		// A trigger collider plus a solid one, with a Rigidbody2D left non-kinematic, unlike those
		// on the player and the capsule.
		Box(p, 0.3f, 0.3f, false);
		p.AddComponent<Rigidbody2D>();
		p.AddComponent<BulletExtra>().type = type;
		return p;
	}

	/// <summary>The flying power capsule: EnemyMap2 isPowerUp, SpawItemPower, MoveItemPower.</summary>
	public static GameObject CapsulePrefab()
	{
		// Each call rebuilds all six pickups; pickups[i] has type i + 1, so index 0 is type 1.
		pickups = new GameObject[6];
		for (int i = 0; i < 6; i++)
			pickups[i] = PickupPrefab(i + 1);
		GameObject c = Prefab("Capsule");
		c.AddComponent<SpriteRenderer>();
		c.AddComponent<Animator>();
		Box(c, 0.5f, 0.5f, true);
		c.AddComponent<Rigidbody2D>().isKinematic = true;
		EnemyMap2 e = c.AddComponent<EnemyMap2>();
		e.isPowerUp = true;
		e.effDestroy = effect;
		SpawItemPower s = c.AddComponent<SpawItemPower>();
		s.bulletR = pickups[0];
		s.bulletM = pickups[1];
		s.bulletL = pickups[2];
		s.bulletS = pickups[3];
		s.bulletF = pickups[4];
		s.bulletB = pickups[5];
		c.AddComponent<MoveItemPower>();
		return c;
	}

	/// <summary>What the engine and the scripts print while the action runs.</summary>
	public static string Log(Action action)
	{
		// The old writer is restored in finally, so output goes back to the console even when the
		// action throws, in which case nothing is returned.
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try { action(); }
		finally { Console.SetOut(old); }
		return w.ToString();
	}

	/// <summary>Counts the clones of a prefab (by name) that are active.</summary>
	public static int Active(string prefabName) => Probe.all.Count(g => g.activeInHierarchy && g.name == prefabName + "(Clone)");
}

/// <summary>Put on prefabs so a test can find their clones.</summary>
class Probe : MonoBehaviour
{
	/// <summary>
	/// Grows by one entry for each object woken with a Probe, clones included, until Reset clears
	/// it.
	/// </summary>
	public static readonly List<GameObject> all = new List<GameObject>();

	/// <summary>
	/// Active matches names ending in "(Clone)", so the prefab itself is skipped and
	/// Active("Bullet") does not count "BulletM(Clone)".
	/// </summary>
	void Awake() => all.Add(gameObject);
}
