using UnityEngine;

/// <summary>
/// State shared across scenes: sound, game state, the selected level, each level's targets and its time.
/// </summary>
public class GameGlobalInfo
{
	public static class GlobalInfo
	{
		public enum enumGameState { Ingame, LevelEnd }
		public static enumGameState gameState;
		public static bool soundFlag = true;
		public static bool hideBanner;
		public static bool groundFlag;
		public static int selLevelNo;
		// Catches each level counts, per category; index 4 is the last level.
		public static int[] swimmanKills = { 3, 3, 3, 0, 0 };
		public static int[] boatmanKills = { 2, 0, 0, 0, 0 };
		public static int[] yachtmanKills = { 0, 0, 2, 4, 0 };
		public static int[] beachmanKills = { 0, 2, 0, 0, 0 };
		public static int[] housemanKills = { 0, 0, 0, 0, 3 };
		// Seconds a full bar lasts; StartLevel copies it to currTimes.
		public static float initTimeLimit = 60f;
		public static float currTimes = 60f;
		// Bonus time factor for each catch.
		public static float timeLimit = 5f;
		
		public static int getMaxLevel()
		{
			return PlayerPrefs.GetInt("MaxLevel");
		}
	}
}
