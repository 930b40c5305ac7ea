using System.IO;
using UnityEngine;

public class LoadSave : MonoBehaviour {

	// 第一次运行: 没有存档时复制默认存档, 然后让选关界面读取
	void Start () {
		if (global.Global.firstRun == false) {
			enabled = false;
			return;
		}
		if (File.Exists (global.Global.saveflie) == false)
			File.Copy (Application.streamingAssetsPath + "/save.txt", global.Global.saveflie);
	}

	// 在 SelevtLevel.Start 之后发送
	void Update () {
		GameObject.Find ("SelectLevelCanvas").SendMessage ("AllowLoadSave");
		enabled = false;
	}
}
