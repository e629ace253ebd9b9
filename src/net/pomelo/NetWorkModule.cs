/*
 * Unity component through which the game reaches its server. Awake stores it as the single
 * instance and keeps it and its mask across scene loads, and Update asks PomeloHelper to check
 * entry timeouts every frame. Its methods wrap PomeloHelper calls for login, payment, mail notices
 * and the mail list, and write results to NPlayer.Instance. Attachment credits rewards the server
 * delivers and appends them to NPlayer.Instance.AttachmentRes, which ShowAttachement then shows
 * one dialog at a time. AttachmentReceive persists the ids of received attachments so each one is
 * credited once, and acknowledges them to the server one at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using net.pomelo;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using Newtonsoft.Json;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using FendeNor.Lorlabex.CoreUI.Scripts;
using WelleVo.MatchEngine.Libs.DataStore;

namespace net.pomelo
{
    public class NetWorkModule : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; it stays null until an instance wakes, and the last Awake wins.
        /// </summary>
        private static NetWorkModule _instance;




        /// <summary>
        /// 登录时间上限
        /// </summary>
        private const int TimeOver = 10;
        /// <summary>
        /// 登录中的时间
        /// </summary>
        private float _requestTime;
        /// <summary>
        /// 遮罩
        /// </summary>
        public Image mask;
        /// <summary>
        /// Static flag read only through IsMaskShow; ShowMask and HideMask change it without
        /// touching the mask Image.
        /// </summary>
        private static bool _showMask;



        /// <summary>
        /// DoPull waits until this is set.
        /// </summary>
        private SimpleJson.JsonObject pullObj;

        /// <summary>
        /// 防止重复注册商店推送的监听，导致重复回调
        /// </summary>
        private bool _hasShopListener;

        public NetWorkModule() { }

        public bool HasNotice { get; private set; }

        public static NetWorkModule Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The mask must already be assigned when Awake runs, because its GameObject is registered
        /// here along with this one.
        /// </summary>
        void Awake()
        {
            _instance = this;

            DontDestroy.AddDontDestroyOnLoad(gameObject);
            DontDestroy.AddDontDestroyOnLoad(mask.gameObject);
        }

        void Update()
        {
            // Runs every frame, so timeout checks stop whenever this component is disabled.
            PomeloHelper.CheckEntryTimeout();
        }

        /// <summary>
        /// 遮罩判断
        /// </summary>
        public bool IsMaskShow()
        {
            return _showMask;
        }
        /// <summary>
        /// 链接服务器，设置初始值
        /// 获取玩家账户数据
        /// </summary>
        public void StartLogin(Action loginAction, Action failAction)
        {
            PomeloHelper.GetGameToken(loginAction, failAction);
        }

        /// <summary>
        /// Yields once per frame until pullObj is no longer null.
        /// </summary>
        IEnumerator DoPull()
        {
            while (pullObj == null)
            {
                yield return null;
            }

            StopCoroutine("DoPull");
        }

        /// <summary>
        /// 显示遮罩
        /// </summary>
        public void ShowMaskCorrectlly()
        {
            // Shows the mask Image directly, independent of the _showMask flag.
            mask.gameObject.SetActive(true);
        }

        /// <summary>
        /// 关闭遮罩
        /// </summary>
        public void HideMaskCorrectlly()
        {
            mask.gameObject.SetActive(false);
        }

        public void ShowMask()
        {
            _showMask = true;
        }

        public void HideMask()
        {
            _showMask = false;
        }

        /// <summary>
        /// Asks the server for an order and passes the order id straight to payAction, without the
        /// server confirmation that Pay waits for. The loading animation starts here and pauses on
        /// both outcomes. On failure, failAction receives the shop id.
        /// </summary>
        public void PayPack(int shopId, Action<int> payAction, Action<int> failAction)
        {
            LoadingMask.Instance.StartPlay();
            PomeloHelper.Pay(Constants.Platform, Constants.Channel, NPlayer.Instance.PlayerId, shopId, orderId =>
            {
                Debug.Log("orderID : " + orderId);

                payAction(orderId);
                LoadingMask.Instance.PausePlay();
            }, () =>
            {
                LoadingMask.Instance.PausePlay();
                failAction(shopId);
            });
        }

        /// <summary>
        /// Like PayPack, except the order id goes to NotifyOrder, so payAction runs only after the
        /// server reports the order.
        /// </summary>
        public void Pay(int shopId, Action<int> payAction, Action<int> failAction)
        {
            LoadingMask.Instance.StartPlay();
            PomeloHelper.Pay(Constants.Platform, Constants.Channel, NPlayer.Instance.PlayerId, shopId, orderId =>
            {
                Debug.Log("orderID : " + orderId);

                NotifyOrder(orderId, shopId, payAction, failAction);

                LoadingMask.Instance.PausePlay();
            }, () =>
            {
                LoadingMask.Instance.PausePlay();
                failAction(shopId);
            });
        }

        /// <summary>
        /// The shop push listener is registered only once, so its closure keeps the successAction
        /// and shopId of the first call. Later calls reach their own successAction only through the
        /// NotifyOrder callback. Both listener paths hide the mask and invoke their callback inside
        /// Loom.QueueOnMainThread.
        /// </summary>
        private void NotifyOrder(int orderId, int shopId, Action<int> successAction, Action<int> failAction)
        {

            if (!_hasShopListener)
            {
                _hasShopListener = true;
                PomeloHelper.OnShop(result =>
                {

                    Loom.QueueOnMainThread(() =>
                    {
                        HideMask();
                        // Replaces the captured shopId with the one pushed by the server before
                        // reporting success.
                        shopId = result.Get<int>("shopId");
                        successAction(shopId);
                    });
                });
            }

            PomeloHelper.NotifyOrder(Constants.Platform, Constants.Channel, NPlayer.Instance.PlayerId, orderId, successAction, () =>
            {
                Loom.QueueOnMainThread(() =>
                {
                    HideMask();
                    failAction(shopId);
                });
            });
        }

        /// <summary>
        /// Sends a single notice request; the 120-second wait only delays the end of the coroutine
        /// and never repeats the request.
        /// </summary>
        public void FetchNotice()
        {
            StartCoroutine(DoFetchNotice());
        }

        IEnumerator DoFetchNotice()
        {
            PomeloHelper.Notice(result =>
            {
                NPlayer.Instance.SetMailNotices(result);
            }, () => { });
            yield return new WaitForSeconds(120f);
        }

        /// <summary>
        /// Starts a coroutine that runs action once _noticeOver is true. Both the success and the
        /// failure callback set that flag, so action runs either way. On success, the awards of the
        /// matching notice are credited and the notice is removed.
        /// </summary>
        public void NoticeGet(int mailId, Action action)
        {
            _noticeOver = false;
            StartCoroutine(DoNoticeGet(mailId, action));
            PomeloHelper.NoticeGet(mailId, noticeId =>
            {
                MailNotice notice;
                // An unknown id leaves notice null, so nothing is credited, but the id is still
                // removed below.
                NPlayer.Instance.MailNotices.TryGetValue(noticeId, out notice);
                if (notice != null && notice.Awards != null)
                {
                    foreach (var award in notice.Awards)
                    {
                        AddProp((SaleItemType)award.PropId, award.PropNum);
                    }
                }
                _noticeOver = true;
                Debug.Log("GetMessage Award Success");
                NPlayer.Instance.MailNotices.Remove(noticeId);
            }, () =>
            {
                _noticeOver = true;
                Debug.Log("GetMessage Error!");
            });
        }


        /// <summary>
        /// Shared by all calls; each NoticeGet resets it to false before sending.
        /// </summary>
        private bool _noticeOver;
        IEnumerator DoNoticeGet(int mailId, Action action)
        {
            while (!_noticeOver)
            {
                yield return null;
            }

            action();

        }



        /// <summary>
        /// Runs SyncHelper.Sync as a coroutine on this component, so it stops if the component is
        /// destroyed.
        /// </summary>
        public void Sync()
        {
            StartCoroutine(SyncHelper.Sync());
        }

        public void ShowSyncError()
        {
            Debug.LogError(" NetWorkModule > ShowSyncError ========= ");
        }

        public void Test()
        {
            PlayerPrefs.SetString("TEST", "TEST");
        }

        /// <summary>
        /// With a result, AddId skips any attachment id already recorded, so a repeat is neither
        /// credited nor queued. With a null result, only the pending queue is shown.
        /// </summary>
        public void Attachment(SimpleJson.JsonObject result = null)
        {
            if (result != null)
            {

                if (!AttachmentReceive.Instance.AddId(result.Get<int>("id")))
                {
                    return;
                }

                int diamond = result.Get<int>("diamond");


                // Known diamond amounts map to a price, for example 198 to 18; any other amount
                // leaves price 0, and nothing is reported.
                if (Constants.Platform == "AlreLix" && Constants.ALRELIX_TLK)
                {
                    int price = 0;
                    switch (diamond)
                    {
                        case 66: //6钻石
                            price = 6;
                            break;
                        case 198: //18钻石
                            price = 18;
                            break;
                        case 348: //30钻石
                            price = 30;
                            break;
                        case 1508:
                            price = 128;
                            break;
                        case 4168:
                            price = 328;
                            break;
                    }

                    Debug.Log(" price : " + price);
                    if (price > 0)
                    {
                        ShopDialogScript.TalkingDataPurchased(price.ToString(), "钻石充值" + diamond,
                            diamond.ToString());
                    }
                }


                string tradeId = result.Get<string>("tradeId");
                // A trade id such as "Recharge@12" credits shop offer "12" through AddShopOffer;
                // in this branch the diamond and attachment fields are not credited.
                if (!string.IsNullOrEmpty(tradeId) && tradeId.Contains("Recharge"))
                {
                    string[] ids = tradeId.Split('@');
                    if (ids.Length > 1)
                    {
                        AddShopOffer(ids[1]);
                    }
                }
                else
                {

                    // Non-recharge attachments credit their diamond count and then the props
                    // listed in the attachment string.
                    WelleVo.Lorlabex.Core.DataHelpers.BalanceHelper.EditBalance(diamond);
                    AddProp(result.Get<string>("attachment"));
                }


                // Queued for ShowAttachement, and the server time of this receipt is saved.
                NPlayer.Instance.AttachmentRes.Add(result);
                DataService.GetInstance().SetValue(DataStoreKey.AttachmentTime, TimeHelper.CurrentServerTime());
                DataService.GetInstance().Save();
            }

            StartCoroutine(ShowAttachement());
        }

        /// <summary>
        /// The goods of a paid shop order: the offer's diamonds with its free part, and its props.
        /// </summary>
        public static void AddShopOffer(string shopId)
        {
            ShopOfferData data = ShopDataHelper.GetInstance().GetShopOfferData(shopId);
            // For example, Count 60 with Free 6 adds 66 diamonds.
            WelleVo.Lorlabex.Core.DataHelpers.BalanceHelper.EditBalance(data.Count + data.Free);
            if (data.Props != null)
            {
                foreach (var prop in data.Props)
                {
                    AddProp((SaleItemType)prop.PropId, prop.PropNumber);
                }
            }
        }

        public void AddProp(string attachment)
        {
          
            // A null or empty string credits nothing.
            if (String.IsNullOrEmpty(attachment))
            {
               return;
            }
            var atts = Prop.AttachmentProps(0, attachment);
            foreach (var prop in atts)
            {
                AddProp((SaleItemType)prop.PropId, prop.PropNumber);
            }
        }

        /// <summary>
        /// Credits one prop: diamonds to the balance, gold to the gold, any other to its booster.
        /// </summary>
        private static void AddProp(SaleItemType type, int number)
        {
            if (type == SaleItemType.Diamond)
            {
                WelleVo.Lorlabex.Core.DataHelpers.BalanceHelper.EditBalance(number);
            }
            else if (type == SaleItemType.Gold)
            {
                WelleVo.Lorlabex.Core.DataHelpers.GoldHelper.EditGold(number);
            }
            else
            {
                // Each remaining sale type is converted to its booster type before it is added.
                WelleVo.Lorlabex.Core.BoosterOperations.BoosterManager.AddBooster(
                    CommonUtils.SaleTypeToBoosterType(type), number);
            }
        }

        /// <summary>
        /// Runs only while a DialogManager exists, and keeps going while the queue is non-empty and
        /// a MapManager exists. Each entry is removed before its dialog is shown. A trade id of
        /// "CDKEY" (trimmed, ignoring case) or one containing JActivity, PACK or Recharge (matched
        /// with case) gets the CDKEY dialog with its attachment. Any other trade id gets the plain
        /// dialog.
        /// </summary>
        public IEnumerator ShowAttachement()
        {
            if (WelleVo.Lorlabex.CoreUI.Scripts.Dialogs.DialogManager.Instance)
            {
                while (NPlayer.Instance.AttachmentRes.Count > 0 && WelleVo.Lorlabex.CoreUI.Scripts.MapUi.MapManager.Instance != null)
                {
                    var res = NPlayer.Instance.AttachmentRes[0];
                    NPlayer.Instance.AttachmentRes.RemoveAt(0);
                    var userTradeId = res["tradeId"];
                    int diamond = res.Get<int>("diamond");

                    Debug.Log(" show attachment trade id : " + userTradeId);

                    if (userTradeId != null && (userTradeId.ToString().Trim().ToUpper() == "CDKEY" ||
                            userTradeId.ToString().Contains("JActivity")
                            || userTradeId.ToString().Contains("PACK")
                            || userTradeId.ToString().Contains("Recharge"))
                   )
                    {
                        var atts = res.Get<string>("attachment");

                        WelleVo.Lorlabex.CoreUI.Scripts.Dialogs.DialogManager.Instance.ShowAttachmentCdkeyDialog(userTradeId.ToString(), diamond, atts);
                        Debug.Log("222222222  tradeId=" + userTradeId + " diamond=" + diamond + " attachment=" + atts);
                    }
                    else
                    {
                        WelleVo.Lorlabex.CoreUI.Scripts.Dialogs.DialogManager.Instance.ShowAttachementDialog(userTradeId != null ? userTradeId.ToString() : null, diamond, string.Empty);
                        Debug.Log("11111111111 : " + userTradeId + " :" + diamond);
                    }
                    // Waits one frame between dialogs.
                    yield return 0;

                }
            }


        }

        /// <summary>
        /// Deserializes the result into NPlayer.Instance.Mail; both callbacks are optional and
        /// skipped when null.
        /// </summary>
        public void GetMailList(Action successAction = null, Action failAction = null)
        {
            PomeloHelper.MailList(result =>
            {
                NPlayer.Instance.Mail = JsonConvert.DeserializeObject<Mail>(result);

                if (successAction != null)
                {
                    successAction();
                }
            }, err =>
            {
                if (failAction != null)
                {
                    failAction();
                }
            });
        }
    }


    /// <summary>
    /// Keeps the ids of received attachments in the data service. The list is loaded on the first
    /// AddId call and saved after every change.
    /// </summary>
    public class AttachmentReceive
    {
        public static AttachmentReceive Instance = new AttachmentReceive();

        List<long> ids;

        void Init()
        {
            ids = (List<long>)Services.GetDataService().GetValue(DataStoreKey.AttachmetnIds);
            if (ids == null)
            {
                ids = new List<long>();
            }
        }

        void Save()
        {
            Services.GetDataService().SetValue(DataStoreKey.AttachmetnIds, ids);
            Services.GetDataService().Save();
        }

        /// <summary>
        /// Returns true only for an id not already in the list, and saves it before acknowledging.
        /// A duplicate returns false but still retries any pending acknowledgments. Ids leave the
        /// list once acknowledged, so Contains only sees ids still awaiting acknowledgment.
        /// </summary>
        public bool AddId(long id)
        {
            if (ids == null)
            {
                Init();
            }

            if (ids.Contains(id))
            {
                CommitReceive();
                return false;
            }

            ids.Add(id);
            Save();
            CommitReceive();
            return true;
        }

        /// <summary>
        /// True while an acknowledgment is in flight, so only one is ever sent at a time.
        /// </summary>
        bool commiting = false;

        /// <summary>
        /// Acknowledges the front id. On success it removes the id, saves, and moves to the next,
        /// so the list [5, 9] sends 5 and then 9. On failure it clears the flag and keeps the id
        /// for the next AddId call.
        /// </summary>
        void CommitReceive()
        {
            if (commiting)
            {
                return;
            }

            if (ids.Count > 0)
            {
                commiting = true;
                long id = ids[0];

                PomeloHelper.GetAttachmentReceive(id,
                    () =>
                    {
                        ids.RemoveAt(0);
                        Save();
                        commiting = false;
                        CommitReceive();
                    }, () =>
                    {
                        commiting = false;
                    }
               );
            }
        }
    }
}
