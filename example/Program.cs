using UnityEngine;

/// <summary>
/// The start: does the engine host's part for one level-1 scene. The player runs right on the stick
/// and fires with S at two runners coming from the right.
/// </summary>
class Program
{
	static void Main()
	{
		GameObject player = Scene.Level(1);
		foreach (float x in new[] { 3f, 5f })
		{
			GameObject enemy = Scene.Make("Runner", x, -1, Scene.TagEnemy);
			enemy.SetActive(false);
			enemy.AddComponent<Animator>();
			enemy.AddComponent<Rigidbody2D>().isKinematic = true;
			Scene.Box(enemy, 0.5f, 1f, true);
			EnemyMap2 e = enemy.AddComponent<EnemyMap2>();
			e.typeEnemy = 2;
			e.score = 100;
			e.effDestroy = Scene.effect;
			enemy.SetActive(true);
		}

		Scene.joystick.axis = new Vector2(1, 0);
		Input.SetKey(KeyCode.S, true);
		for (int frame = 1; frame <= 240; frame++)
		{
			PlayerLoop.Step(1f / 60);
			if (frame % 30 == 0)
			{
				player = GameManager.staticPlayer;
				System.Console.WriteLine($"t={Time.time:F1}s player={player.transform.position} anim={player.GetComponent<Animator>().stateHash} bullets={Scene.Active("Bullet")} score={ScoreManager.current.score} lives={Scene.gm.lives}");
			}
		}
		System.Console.WriteLine($"score {ScoreManager.current.score}");
	}
}
