using System;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Holds the particle systems of ice freezing over a cell.
    /// </summary>
    public class Freezer : MonoBehaviour
    {
        public GameObject iceCube;

        private Action _done;

        /// <summary>
        /// Grows the ice over the cell from the given side (0 up, 1 right, 2 down, 3 left); done
        /// runs once the cell is frozen.
        /// </summary>
        public void startFreezeAnimation(int direction, Action done, BlockUi blockUi)
        {
            _done = done;
            iceCube.SetActive(true);
            StartCoroutine(Freeze());
        }

        private System.Collections.IEnumerator Freeze()
        {
            yield return new WaitForSeconds(0.3f);
            CallDone();
        }

        /// <summary>
        /// Stops the freezing; its done still runs, so what waits on it goes on.
        /// </summary>
        public void CancelAll()
        {
            StopAllCoroutines();
            CallDone();
        }

        private void CallDone()
        {
            Action done = _done;
            _done = null;
            if (done != null)
            {
                done();
            }
        }
    }
}
