/*
 * Builds a level's brick grid and tracks the bricks left, balls in play, lives, score and combo,
 * moving between waiting, playing and finished states. Start fills an 18×10 Matrix, either at
 * random for Level 0 or from the save file, and then spawns one brick for each nonzero cell.
 * BrickCrack, AddBall and SubtractBall are never called inside this class; they update the score
 * text and can lead to DescreateLife and GameOver, or to Succeed once Brick_num reaches zero.
 * Succeed writes an unlock flag and the best score back into the save file. Update starts play on
 * a click, pauses on Escape and changes Time.timeScale.
 */
using System.Text;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapInform : MonoBehaviour {

	public GameObject ScoreUI;
	public GameObject Life;
	public GameObject GameHelper;
	public GameObject PauseCanvas;

	private GameObject SoundFX;
	private GameObject SucceedUI;
	private GameObject GameOverUI;
	private int Brick_num = 0;
	private int Brick_num_total = 0;
	/// <summary>
	/// Rows run 0–17 from the top and columns 0–9. A value of 0 is empty, 1–3 is a brick's health,
	/// and any other value spawns a brick that Brick_num does not count.
	/// </summary>
	private int[,] Matrix = new int[18,10];
	private int left_life = 3;
	private int Ball_num = 0;
	private int combo = 0;
	private int score = 0;
	private System.Random rd = new System.Random();
	private int temp;
	private Transform TempBrick;
	private const int WAIT = 1;
	private const int GAMEOVER = 3;
	/// <summary>
	/// Only 1, 2 and 3 are ever assigned in this class, and 2 is written as a literal in Update.
	/// </summary>
	private int game_state = WAIT;          //游戏:0--初始状态,1--游戏等待发射小球,2--游戏中,3--游戏结束
	public Transform Brick;
	public Transform Wall;
    private GameObject Player;
    private float hitTime = 0; // 记录上一回合击中砖头的时间
	// Use this for initialization
	void Start () {
		SucceedUI = GameObject.Find("Succeed");
		SucceedUI.SetActive(false);
		GameOverUI=GameObject.Find("Game Over");
		GameOverUI.SetActive(false);
		// GameOver and Succeed disable PlayerControl, so a reloaded scene turns it back on here.
		GameObject.Find("Player").GetComponent<PlayerControl>().enabled = true;
		SoundFX = GameObject.Find("EventSystem");

		// The static flag is cleared after the first display, so a Restart or NextLevel reload
		// does not show the help panel again.
		if (global.Global.showHelp == true) {
			GameHelper.SetActive(true);
			global.Global.showHelp = false;
		}
		// 生成砖块格局
		Player=GameObject.Find("Player");
		// Icons are spaced 0.42 apart: x = 1.7, 2.12 and 2.54 for three lives. DescreateLife later
		// finds them by the LIFE tag.
		GameObject[] lives_Sprite = new GameObject[left_life];
		for (int i = 0; i < left_life; i++) {
			lives_Sprite[i]=Instantiate (Life, new Vector3 (1.7f + i * 0.42f, -4.8f, -1.0f), new Quaternion ());   
		}
									    
		if (global.Global.Level == 0) {
			for (int i = 0; i < 18; i++) {
				for (int j = 0; j < 10; j++) {
					// Next(1,10) yields 1–9. Values 1–5 give health 1 (5 in 9), 6–8 give health 2
					// (3 in 9), and 9 gives health 3 (1 in 9).
					temp =rd.Next(1,10);
					if (temp <= 5) {
						Matrix [i,j] = 1;
					}
					else if (temp <= 8) {
						Matrix [i, j] = 2;
					} 
					else
						Matrix [i,j] = 3;
				}
			}
		} 
		else if (global.Global.Level == 1) {
			string fileName = global.Global.saveflie;
			StreamReader sr = new StreamReader(fileName);
			string line;
			string[] result = new string[10];

			// Skips the unlock-flag line. Level 1's 18 grid rows follow it directly.
			sr.ReadLine ();
			for (int i = 0; i < 18; i++) {
				line = sr.ReadLine ();
				result = line.Split (' ');

				// A row with fewer than 10 tokens leaves its remaining cells at 0, which means
				// empty. Each token must parse as an integer.
				for (int j = 0; j < result.Length; j++) {
					Matrix [i, j] = System.Convert.ToInt32(result [j]);
				}
			}
			sr.Close ();
		}
		else {
			string fileName = global.Global.saveflie;
			StreamReader sr = new StreamReader(fileName);
			string line;
			string[] result = new string[10];
			// Each level block takes 19 lines (18 rows plus a "LevelN:score" line) after the flag
			// line. Level 2 skips 19·1+1 = 20 lines.
			for (int i = 0; i < 19 * (global.Global.Level - 1)+1; i++)
				sr.ReadLine ();
			for (int i = 0; i < 18; i++) {
				line = sr.ReadLine ();
				result = line.Split (' ');
				for (int j = 0; j < result.Length; j++) {
					Matrix [i, j] = System.Convert.ToInt32(result [j]);
				}
			}
			sr.Close ();
		}

		for (int i = 0; i < 18; i++) {
			for (int j = 0; j < 10; j++) {
				switch(Matrix [i,j]){
					case 1: 
						TempBrick =Instantiate (Brick, new Vector3 (XToCol (j), YToRow (i), 0.0f), new Quaternion ());   
						TempBrick.GetComponent<BrickCollide>().health = 1;  
						TempBrick.SendMessage("Initialized");
						Brick_num++;Brick_num_total++;break;
					case 2: 
						TempBrick = Instantiate (Brick, new Vector3 (XToCol (j), YToRow (i), 0.0f), new Quaternion ());  
						TempBrick.GetComponent<BrickCollide>().health = 2; 
						TempBrick.SendMessage("Initialized");
						Brick_num++;Brick_num_total++;break;
					case 3: 
						TempBrick = Instantiate (Brick, new Vector3 (XToCol (j), YToRow (i), 0.0f), new Quaternion ());  
						TempBrick.GetComponent<BrickCollide>().health = 3;
						TempBrick.SendMessage("Initialized");
						Brick_num++;Brick_num_total++;break;
					case 0: break;
					// These bricks get UInt16.MaxValue health and are left out of Brick_num, so a
					// level can be cleared without breaking them.
					default: TempBrick = Instantiate (Brick, new Vector3 (XToCol (j), YToRow (i), 0.0f), new Quaternion());
						TempBrick.GetComponent<BrickCollide>().health = System.UInt16.MaxValue;
						TempBrick.SendMessage("Initialized");
						break;

				}
			}
		}

	}

	/// <summary>
	/// Maps grid row y to world y: row 0 → 4.835, row 17 → −0.095.
	/// </summary>
	float YToRow(int y) {
		return 4.835f - y*0.29f;
	}

	/// <summary>
	/// Maps grid column x to world x: column 0 → −2.49545, column 9 → 2.4955.
	/// </summary>
	float XToCol(int x) {
		return -2.49545f + x * 0.55455f; 
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so lifes.Length still counts the icon being
	/// removed; a length of 1 means the last life is gone. The GAMEOVER check stops GameOver from
	/// running twice. Otherwise the state returns to WAIT, so the next click launches a ball.
	/// </summary>
	void DescreateLife() {
		GameObject[] lifes = GameObject.FindGameObjectsWithTag ("LIFE");
		Destroy(lifes[0]);
		left_life--;
		if (lifes.Length == 1 && game_state != GAMEOVER) {
			GameOver ();
		} 
		else {
			game_state = WAIT;
		}
	}

	void AddBall(int num) {
		Ball_num += num;
	}

	/// <summary>
	/// Each lost ball costs descore (default −20), but losing the last ball costs −500 plus a life.
	/// The score floors at 0: with 300 points, losing the last ball leaves 0. After GAMEOVER the
	/// ball count still drops, but nothing else changes.
	/// </summary>
	void SubtractBall(int descore = -20) {
		Ball_num--;
		int temp = 0;
		if (game_state == GAMEOVER) return;
		if (Ball_num == 0) {
			temp = -500;
		} else
			temp = descore;

		if (score + temp < 0)
			score = 0;
		else
			score += temp;
		ScoreUI.GetComponent<UnityEngine.UI.Text> ().text = "Score:" + score.ToString () + "( " + temp.ToString () + " )";
		// Stopping first makes the pop animation restart even if it is still playing.
		ScoreUI.GetComponent<Animation> ().Stop ();
		ScoreUI.GetComponent<Animation> ().Play ();
		if (Ball_num == 0) {
			DescreateLife ();
			SoundFX.SendMessage ("Dead");
			GameObject.Find ("Player").SendMessage ("Reset");
			DestroyBuff ();
		}
	}

	public float GetProportion() {
		// Ratio of counted bricks still standing: 45 of 90 gives 0.5. When no counted bricks were
		// spawned, the float division gives NaN.
		return Brick_num * 1.0f / Brick_num_total;
	}

	public int GetBallNum() {
		return Ball_num;
	}

	void DestroyBuff() {
		GameObject[] buff = GameObject.FindGameObjectsWithTag ("BUFF");
		foreach (GameObject g in buff) {
			Destroy (g);
		}
	}

	/// <summary>
	/// Does a text substitution of "LevelN:old" with "LevelN:new" on the whole file contents for
	/// the current level.
	/// </summary>
	char[] RenewScore(char[] fileContain,int newScore,int oldScore) {
		StringBuilder builder = new StringBuilder(new string(fileContain));
		builder.Replace("Level"+global.Global.Level.ToString()+":"+oldScore.ToString(), "Level"+global.Global.Level.ToString()+":"+newScore.ToString());
		return builder.ToString().ToCharArray();

	}

	void GameOver() {
		game_state = GAMEOVER;
		SoundFX.SendMessage ("GameOver");
		GameObject.Find ("Player").GetComponent<PlayerControl> ().enabled = false;
		GameOverUI.SetActive (true);
	}

	void Succeed() {
		game_state = GAMEOVER;
		SoundFX.SendMessage ("Succeed");
		GameObject.Find ("Player").GetComponent<PlayerControl> ().enabled = false;
		DestroyBuff ();
		// The code snippet is conduct in purpose of record the user's proress
		if (global.Global.Level != 0) {
            // Renew
  
			StreamReader sr = new StreamReader(global.Global.saveflie);
			char[] fileContain = sr.ReadToEnd ().ToCharArray ();
			// The flag line holds one character per level, separated by single spaces, so index
			// 2·Level is the next level's flag. Finishing Level 1 sets index 2, which unlocks
			// Level 2.
			if (global.Global.Level < global.Global.Level_num)
				fileContain [2 * global.Global.Level] = '1';
			sr.Close ();

            // Skips Level·19 lines to reach this level's score line. Level 2 skips 38 lines (flag
            // line, 18 rows, Level 1's score line, 18 rows) and reads the 39th.
            sr = new StreamReader(global.Global.saveflie);
            // The code snippet is to read the highest score of Level
            for (int i = 0; i < global.Global.Level * 19; i++)
                sr.ReadLine();
            char[] record = sr.ReadLine().ToCharArray();
            sr.Close();
            int index = 0;
            // The score is whatever follows the first ':' on the line.
            for (; record[index] != ':'; index++);
            index++;
            int oldScore = int.Parse(new string(record, index, record.Length - index));
            int newScore = oldScore;
            if (newScore < score)
                newScore = score;
            Debug.Log(newScore);
            fileContain = RenewScore(fileContain,newScore,oldScore);

			// Overwrites the whole save file with the edited contents.
			StreamWriter sw = new StreamWriter (global.Global.saveflie);
			sw.Write (fileContain);
			sw.Close ();

			// "New record" shows only when the score strictly beats the stored one.
			SucceedUI.GetComponent<Text> ().text = "Succeed\n得分：" + score.ToString()+((score > oldScore)?"\n(新记录!)":string.Empty);
			SucceedUI.SetActive (true);
		}
        else {
			SucceedUI.GetComponent<Text> ().text = "Succeed\n得分：" + score.ToString();
            SucceedUI.SetActive(true);
			// Random levels keep no record and have no next level, so the button is hidden.
			GameObject.Find ("NextLevel").SetActive (false);
		}
	}

    // 自定义的调整combo的sigmoid函数
    float ExSigmoid()
    {
        // Equals 5/(1+4^((10−combo)/9)). combo 1 → 1.0, combo 10 → 2.5, and the value approaches 5
        // as combo grows.
        return 5/(1+Mathf.Exp((10-combo)*Mathf.Log(4)/9)); // 通过数学推理可得
    }

    public void DestroyCharge(GameObject ball1, GameObject ball2)
    {
        // Next(0,2) returns 0 or 1 with equal chance.
        if (rd.Next(0, 2) == 1) // 随机销毁一个球
        {
            Destroy(ball1);
        }
        else
        {
            Destroy(ball2);
        }
    }

    void BrickCrack(int tag) {
		Brick_num--;
		// The combo carries on only if this crack comes within 1 second of the previous one;
		// otherwise it restarts at 1.
		if (Time.time - hitTime > 1.0f)
			combo = 1;
        else
			combo++;

		SoundFX.SendMessage ("BrickCrack", combo);
		hitTime = Time.time;
        int temp = tag*10;
        // Points are tag·10 times the combo factor, truncated. tag 2 on a first hit → 20; tag 2 at
        // combo 10 → 50.
        temp = (int)(temp * 1.0 * ExSigmoid());
        score += temp;
		// 同时记录上次打的时间，用于计算combo
		ScoreUI.GetComponent<UnityEngine.UI.Text>().text = "Score:" + score.ToString()+"  ( +"+temp+" )";
		ScoreUI.GetComponent<Animation> ().Stop ();
		ScoreUI.GetComponent<Animation> ().Play ();

		// Only bricks counted in Brick_num can bring this to zero.
		if (Brick_num == 0) {
			Succeed ();
		}

	}

	void ResumeGame() {
		// Resets the speed to 1, which also discards any change made with the keypad keys.
		Time.timeScale = 1;
		PauseCanvas.SetActive (false);
	}

	void ExitGame() {
		game_state = GAMEOVER;
		Application.Quit ();
	}
		
	void NextLevel () {
		// Works only for levels loaded from the save file and below Level_num. Reloading scene
		// "01" makes Start read the next level's block.
		if (global.Global.Level < global.Global.Level_num && global.Global.Level != 0) {
			global.Global.Level++;
			SceneManager.LoadScene ("01");
		}
	}

	void Restart () {
		Time.timeScale = 1;
		SceneManager.LoadScene ("01");
	}

	void RrturnToMenu () {
		Time.timeScale = 1;
		SceneManager.LoadScene ("Begin");
	}
		
	void Update() {
		// A timeScale of 0 means paused, so no input is handled.
		if (Time.timeScale == 0) return;	// 暂停时不响应
		if (Input.GetMouseButtonDown (0) && game_state == WAIT) {
			game_state = 2;
			// State 2 is play. Player.Begin launches the waiting ball.
			Player.SendMessage ("Begin");
		}

		if (Input.GetKeyDown (KeyCode.Escape) && game_state != GAMEOVER) {
			Time.timeScale = 0;
			SoundFX.SendMessage ("Pause");
			PauseCanvas.SetActive (true);
		}
			
		// Speed Control
		if (Input.GetKeyDown (KeyCode.KeypadPlus)) {
			Time.timeScale += 0.2f;
		}

		if (Input.GetKeyDown (KeyCode.KeypadMinus)) {
			// The floor of 0.2 keeps slowing down from reaching 0, which Update would treat as
			// paused. The + key has no upper limit.
			Time.timeScale = Mathf.Max (0.2f, Time.timeScale - 0.2f);
		}
	}
															 
}
