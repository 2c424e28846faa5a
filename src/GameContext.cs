/// <summary>
/// Game state shared by every script; all false or 0 when the game starts.
/// </summary>
public static class GameContext {

	public static bool playerDie;
	public static bool isReady;
	public static bool gameOver;
	public static bool gameWin;
	public static bool isCompleteLevel;
	public static bool isPause;
	public static bool disableObj;
	public static int currentLevel;
	// Weapon flags set by the pickups (BulletExtra).
	public static bool isBulletR;
	public static bool isBulletM;
	public static bool isBulletL;
	public static bool isBulletS;
	public static bool isBulletF;
	public static float fireRatePlayer = 0.3f;
	// Trigger box counters, kept across respawns within the level.
	public static int countTriggerBoxEnemyLoop;
	public static int countTriggerBoxItemPower;
	public static int countTriggerBoxSpawOneEnm;
	public static int countTriggerBoxEnemyLoopFollowPos;
}
