/*
 * Animates one five-segment hand and makes it shoot at the player. On start the hand slides to a
 * fixed x while its renderers switch on one by one. A chain of LeanTween rotations then begins, in
 * which each tween's completion callback starts the next step. While isFire is set and the player
 * is alive, Fire sends a pooled bullet from tay5 toward the player at most every 3.5 s.
 */
using UnityEngine;
using System.Collections;

public class tay : MonoBehaviour {

	public int health = 15;
	public GameObject tay2;
	public GameObject tay3;
	public GameObject tay4;
	public GameObject tay5;
	private SpriteRenderer srTay1;
	private SpriteRenderer srTay2;
	private SpriteRenderer srTay3;
	private SpriteRenderer srTay4;
	private SpriteRenderer srTay5;
	public bool isRightHand;
	/// <summary>
	/// Counts arrivals at OnCompleteStep9: the first sends the chain through Steps 10 to 13 and
	/// back to Step2, and the second sends it through the long swing of Steps 14 to 19.
	/// </summary>
	private int countPassedStep9=0;
	private GameObject player;
	private ObjecPooling op;
	public GameObject effDestroy;
	/// <summary>
	/// Gates firing in Update; set when the entry slide completes, then cleared and set again by
	/// DelayQuayTay.
	/// </summary>
	private bool isFire;
	private float fireRate=3.5f;
	private float nextTime;
	/// <summary>
	/// Base duration of one rotation step in seconds; other steps scale it, for example timeStep /
	/// 2 = 0.15 s, timeStep * 4 = 1.2 s and timeStep * 3 / 4 = 0.225 s.
	/// </summary>
	private float timeStep = 0.3f;
	void Awake()
	{
		LeanTween.init ();
		srTay1=GetComponent<SpriteRenderer> ();
		srTay2= tay2.GetComponent<SpriteRenderer>();
		srTay3= tay3.GetComponent<SpriteRenderer>();
		srTay4= tay4.GetComponent<SpriteRenderer>();
		srTay5= tay5.GetComponent<SpriteRenderer>();
	}
	void Start () {
		// Starting nextTime at the current time lets the first shot go as soon as isFire is set.
		nextTime = Time.time;
		op = GameManager.Instance.objectPooling;
		player = GameManager.staticPlayer;
		// The completion callback of MoveHand starts the rotation chain and enables firing, while
		// DelayVisibleHand runs alongside it.
		MoveHand ();
		StartCoroutine(DelayVisibleHand());
	}

	//Hand move to Right 1.485
	//Hand move to left 	-1.515
	void MoveHand()
	{
		if (!isRightHand) {
			LeanTween.moveX (gameObject, -1.515f, 2f).setOnComplete (MoveComplete);
		} else {
			LeanTween.moveX(gameObject,1.485f,2f).setOnComplete(MoveComplete);
		}
	}
	/// <summary>
	/// Renderers turn on at 0.2, 0.6, 1.0, 1.4 and 1.8 s, from tay5 to this object's own, so the
	/// whole hand shows just before the 2 s slide ends.
	/// </summary>
	IEnumerator DelayVisibleHand()
	{
		yield return new WaitForSeconds (0.2f);
		srTay5.enabled = true;
		yield return new WaitForSeconds (0.4f);
		srTay4.enabled = true;
		yield return new WaitForSeconds(0.4f);
		srTay3.enabled = true;
		yield return new WaitForSeconds(0.4f);
		srTay2.enabled = true;
		yield return new WaitForSeconds(0.4f);
		srTay1.enabled = true;
	}
	private void MoveComplete()
	{
		Step1 ();
		isFire = true;
	}

