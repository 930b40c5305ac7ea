/*
 * Runs the level-select carousel. It reads the save file's first line to learn which levels are
 * unlocked and each level's score line to learn its best score. It then shows either a lock or a
 * record label on each page. The Preview object slides by one page width x_a per step and wraps at
 * both ends. The save is loaded in Start unless firstRun is set; otherwise Update loads it after
 * AllowLoadSave sets the flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SelevtLevel : MonoBehaviour {


	private GameObject Preview;
	private GameObject[] lockFlag = new GameObject[global.Global.Level_num];
	private GameObject[] record = new GameObject[global.Global.Level_num];
	float x_a =1200, x_r=1200;
	bool[] isLocking=new bool[global.Global.Level_num];
	private int presentLevel_index;
	private bool allowLoadSave;
	// Use this for initialization
	void Start () {
		allowLoadSave = false;
		// Scales the 1200-unit page width to the screen: with a reference height of 1920 and a
		// screen height of 960, x_a becomes 600.
		x_a = x_r * (Screen.height / GameObject.Find ("SelectLevelCanvas").GetComponent<UnityEngine.UI.CanvasScaler> ().referenceResolution.y);
		Preview = GameObject.Find ("Preview");
		if (global.Global.firstRun == false)
			Reflash ();
	}

	void AllowLoadSave() {
		allowLoadSave = true;
	}

	void SelectRight() {
		if (presentLevel_index == global.Global.Level_num-1)
			Preview.transform.Translate (x_a*(global.Global.Level_num-1), 0,0);
		else
			Preview.transform.Translate (-x_a, 0,0);
		presentLevel_index = ++presentLevel_index % global.Global.Level_num;
	}

	void SelectLeft() {
		if (presentLevel_index == 0) {
			presentLevel_index = global.Global.Level_num - 1;
			Preview.transform.Translate (-x_a * (global.Global.Level_num - 1), 0,0);
		} else {
			presentLevel_index--;
			Preview.transform.Translate (x_a, 0,0);
		}
	}

	void AdjustPosition() {
		// Shifts by the page difference between presentLevel_index and the 1-based presentLevel.
		float temp = -( presentLevel_index + 1 - global.Global.presentLevel)*x_a;
		Preview.transform.Translate (temp, 0, 0);
		Debug.Log (temp);
	}

	void ReflashScore() {
		StreamReader sr = new StreamReader (global.Global.saveflie);
        // The layout matches MapInform: a flag line, then for each level 18 rows followed by a
        // "LevelN:score" line.
        sr.ReadLine();
		for (int i = 1; i <= global.Global.Level_num; i++) {
			for (int j = 0; j < 18; j++)
				sr.ReadLine ();
            string line = sr.ReadLine();
            int index = 0;
            for (; index<line.Length && line[index] != ':'; index++);
            // The label shows the text after the first ':'.
            record[i-1].GetComponent<UnityEngine.UI.Text>().text = "Level"+i.ToString()+"\n最高分: "+line.Remove(0,index+1);
		}
		sr.Close ();
	}
		

	void Reflash() {
		for (int i = 1; i <= global.Global.Level_num; i++) {
			lockFlag [i - 1] = GameObject.Find ("SelectLevelCanvas/Preview/Level" + Convert.ToString (i) + "/Locked");
			record [i - 1] = GameObject.Find ("SelectLevelCanvas/Preview/Level" + Convert.ToString (i) + "/Record");
		}
		StreamReader sr = new StreamReader (global.Global.saveflie);
		// Each "1" token unlocks its level. The loop overwrites presentLevel each time, so it ends
		// on the last unlocked level: "1 1 0" gives presentLevel 2 and index 1.
		string[] line0 = sr.ReadLine ().Split (' ');
		sr.Close ();
		for (int i = 0; i < line0.Length; i++) {
			if (Convert.ToInt32 (line0 [i]) == 1) {
				global.Global.presentLevel = i + 1;
				presentLevel_index = i;
				lockFlag [i].SetActive (false);
				record [i].SetActive (true);
				isLocking [i] = false;
			} else {
				lockFlag [i].SetActive (true);
				record [i].SetActive (false);
				isLocking [i] = true;
			}
		}

		ReflashScore ();

		// Slides Preview left by index·x_a, onto the page of that level.
		Preview.transform.Translate (-(presentLevel_index % global.Global.Level_num)* x_a , 0, 0);
	}

	void StartGame() {
		// Locked levels cannot be started.
		if (isLocking [presentLevel_index] == true)
			return;
		global.Global.Level = presentLevel_index+1;
		SceneManager.LoadScene ("01");
	}

	void Show() {
		this.gameObject.SetActive (true);
	}
	// Update is called once per frame
	void Update () {
		if (allowLoadSave == true) {
			Reflash ();
			allowLoadSave = false;
			global.Global.firstRun = false;
		}
	}
}
