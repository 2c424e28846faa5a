/*
 * While F is held, it plays a decoded animation and fires volleys of pooled bullets that move
 * right. Releasing F plays another decoded animation.
 */
using UnityEngine;

public class TestObjectPooling : MonoBehaviour {

	public GameObject bullet;
	public Transform posBullet;
	public ObjecPooling objPool;
	public Transform[] arrPosbullet;
	private Animator anim;
	private  float nextTime;
	private float fireRate = 0.2f;
	void Start () {
		anim = GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update () {

		if (Input.GetKey(KeyCode.F)) {
			anim.Play (EncryptManager.getInstance().decode("VCsbFw=="));
			Fire2 ();
			
		} else if(Input.GetKeyUp(KeyCode.F)) {
			anim.Play (EncryptManager.getInstance().decode("WyYFFw=="));
		}
	
	}
	void Fire()
	{
		if (Time.time>nextTime) {
			nextTime=Time.time+fireRate;
			GameObject bullet=objPool.GetPooledBulletM();
			if(bullet==null){
				return;
			}
			bullet.transform.position=posBullet.position;
			bullet.transform.rotation=Quaternion.identity;
			bullet.SetActive(true);
			bullet.GetComponent<Bullet>().vectorMove=Vector2.right;
		}
	}
	void Fire2()
	{
		// With fireRate at 0.2, a volley starts at most every 0.2 s, about five per second;
		// nextTime advances even when the pool runs dry.
		if (Time.time>nextTime) {
			nextTime=Time.time+fireRate;
			for(int i=0;i<arrPosbullet.Length;i++)
			{
				GameObject bullet=objPool.GetPooledBulletM();
				// An empty pool ends the volley early, so spawn points later in arrPosbullet get
				// no bullet this time.
				if(bullet==null){
					return;
				}
				bullet.transform.position=arrPosbullet[i].position;
				bullet.transform.rotation=arrPosbullet[i].localRotation;
				bullet.SetActive(true);
				bullet.GetComponent<Bullet>().vectorMove=Vector2.right;
			}

		}
	}
}
