using UnityEngine;

public class Buff : MonoBehaviour {

	public string Message;          // LaunchTwoBall 或 SpeedUp
	public float speed = 2.0f;

	void Update () {
		transform.Translate (0.0f, -speed * Time.deltaTime, 0.0f);
		if (transform.position.y < -5.0f)
			Destroy (gameObject);
	}

	// 被板子接住
	void OnTriggerEnter (Collider other) {
		other.SendMessage (Message);
		Destroy (gameObject);
	}
}
