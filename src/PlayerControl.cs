/*
 * Moves the paddle left and right from keys or touches and owns the ball that waits to be
 * launched. Reset puts the paddle at Begin_Position, spawns a ball just above it and returns the
 * state to INSTANTIATED. Begin switches to SHOOTED and tells that ball to launch. LaunchTwoBall
 * and SpeedUp do nothing before launch, and Update ignores input in the GAMEOVER and STOP states.
 */
using UnityEngine;

public class PlayerControl : MonoBehaviour {

	private const int INSTANTIATED = 1;
	private const int SHOOTED = 2;
	private const int GAMEOVER = 3;
	private const int STOP = 4;

	private int state = INSTANTIATED;             // 状态 1 初始化，2 投球，3 接球，4 死亡
	private Transform Ball_Entity;
	public Vector3 LauchDirection;
	public float speed = 8.0f;
	public float scale = 1.0f;
    public Transform Ball;
    public bool PCMode;
	public  Vector3 Begin_Position = new Vector3(0.0f,-4.6f,0.0f); // 记录板子初始位置

	public int GetState() {
		return state;
	}

	// Ball for bouncing
	private void Begin () {
		state = SHOOTED;
		Ball_Entity.SendMessage("Launch");
	}

	private void Reset() {
		transform.position = Begin_Position ;
		Ball_Entity = Instantiate (Ball, new Vector3 (0.0f, -4.42f, 0.0f), new Quaternion ());
		state = INSTANTIATED;
		// Start calls Reset, so any speed set in the Inspector is replaced by 5.
		speed = 5.0f;
	}

	public float force = 20.0f;
	private void LaunchTwoBall()
    {
        if(state==INSTANTIATED) //小球无发射前无法发射
        {
            return;
        }
		// Two extra balls appear 0.2 to each side of the paddle and 0.14 above it, and are
		// launched with opposite flags.
		Transform Ball_Entity2 = Instantiate (Ball, new Vector3 (transform.position.x-0.2f, transform.position.y+0.14f, 0.0f), new Quaternion ());
		Transform Ball_Entity3 = Instantiate (Ball, new Vector3 (transform.position.x+0.2f, transform.position.y+0.14f, 0.0f), new Quaternion ());
		Ball_Entity2.SendMessage ("ExLaunch", false);
		Ball_Entity3.SendMessage ("ExLaunch", true);
	}
    private void SpeedUp()
    {
        if (state == INSTANTIATED) 
        {
            return;
        }
        speed++;
    }
	// Use this for initialization
	void Start () {
		Reset ();
	}
	
	// Update is called once per frame
	void Update () {
		if (state == GAMEOVER || state == STOP) { // 游戏结束,无法操作
			return;
		}

		// The move is along the local y axis while the limit is checked on world x. The paddle
		// stops near ±2.1, but it can pass that by up to one frame's step.
		if (PCMode == true && Input.GetKey (KeyCode.A)) {
			if (transform.position.x > -2.1f)
				transform.Translate (0.0f, speed * Time.deltaTime, 0.0f);
		}

		if (PCMode == true && Input.GetKey (KeyCode.D)) {
			if (transform.position.x < 2.1f)
				transform.Translate (0.0f, -speed * Time.deltaTime, 0.0f);
		}

		// Outside PCMode any touch counts; in PCMode exactly one touch does. The left half of the
		// screen moves like A and the right half like D; a touch exactly at the midpoint does
		// nothing.
		if ((PCMode==false && Input.touchCount > 0) || Input.touchCount == 1) {
			Vector2 position1 = Input.touches [0].position;
			if (position1.x < Screen.width/2) {
				if (transform.position.x > -2.1f)
					transform.Translate (0.0f, speed * Time.deltaTime, 0.0f);
			} else if (Input.touches [0].position.x > Screen.width/2) {
				if (transform.position.x < 2.1f)
					transform.Translate (0.0f, -speed * Time.deltaTime, 0.0f);
			}
		}
	}

	void OnTriggerEnter (Collider other) {
	}
}
