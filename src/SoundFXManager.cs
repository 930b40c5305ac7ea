/*
 * Plays sound effects on request by name. Each sound picks an AudioSource by its position among
 * this object's AudioSources, in the same order as FXtype.
 */
using UnityEngine;

public class SoundFXManager : MonoBehaviour {
	// Use this for initialization
	private AudioSource[] SoundFX;

	enum FXtype {hitBrick,launch,dead,succeed,gameover,pause,brickCrack,clickUIEnter,clickUIQuit};

	void Start () {
		SoundFX = gameObject.GetComponents<AudioSource> ();
	}
	
	void HitBrick () {
		SoundFX [(int)FXtype.hitBrick].Play ();
	}

	void BrickCrack(int combo) {
		// Pitch rises by 0.1 per combo step: combo 1 → 1.0, combo 5 → 1.4.
		SoundFX [(int)FXtype.brickCrack].pitch = 1 + (combo - 1) * 0.1f;
		SoundFX [(int)FXtype.brickCrack].Play ();
	}
	void GameOver() {
		SoundFX [(int)FXtype.gameover].Play ();
	}
	void Succeed() {
		SoundFX [(int)FXtype.succeed].Play ();
	}

	void Pause() {
		SoundFX [(int)FXtype.pause].Play ();
	}

	void Launch() {
		SoundFX [(int)FXtype.launch].Play ();
	}

	void Dead() {
		SoundFX [(int)FXtype.dead].Play ();
	}

	void UIEnter() {
		SoundFX [(int)FXtype.clickUIEnter].Play ();
	}
	void UIQuit() {
		SoundFX [(int)FXtype.clickUIQuit].Play ();
	}
	// Update is called once per frame
	void Update () {
		
	}
}
