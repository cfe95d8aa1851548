// Stand-in for the dreamlo web leaderboard client: AddScore keeps each name's best score (with the
// unit it was made with) in this process instead of sending it to the web service, and logs what it
// was sent. Like the web service, it outlives a scene change: the one made at boot is kept, and
// later ones step aside.
using System.Collections.Generic;
using UnityEngine;

public class dreamloLeaderBoard : MonoBehaviour
{
	public static dreamloLeaderBoard obj;

	public struct Score
	{
		public string playerName;
		public int score;
		public int unit;
	}

	readonly Dictionary<string, Score> scores = new Dictionary<string, Score>();

	void Awake()
	{
		if (obj != null)
		{
			Destroy(gameObject);
			return;
		}
		obj = this;
		DontDestroyOnLoad(gameObject);
	}

	public void AddScore(string playerName, int totalScore, int unit)
	{
		bool best = !scores.TryGetValue(playerName, out Score old) || totalScore > old.score;
		Debug.Log("[dreamlo] " + playerName + " " + totalScore + (best ? ": best score kept" : ": below the best " + old.score));
		if (best)
			scores[playerName] = new Score { playerName = playerName, score = totalScore, unit = unit };
	}
}
