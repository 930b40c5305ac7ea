using UnityEngine;

public class Test : MonoBehaviour {

	public bool isauto;
	// Use this for initialization
	private string Inform;
	public int flag;
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Marks this object 1 and the other 2; the other object must carry a Test component.
	/// </summary>
	void OnCollisionEnter(Collision collision) {
		flag = 1;
		collision.gameObject.GetComponent<Test>().flag = 2;
	}

	void OnTriggerEnter (Collider other) {
		Debug.Log ("物体" + this.name + "触发了OnTriggerEnter");
	}
}
