/*
 * Unity component that only holds two public GameObject references and has no behavior of its own.
 */
using UnityEngine;


namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
    public class BucketImageHolderScript : MonoBehaviour
    {
        public GameObject FrontGo;
        public GameObject BackGo;

    }
}
