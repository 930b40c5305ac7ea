using UnityEngine;

public class BrickCollide : MonoBehaviour {

	public int health;
	public Transform[] Buffs;       // 掉落的buff
	private int kind;
	private System.Random rd = new System.Random();

	void Initialized () {
		kind = health;
	}

	void OnCollisionEnter (Collision collision) {
		if (collision.gameObject.GetComponent<BallControl> () == null)
			return;
		GameObject.Find ("EventSystem").SendMessage ("HitBrick");
		if (kind > 3 || --health > 0)   // 大于3的砖块打不碎
			return;
		GameObject.Find ("Map").SendMessage ("BrickCrack", kind);
		if (rd.Next (0, 5) == 0)
			Instantiate (Buffs [rd.Next (0, Buffs.Length)], transform.position, new Quaternion ());
		Destroy (gameObject);
	}
}
