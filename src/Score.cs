/*
 * Keeps the running score in a static field and the best score in PlayerPrefs. AddToScore raises
 * the stored high score as soon as the total passes it, and ResetScore leaves the high score
 * unchanged.
 */
using UnityEngine;

public class Score  {

	public const string highScoreString = "HighScore";
	public const int defaultHighScore = 0;

	private static int playerScore = 0;

	public static void AddToScore(int score)
	{
        playerScore += score;

        int previousHighScore = PlayerPrefs.GetInt(highScoreString, defaultHighScore);
        if (playerScore > previousHighScore)
        {
            PlayerPrefs.SetInt(highScoreString, playerScore);
        }
	}

	public static int GetScore()
	{

        return playerScore;
	}

	public static void ResetScore()
	{
		playerScore = 0;
	}
    
	public static int GetHighScore()
	{
		return PlayerPrefs.GetInt(highScoreString, defaultHighScore);
	}
	public static void ResetHighScore()
	{
		PlayerPrefs.SetInt(highScoreString, defaultHighScore);
	}
    
}
