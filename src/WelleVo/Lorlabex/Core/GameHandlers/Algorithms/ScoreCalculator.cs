/*
 * Computes a score from the number of exploded items and holds fixed bonus values. A static ratio
 * scales every computed score.
 */
using UnityEngine;

namespace WelleVo.Lorlabex.Core.GameHandlers.Algorithms
{
    public static class ScoreCalculator
    {
        public const int ToyScore = 2500;
        public const int ExtraMovesScore = 2500;
        public const int FullClearScore = 15000;

        public const int AIItemScore = 500;

        public static float scoreRatio = 1f;

        public static void SetScoreRatio(float ratio = 1f) { scoreRatio = ratio; }

        public static int Calculate(int itemsExploded)
        {
            float calculatedScore = 0;

            if (itemsExploded == 1)
            {
                calculatedScore = 40;
            }
            else
            {
                // Takes the triangular number minus one, times 40: 2 items give 80, 3 give 200,
                // and 0 gives -40.
                calculatedScore = (itemsExploded * (itemsExploded + 1) / 2 - 1) * 40;
            }

            calculatedScore *= scoreRatio;

            return (int)calculatedScore;
        }
    }
}
