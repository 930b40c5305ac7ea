using UnityEngine;

public class UIAnimation : MonoBehaviour {

	public AnimationClip enter;
	public AnimationClip quit;
	/// <summary>
	/// The clip is set before Play so that Play uses it; requires an Animation component.
	/// </summary>
	private void Enter() {
		gameObject.GetComponent<Animation> ().clip = enter;
		gameObject.GetComponent<Animation> ().Play ();
	}

	private void Quit() {
		gameObject.GetComponent<Animation> ().clip = quit;
			gameObject.GetComponent<Animation> ().Play ();
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
