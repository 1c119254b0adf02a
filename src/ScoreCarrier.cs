/*
 * Holds a score that the score screen finds by object name.
 */
using UnityEngine;

public class ScoreCarrier : MonoBehaviour {
	public int score;
}
