using UnityEngine;

namespace Assets.Scripts.Game.Core
{
	/// <summary>
	/// The owner's name, best score and Bmob objectId, kept in PlayerPrefs.
	/// </summary>
	public class PlayerData
	{
		public static PlayerData inst = new PlayerData();

		public int GetBestScore()
		{
			return PlayerPrefs.GetInt("bestScore");
		}

		public string GetOwnerUserName()
		{
			return PlayerPrefs.GetString("username");
		}

		public void SetOwnerUserName(string name)
		{
			PlayerPrefs.SetString("username", name);
		}

		public string GetObjectId()
		{
			return PlayerPrefs.GetString("objectId");
		}
	}
}
