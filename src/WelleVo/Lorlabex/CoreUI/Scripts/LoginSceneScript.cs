using System;
using System.Collections;
using Assets.Scripts.net;
using net;
using net.pomelo;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;
using WelleVo.MatchEngine.Libs.DataStore;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// The first scene's script. It sets up the objects that live through every scene (network,
    /// busy mask, application context, main-thread queue, dialogs, ads), then logs in: server list,
    /// identity, connector entry (which registers the pushes), sync of what the device logged and
    /// has not yet synced, pull of the player's state, version check and game entry. Once logged in it reads the hot update's manifest of levels and,
    /// when the server names a newer client than this one, fetches it (resuming a broken download);
    /// the map scene comes next. Without a server the no-connection dialog shows, and closing it
    /// tries again.
    /// </summary>
    public class LoginSceneScript : MonoBehaviour
    {
        /// <summary>
        /// How long one step may wait for the server before the login gives up.
        /// </summary>
        private const float StepTimeout = 30f;

        /// <summary>
        /// True once the player is logged in and the store holds the pulled state.
        /// </summary>
        public static bool LoggedIn { get; private set; }

        private bool? _stepDone;

        void Awake()
        {
            LoggedIn = false;
            new GameObject("Loom").AddComponent<Loom>();
            Instantiate(Resources.Load("Prefabs/NetWorkModule") as GameObject).GetComponent<NetWorkModule>();
            var mask = Instantiate(Resources.Load("Prefabs/LoadingMask") as GameObject);
            mask.GetComponent<LoadingMask>();
            DontDestroy.AddDontDestroyOnLoad(mask);
            new GameObject("SolvonorApplicationContext").AddComponent<SolvonorApplicationContext>();
            if (DialogManager.Instance == null)
            {
                var dialogs = Instantiate(Resources.Load("Prefabs/DialogManager") as GameObject);
                dialogs.GetComponent<DialogManager>();
                DontDestroy.AddDontDestroyOnLoad(dialogs);
            }
            if (AdService.Instance == null)
            {
                DontDestroy.AddDontDestroyOnLoad(new GameObject("AdService").AddComponent<AdService>().gameObject);
            }
        }

        void Start()
        {
            StartCoroutine(Login());
        }

        private IEnumerator Login()
        {
            yield return Step(() => PomeloHelper.ServerList(Done, Failed));
            yield return Step(() => PomeloHelper.Identity(Constants.Platform, Constants.Channel, Constants.UUID, reconnected => Done(), code => Failed()));
            if (_stepDone == true)
            {
                yield return SyncHelper.Sync();
            }
            yield return Step(() => PomeloHelper.Pull(result =>
            {
                Services.GetDataService().SetValue(DataStoreKey.SyncVersion, result.Get<long>("version"));
                Done();
            }, Failed));
            yield return Step(() => PomeloHelper.CheckSyncVersion((version, contextTime, attachmentTime, mailShown) =>
            {
                Services.GetDataService().SetValue(DataStoreKey.ContextTime, contextTime);
                Done();
            }, code => Failed()));
            yield return Step(() => PomeloHelper.ClientVersion(Done, code => Failed()));
            yield return Step(() => PomeloHelper.EntryGame(Done, Failed));
            if (_stepDone != true)
            {
                yield break;
            }
            Services.GetDataService().Save();
            LoggedIn = true;
            Debug.Log("logged in as " + NPlayer.Instance.PlayerName);
            HotUpdateHelper.instance.Syn();
            if (new Version(NPlayer.Instance.ClientVersoin.currentVersion) > new Version(Constants.ClientVersion))
            {
                string release = HotUpdateHelper.instance.GetServerInfo(NPlayer.Instance.ClientVersoin.downloadUrl);
                if (release != null)
                {
                    HotUpdateHelper.instance.APKDownLoad(release);
                }
            }
            SceneManager.LoadLevel(SceneName.Map);
        }

        /// <summary>
        /// Runs one step of the login unless one before has failed, and waits for its answer; a
        /// step that fails or gets none in time shows the no-connection dialog.
        /// </summary>
        private IEnumerator Step(Action request)
        {
            if (_stepDone == false)
            {
                yield break;
            }
            _stepDone = null;
            float end = Time.time + StepTimeout;
            request();
            while (_stepDone == null && Time.time < end)
            {
                yield return null;
            }
            if (_stepDone != true)
            {
                _stepDone = false;
                DialogManager.Instance.ShowNoConnectionDialog(() =>
                {
                    _stepDone = null;
                    StartCoroutine(Login());
                });
            }
        }

        private void Done()
        {
            _stepDone = true;
        }

        private void Failed()
        {
            _stepDone = false;
        }
    }
}
