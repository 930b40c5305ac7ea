using UnityEngine;

/// <summary>
/// Has no behaviour, since every callback is empty.
/// </summary>
public class Test2 : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
		
	private void OnCollisionEnter(Collision collision) {

	}
}
