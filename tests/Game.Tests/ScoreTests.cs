/*
 * Checks that the match score grows faster than the group, 40, 80 then 200 for sizes 1 to 3, and
 * scales by the ratio: 200 × 1.5 = 300.
 */
using WelleVo.Lorlabex.Core.GameHandlers.Algorithms;
using Xunit;

namespace Game.Tests
{
    public class ScoreTests
    {
        [Fact]
        public void MatchScoreGrowsWithTheGroupAndFollowsTheRatio()
        {
            ScoreCalculator.SetScoreRatio();
            Assert.Equal(40, ScoreCalculator.Calculate(1));
            Assert.Equal(80, ScoreCalculator.Calculate(2));
            Assert.Equal(200, ScoreCalculator.Calculate(3));
            ScoreCalculator.SetScoreRatio(1.5f);
            Assert.Equal(300, ScoreCalculator.Calculate(3));
            // Restores the default ratio for whatever runs next.
            ScoreCalculator.SetScoreRatio();
        }
    }
}
