using UnityEngine;

namespace global {
	public static class Global {
		public static int Level = 0;            // 0: 直接打开场景, 随机生成
		public static int Level_num = 5;
		public static int presentLevel;
		public static string saveflie = Application.persistentDataPath + "/save.txt";
		public static bool firstRun = true;
		public static bool showHelp = true;
	}
}
