using FendeNor.Lorlabex.Core.BoosterOperations;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Boosters
{
    /// <summary>
    /// The paintbrush booster (or the skill that works like it): once chosen, the next touch on
    /// the board is where it paints.
    /// </summary>
    public class PaintbrushBooster
    {
        public LevelManager CurrentLevelManager;

        public void PaintbrushBoosterButtonTapped(bool isSkill)
        {
            CurrentLevelManager.CurrentBoosterManagerUi.EnterBoosterUseState(BoosterType.Paintbrush, isSkill);
        }
    }
}
