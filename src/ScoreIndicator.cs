/*
 * Shows the character's score as grouped digits, redraws it on every ScoreChanged and unsubscribes
 * in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScoreIndicator: MonoBehaviour {
	
	private void Start() {
		GameData.Character.ScoreChanged += ScoreChanged;
		SetScore(GameData.Character.Score);
	}
	
	private void OnDestroy() {
		GameData.Character.ScoreChanged -= ScoreChanged;
	}
	
	private void ScoreChanged(object sender, EventArgs e) {
		SetScore(GameData.Character.Score);
	}
	
	private void SetScore(int score) {
		// 1234567 becomes "1,234,567" where commas group digits.
		string scoreText = string.Format("{0:n0}", score);
		GetComponent<Text>().text = scoreText;
	}

}
