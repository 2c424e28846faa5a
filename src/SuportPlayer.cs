/*
 * A pickup container that opens when it comes on screen. When a hit arrives from a certain tag, it
 * spawns one extra-bullet item, sets that item's launch force and plays a closing animation. Type
 * 2 spawns on any such hit, while other types spawn only while open. Type 1 is destroyed when it
 * leaves the screen after being activated.
 */
using UnityEngine;

public class SuportPlayer : MonoBehaviour {
	
	public bool isBulletR;
	public bool isBulletM;
	public bool isBulletL;
	public bool isBulletS;
	public bool isBulletF;
	public bool isBulletB;



	public GameObject bulletR;
	public GameObject bulletM;
	public GameObject bulletS;
	public GameObject bulletL;
	public GameObject bulletF;
	public GameObject bulletB;


	private Animator anim;
	public int type;
	private bool isActive;
	private BoxCollider2D box;
	private GameObject item;
	private bool isDestroy;
	private bool isOpen;


	public float _forceX=200f;
	public float _forceY=200f;


	#region ExtraBullet Support
	public bool needAddForce = true;
	#endregion

	void Start () {
		anim = GetComponent<Animator> ();
		box = GetComponent<BoxCollider2D> ();
	}
	

	// Update is called once per frame
	void Update () {
		
	}

	void SpawExtraBullet(){
		SoundManager.current.PlaySound(SoundManager.current.clipEnemyDie);


		// The first true flag, checked in the order R, M, S, L, F, B, picks the prefab.
		if (isBulletR) {
			item=Instantiate(bulletR,transform.position,Quaternion.identity);
		} else if (isBulletM) {
			item=Instantiate(bulletM,transform.position,Quaternion.identity);
		}else if (isBulletS) {
			item=Instantiate(bulletS,transform.position,Quaternion.identity);
		}else if (isBulletL) {
			item=Instantiate(bulletL,transform.position,Quaternion.identity);
		}else if (isBulletF) {
			item=Instantiate(bulletF,transform.position,Quaternion.identity);
		}else if (isBulletB) {
			item=Instantiate(bulletB,transform.position,Quaternion.identity);
		}
		BulletExtra be=item.GetComponent<BulletExtra> ();



		// On level 3 the _forceX and _forceY values are copied across; otherwise type 2 gets force
		// 200 and every other type gets 230. Without needAddForce, only forceY is set, to 100.
		if (needAddForce) {
			if (GameContext.currentLevel == 3) {
				be.forceX=this._forceX;
				be.forceY=this._forceY;
			} else if (type == 2) {
				be.force=200;
			}else{
				be.force = 230;
			}
			
		} else {
			be.forceY = 100;
		}
		// Set before the animation plays, so later hits in OnTriggerEnter2D spawn nothing more.
		isDestroy = true;
		anim.Play (Animator.StringToHash (EncryptManager.getInstance().decode("YTcZLVQtQTYbHUk=")));
	}

	void OnTriggerEnter2D(Collider2D other){
		if (other.gameObject.tag == EncryptManager.getInstance().decode("cDcFHlU8Yi4IC1U6")&&!isDestroy) {
			if (type != 2) {
				if (isOpen) {
					SpawExtraBullet ();
				}
			}else {
				SpawExtraBullet ();
			}
		}
	}

	void OnTriggerExit2D(Collider2D other){
		
	}
	/// <summary>
	/// Runs from OnBecameVisible; opening here lets non-type-2 objects spawn until IsClose is
	/// called.
	/// </summary>
	void ActiveObject(){
		isOpen = true;
		isActive = true;
		anim.Play (Animator.StringToHash (EncryptManager.getInstance().decode("YTcZLVMkXTEM")));
		box.enabled = true;
	}

	public void IsOpen(){
		isOpen = true;
	}

	public void IsClose(){
		isOpen = false;
	}
	public void DestroyObj(){
		Destroy (gameObject);
	}
	void OnBecameVisible() {
		ActiveObject ();
	}

	void OnBecameInvisible() {
		if (type == 1 && isActive) {
			Destroy (gameObject);
		}
	}


}
