/*
 * Keeps the running score and the stored high score, adding a fixed number of points per
 * ScoreTypes value and raising scoreUpdated with both after each addition. Points earned in
 * goddess form are multiplied by DemiGoddessMultiplier, while a wave clear is worth WaveNumber
 * times 1000.
 */
using UnityEngine;

namespace PelveTor.WW
{
	public class ScoreManager : Common.Singleton<ScoreManager> 
	{
		int score;
		int highScore;


        public int hitScore = 10;
        public int swordDashScore = 50;
        public int shieldDashScore = 50;
        public int punchScore = 75;
        public int booshScore = 100;
        public int killScore = 500;
        public int DemiGoddessMultiplier = 5;

        int tempMult = 1;
        int waveScore = 1000;

        public int Score { get { return score; } }
        public int HighScore { get { return highScore; } }

        public delegate void ScoreEvent(int i, int j);
        public static event ScoreEvent scoreUpdated;

        SpawnManager spawnManagerRef;
        WWManager wwManagerRef;

        // Use this for initialization
        void Start() 
		{
            spawnManagerRef = SpawnManager.Instance;
            wwManagerRef = WWManager.Instance;
            if (PlayerPrefs.HasKey ("HighScore")) 
			{
				highScore = PlayerPrefs.GetInt("HighScore");
			}
			else
			{
				highScore = 0;
			}	

		}

		public void updateScore(ScoreTypes scoreType)
		{
            // Example: a punch adds 75 * 5 = 375 in goddess form and 75 in human form.
            if(wwManagerRef.CurrentForm == PlayerForm.goddess) {
                tempMult = DemiGoddessMultiplier;
            }
            else {
                tempMult = 1;
            }

			switch (scoreType) 
			{
			case (ScoreTypes.hit) :
				score += hitScore * tempMult;
				break;
			case (ScoreTypes.shieldDash) :
				score += shieldDashScore * tempMult;
				break;
			case (ScoreTypes.swordDash) :
				score += swordDashScore * tempMult;
				break;
			case (ScoreTypes.boosh) :
				score += booshScore * tempMult;
				break;
			case (ScoreTypes.punch) :
				score += punchScore * tempMult;
				break;
			case (ScoreTypes.kill) :
				score += killScore * tempMult;
				break;
			case (ScoreTypes.waveClear) :
                    // Not multiplied by form. SpawnManager awards this before it increases its
                    // wave number, so clearing wave 2 adds 2000.
                    waveScore = spawnManagerRef.WaveNumber * 1000;
				score += waveScore;
				break;
			}

			// The high score is written to PlayerPrefs on every call where the score meets or
			// passes it, ties included.
			if (score >= highScore) 
			{
				highScore = score;
				PlayerPrefs.SetInt ("HighScore", highScore);
			}

			scoreUpdated (score, highScore);

		}


	}
}
