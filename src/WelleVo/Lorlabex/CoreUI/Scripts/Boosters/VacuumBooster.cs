using FendeNor.Lorlabex.Core.BoosterOperations;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Boosters
{
    /// <summary>
    /// The vacuum booster: once chosen, the next touch on the board picks the column it empties.
    /// </summary>
    public class VacuumBooster
    {
        private readonly BoosterManagerUi _boosterManagerUi;

        public VacuumBooster(BoosterManagerUi boosterManagerUi)
        {
            _boosterManagerUi = boosterManagerUi;
        }

        public void Init()
        {
        }

        public void VacuumBoosterButtonTapped()
        {
            _boosterManagerUi.FadeBoard(_boosterManagerUi.VacuumBoosterButton, BoosterType.Vacuum);
            _boosterManagerUi.CurrentLevelManager.CurrentTouchManager.SwitchBooster(TouchManager.TouchState.VacuumBooster);
        }
    }
}
