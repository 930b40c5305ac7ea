/*
 * Plays one of this object's AudioSources, chosen by position in the order UIEnter, UIQuit, Left,
 * Right.
 */
using UnityEngine;

public class UISound : MonoBehaviour {

	enum SoundType {UIEnter,UIQuit,Left,Right};
	private AudioSource[] SoundFX;
	// Use this for initialization
	void Start () {
		SoundFX = gameObject.GetComponents<AudioSource> ();
	}

	private void UIEnter() {
        SoundFX [(int)SoundType.UIEnter].Play ();
	}

	private void UIQuit() {
		SoundFX [(int)SoundType.UIQuit].Play ();
	}

	private void Left() {
		SoundFX [(int)SoundType.Left].Play ();
	}

	private void Right() {
		SoundFX [(int)SoundType.Right].Play ();
	}
	// Update is called once per frame
	void Update () {
		
	}
}
