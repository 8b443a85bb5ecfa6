/*
 * Shows the wave, score, high score and a meter as TextMesh text. Start writes the first values
 * and reads the stored high score. The wave and score events update their texts, and Update
 * rewrites the meter text every frame from WWManager.transitionAmount.
 */
using UnityEngine;

namespace PelveTor.WW {
	public class PlayerGUI : MonoBehaviour {

		public TextMesh waveText, scoreText, highScoreText, goddessMeterText;

		private WWManager wwManagerRef;

		private string waveString = "Wave: ";
		private string scoreString = "Score: ";
		private string highScoreString = "High Score: ";
		private string transitionString = " / ";

		void Start () {
			SpawnManager.newWave += updateWaveText;
			ScoreManager.scoreUpdated += updateScoreText;

			wwManagerRef = Common.Singleton<WWManager>.Instance;

			waveText.text = waveString + 1;
			scoreText.text = scoreString + 0;
			goddessMeterText.text = 0 + transitionString + wwManagerRef.transitionAmount;

			// With no saved HighScore key, the high score shows 0.
			if(PlayerPrefs.HasKey("HighScore")) {
				highScoreText.text = highScoreString + PlayerPrefs.GetInt("HighScore");
			} else {
				highScoreText.text = highScoreString + 0;
			}
		}

		void updateWaveText (int i) {
			// Each handler checks that its TextMesh still exists before writing to it.
			if(waveText) {
				waveText.text = waveString + i;
			}
		}

		/// <summary>
		/// The first argument is the current score and the second the high score.
		/// </summary>
		void updateScoreText (int i, int j) {
			if(scoreText) {
				scoreText.text = scoreString + i;
			}
			if(highScoreText) {
				highScoreText.text = highScoreString + j;
			}
		}

		void Update () {
			if(goddessMeterText) {
				// After the first frame, this replaces the "0 / amount" text set in Start with the
				// bare transitionAmount.
				goddessMeterText.text = wwManagerRef.transitionAmount.ToString();
			}
		}
	}
}
