using UnityEngine;

public class BallControl : MonoBehaviour {

	public float speed = 5.0f;

	void Launch () {
		Fly (new Vector3 (0.0f, speed, 0.0f));
	}

	void ExLaunch (bool right) {
		Fly (new Vector3 (right ? speed : -speed, speed, 0.0f));
	}

	void Fly (Vector3 velocity) {
		GetComponent<Rigidbody> ().velocity = velocity;
		GameObject.Find ("Map").SendMessage ("AddBall", 1);
		GameObject.Find ("EventSystem").SendMessage ("Launch");
	}

	// 从底部掉出
	void OnTriggerEnter (Collider other) {
		GameObject.Find ("Map").SendMessage ("SubtractBall", -20);
		Destroy (gameObject);
	}

	// 两球相撞, 两个球都会收到, 只由一个处理
	void OnCollisionEnter (Collision collision) {
		if (collision.gameObject.GetComponent<BallControl> () == null || collision.gameObject.GetInstanceID () < gameObject.GetInstanceID ())
			return;
		GameObject map = GameObject.Find ("Map");
		map.GetComponent<MapInform> ().DestroyCharge (gameObject, collision.gameObject);
		map.SendMessage ("AddBall", -1);
	}
}