	/// <summary>
	/// In most steps the left hand uses the negative of the right hand's z angle. This object's
	/// tween carries the callback for the next step, and segment tweens run alongside it.
	/// </summary>
	void Step1()
	{
		if (!isRightHand) {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, -90), timeStep).setOnComplete (OnCompleteStep1);
			LeanTween.rotateLocal (tay2, new Vector3 (0, 0, 45), timeStep);
		} else {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, 90), timeStep).setOnComplete (OnCompleteStep1);
			LeanTween.rotateLocal (tay2, new Vector3 (0, 0, -45), timeStep);
		}

	}

	void OnCompleteStep1()
	{
		if (!isRightHand) {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, -135), timeStep).setOnComplete (OnCompleteStep2);
			LeanTween.rotateLocal (tay3, new Vector3(0,0,45), timeStep);
		} else {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, 135), timeStep).setOnComplete (OnCompleteStep2);
			LeanTween.rotateLocal (tay3, new Vector3(0,0,-45), timeStep);
		}
	}
	
	void OnCompleteStep2()
	{
		if (!isRightHand) {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, -180), timeStep).setOnComplete (OnCompleteStep3);
			LeanTween.rotateLocal (tay4, new Vector3(0,0,45), timeStep);
		} else {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, 180), timeStep).setOnComplete (OnCompleteStep3);
			LeanTween.rotateLocal (tay4, new Vector3(0,0,-45), timeStep);
		}

	}
	/// <summary>
	/// A half-length overshoot to 200 degrees, which OnCompleteStep4 pulls back to 180.
	/// </summary>
	void OnCompleteStep3()
	{
		if (!isRightHand) {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, -200), timeStep / 2).setOnComplete (OnCompleteStep4);
		} else {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, 200), timeStep / 2).setOnComplete (OnCompleteStep4);
		}
	}
	void OnCompleteStep4()
	{
		if (!isRightHand) {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, -180), timeStep / 2).setOnComplete (OnCompleteStep5);
			LeanTween.rotateLocal (tay2, new Vector3 (0, 0, 0), timeStep / 2);
		} else {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, 180), timeStep / 2).setOnComplete (OnCompleteStep5);
			LeanTween.rotateLocal (tay2, new Vector3 (0, 0, 0), timeStep / 2);
		}
	}
	void OnCompleteStep5()
	{
		if (!isRightHand) {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, -135), timeStep).setOnComplete (OnCompleteStep6);
			// tay2 turns over 1 s, which spans this step, the next two 0.3 s steps and part of a
			// fourth.
			LeanTween.rotateLocal (tay2,new Vector3(0,0,-45),1f);
			LeanTween.rotateLocal (tay3, new Vector3 (0, 0, 0), timeStep);
		} else {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, 135), timeStep).setOnComplete (OnCompleteStep6);
			LeanTween.rotateLocal (tay2, new Vector3 (0, 0, 45), 1f);
			LeanTween.rotateLocal (tay3, new Vector3 (0, 0, 0), timeStep);
		}
	}
	void OnCompleteStep6()
	{
		if (!isRightHand) {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, -90), timeStep).setOnComplete (OnCompleteStep7);
			LeanTween.rotateLocal (tay3, new Vector3(0,0,-45), timeStep);
		} else {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, 90), timeStep).setOnComplete (OnCompleteStep7);
			LeanTween.rotateLocal (tay3, new Vector3(0,0,45), timeStep);
		}
	}
	void OnCompleteStep7()
	{
		if (!isRightHand) {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, -45), timeStep).setOnComplete (OnCompleteStep8);
			LeanTween.rotateLocal (tay4, new Vector3(0,0,0), timeStep);
		} else {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, 45), timeStep).setOnComplete (OnCompleteStep8);
			LeanTween.rotateLocal (tay4, new Vector3(0,0,0), timeStep);
		}

	}
	void OnCompleteStep8()
	{
		if (!isRightHand) {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, 0), timeStep).setOnComplete (OnCompleteStep9);
			LeanTween.rotateLocal (tay4, new Vector3(0,0,-45), timeStep);
		} else {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, 0), timeStep).setOnComplete (OnCompleteStep9);
			LeanTween.rotateLocal (tay4, new Vector3(0,0,45), timeStep);
		}

	}
	/// <summary>
	/// The counter is incremented first, so the first arrival sees 1 and takes the short branch.
	/// The second sees 2 and turns both hands to 180 over 1.2 s.
	/// </summary>
	void OnCompleteStep9()
	{
		countPassedStep9++;
		if (!isRightHand) {
			if (countPassedStep9 < 2) {
				LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, 20), timeStep / 2).setOnComplete (OnCompleteStep10);
			} else {
				LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, 180), timeStep * 4).setOnComplete (OnCompleteStep14);
			}
		} else {
			if (countPassedStep9 < 2) {
				LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, -20), timeStep / 2).setOnComplete (OnCompleteStep10);
			} else {
				LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, 180), timeStep * 4).setOnComplete (OnCompleteStep14);
			}

		}
	}
	void OnCompleteStep10()
	{
		LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, 0), timeStep).setOnComplete (OnCompleteStep11);
		LeanTween.rotateLocal (tay2, new Vector3(0,0,0), timeStep);
	}
	void OnCompleteStep11()
	{
		if (!isRightHand) {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, -45), timeStep).setOnComplete (OnCompleteStep12);
			LeanTween.rotateLocal (tay2,new Vector3(0,0,45),timeStep);
			LeanTween.rotateLocal (tay3, new Vector3 (0, 0, 0), timeStep);
		} else {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, 45), timeStep).setOnComplete (OnCompleteStep12);
			LeanTween.rotateLocal (tay2,new Vector3(0,0,-45),timeStep);
			LeanTween.rotateLocal (tay3, new Vector3 (0, 0, 0), timeStep);
		}
	}
	void OnCompleteStep12()
	{
		if (!isRightHand) {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, -90), timeStep).setOnComplete (OnCompleteStep13);
			LeanTween.rotateLocal (tay3, new Vector3 (0, 0, 45), timeStep);
			LeanTween.rotateLocal (tay4, new Vector3(0,0,0), timeStep);
		} else {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, 90), timeStep).setOnComplete (OnCompleteStep13);
			LeanTween.rotateLocal (tay3, new Vector3 (0, 0, -45), timeStep);
			LeanTween.rotateLocal (tay4, new Vector3(0,0,0), timeStep);
		}
	}
	/// <summary>
	/// Ends at 135 and hands over to OnCompleteStep2, so Steps 2 to 9 run a second time.
	/// </summary>
	void OnCompleteStep13()
	{
		if (!isRightHand) {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, -135), timeStep).setOnComplete (OnCompleteStep2);
			LeanTween.rotateLocal (tay4, new Vector3(0,0,45), timeStep);

		} else {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, 135), timeStep).setOnComplete (OnCompleteStep2);
			LeanTween.rotateLocal (tay4, new Vector3(0,0,-45), timeStep);
		}
	}
	/// <summary>
	/// Steps 14 to 18 bring the root from 180 back to 0 over 1.2 s and swing it to 60 (left) or -60
	/// (right) over 0.4 s. They then straighten tay2, tay3 and tay4 in turn, at 0.225 s each.
	/// </summary>
	void OnCompleteStep14()
	{
		LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, 0), timeStep * 4).setOnComplete (OnCompleteStep15);
	}
	void OnCompleteStep15()
	{
		if (!isRightHand) {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, 60), timeStep * 4 / 3).setOnComplete (OnCompleteStep16);
		} else {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, -60), timeStep * 4 / 3).setOnComplete (OnCompleteStep16);
		}
	}
	void OnCompleteStep16()
	{
		LeanTween.rotateLocal (tay2, new Vector3 (0, 0, 0), timeStep * 3 / 4).setOnComplete (OnCompleteStep17);
	}
	void OnCompleteStep17()
	{
		LeanTween.rotateLocal (tay3, new Vector3 (0, 0, 0), timeStep * 3 / 4).setOnComplete (OnCompleteStep18);	
	}
	void OnCompleteStep18()
	{
		LeanTween.rotateLocal (tay4, new Vector3 (0, 0, 0), timeStep * 3 / 4).setOnComplete (OnCompleteStep19);
	}
	void OnCompleteStep19()
	{
		// Starts a coroutine by an encoded name; DelayQuayTay ends by stopping coroutines under
		// that same encoded name.
		StartCoroutine(EncryptManager.getInstance().decode("dicFE0kZRyMQJlEx"));
	}
	/// <summary>
	/// Stops firing and waits 3 s, then restarts the chain with Step1 and resets the pass count.
	/// Firing resumes 2 s later, so no shots go out for 5 s.
	/// </summary>
	IEnumerator DelayQuayTay()
	{
		isFire = false;
		yield return new WaitForSeconds (3f);
		Step1 ();
		// Resetting after Step1 is still in time, because Step1 only schedules tweens and the
		// chain needs several steps to reach OnCompleteStep9 again.
		countPassedStep9 = 0;
		yield return new WaitForSeconds (2);
		isFire = true;
		StopCoroutine(EncryptManager.getInstance().decode("dicFE0kZRyMQJlEx"));
	}
	/// <summary>
	/// The root tween lasts 0.2 s and the segment tweens 0.9 to 1.2 s; Step1 is chained to tay4's
	/// tween, the longest, so it starts after every segment settles.
	/// </summary>
	void OnCompleteStep20()
	{
		if (!isRightHand) {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, -30), timeStep * 2 / 3);
			LeanTween.rotateLocal (tay2, new Vector3 (0, 0, -45), timeStep * 3);
			LeanTween.rotateLocal (tay3, new Vector3 (0, 0, -45), timeStep * 3);
			LeanTween.rotateLocal (tay4, new Vector3 (0, 0, -45), timeStep * 4).setOnComplete (Step1);
		} else {
			LeanTween.rotateLocal (gameObject, new Vector3 (0, 0, 30), timeStep * 2 / 3);
			LeanTween.rotateLocal (tay2, new Vector3 (0, 0, 45), timeStep * 3);
			LeanTween.rotateLocal (tay3, new Vector3 (0, 0, 45), timeStep * 3);
			LeanTween.rotateLocal (tay4, new Vector3 (0, 0, 45), timeStep * 4).setOnComplete (Step1);
		}
	}
	void OnCompleteStep21()
	{
		Debug.Log (EncryptManager.getInstance().decode("di0HFw=="));
	}
	/// <summary>
	/// LookRotation with Vector3.forward turns this object so that its local up axis points toward
	/// the player in the XY plane; either hand gets the same rotation.
	/// </summary>
	void LookPlayer()
	{
		Vector3 dir = player.transform.position - transform.position;
		if (!isRightHand) {
			transform.rotation = Quaternion.LookRotation (Vector3.forward, dir);
		} else {
			transform.rotation = Quaternion.LookRotation (Vector3.forward, dir);
		}
	}
	// Update is called once per frame
	void Update () {
	
		if (isFire && !GameContext.playerDie) {
			Fire();
		}
	}
	void Fire()
	{
		if (Time.time > nextTime) {
			// nextTime only advances when GameContext.isReady holds, so a shot waits for it
			// without losing a turn.
			if(GameContext.isReady)
			{
				nextTime = Time.time + fireRate;
				GameObject bullet=op.GetPooledBulletBoss3();
				// An empty pool skips this shot, but nextTime has already moved 3.5 s ahead.
				if(bullet==null)
				{
					return;
				}
				bullet.transform.position = tay5.transform.position;
				bullet.transform.rotation = Quaternion.identity;
				bullet.SetActive(true);
				if(player==null)
				{
					player=GameManager.staticPlayer;
				}
				// The direction is measured from this object rather than from tay5, where the
				// bullet appears, and is normalized to length 1.
				Vector3 directBullet=(player.transform.position - transform.position).normalized;
				bullet.GetComponent<BulletEnemy>().vectorMove=directBullet;
			}
			
		}
	}
	/// <summary>
	/// Destroying this object first still lets the remaining calls run, because Unity's Destroy
	/// takes effect only after the current update.
	/// </summary>
	public void DestroyHand()
	{
		DestroyObj (gameObject);
		DestroyObj (tay2);
		DestroyObj (tay3);
		DestroyObj (tay4);
		DestroyObj (tay5);
	}
	void DestroyObj(GameObject obj)
	{
		Instantiate (effDestroy, obj.transform.position, Quaternion.identity);
		Destroy (obj);
	}
}
