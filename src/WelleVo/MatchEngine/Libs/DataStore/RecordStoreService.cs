using System;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.GameHandlers;
using WelleVo.Lorlabex.Core.Helpers;
using System.Security.Cryptography;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.CoreUI.Scripts.Touches;

namespace WelleVo.MatchEngine.Libs.DataStore{
	/// <summary>
	/// Defined avaibale data keys :D how unique they are
	/// </summary>
	public enum DataStoreKey
	{
		/// <summary>
		/// NO_STORE is -1 and 0 is unused, so default(DataStoreKey) matches no member.
		/// </summary>
		NO_STORE = -1,

		MuteSound=1,
		MuteMusic=2,
		Balance=3,
		FirstPlayFlag=4,
		UserLevelData=5,
		UserEpisodeData=6,
		MaxMapLevel=7,
		Lives=8,
		Boosters=9,
		EpisodeCompleted=10,
		Language=11,
		Tutorials=12,
		BackendIntegrationData=13,
		FacebookId=14,
		Notification24Hour = 15,// hardcoded on java code , dont change it!
        LEVEL1 = 16,
        LEVEL7 = 17,
        LEVEL11 = 18,
        LEVEL27 = 19,
        LEVEL29 = 20,
        /// <summary>
        /// The level numbers live only in the names. The values run 16 to 20, so LEVEL27 is 19.
        /// </summary>
        Version = 21,
		ABGroupId = 22,
		Receipts = 23,
		BoosterGifts = 24,
		OldUser = 25,
		CoinsData = 26,
		FortuneWheelTutorialShowed = 27,
		FacebookLogoutFlag = 28,
		ForceGooglePlayLoginFlag = 29,
		LoadLocaleEnabled = 30,
		RateUsCancelCount = 31,//app store
		RateUsConfirmed = 32,
		FacebookIdLastUser = 33,
		EnableNotifications = 34,
		NewBalance = 35,
		IsPayer = 36,
		EGO_TEST = 37,
		
		SessionCount = 38,

		ShowConversionOffer = 39,
		CoinsBundlesData = 40,
		DevMode = 41,

		HasBundleSale1AB = 42,
		BundleSale1ABData = 43,
		
		HasUnlimitedLivesAB = 44,
		UnlimitedLivesABData = 45,

		/// <summary>
		/// Numbers are explicit and 46 stays unused. Two keys given the same number would be equal
		/// enum values and could not be told apart.
		/// </summary>
		PriceTypeAB = 47,
		RefillTimeAB = 48,
		
		SyncVersion = 49,
        Operation = 50,
        ContextTime = 51,
  
        SignStep = 52,

        LastSign = 53,

        StarAwardNet=54,
        BuyAward = 55,
        
        WheelDate = 56,
        WheelCostData = 57,


		/// <summary>
		/// The jump to 100 leaves 58 to 99 free. The ranges 122 to 130, 132 to 140, and 149 to 1000
		/// are also unassigned.
		/// </summary>
		PlayerID = 100,
		IsDataDirty = 101,
		ConnetTime = 102,
		SinaData =103,
		FreePowerTime = 104,
        NewGold = 105,
        ToysCabinetData = 106,
        OffLineFriendData = 107,
        PlayerData = 108,
        GameStats = 109,

		BoosterTimeVacuum = 110,
		BoosterTimeRotor = 111,
		BoosterTimeTnt = 112,
		BoosterTimeBucket = 113,
		BoosterTimeDrill = 114,
		BoosterTimePaintbrush = 115,
		BoosterTimeRotorItem = 116,
		BoosterTimePuzzleCube = 117,
        ActivitiesProgress = 118,
		ActivitiesListCache = 119,
		ActivitiesListCacheMD5= 120,
		WeekRewardDataList= 121,
		UnlimitedLives = 131,
		ActivitiesStatus = 141,
		NoticeId = 142,
		SystemMailId = 143,
		ShopDatas = 144,//商城道具
		ADDatas = 145,//observable ad nums
		ADTimeDatas = 146,//observable ad time
		AttachmentTime = 147,
		AttachmetnIds = 148,
		/// <summary>
		/// Request cache keys take 1001 to 1004, apart from all other keys.
		/// </summary>
		RequestCacheFriend = 1001,
		RequestCacheWheel = 1002,
		RequestCacheSign = 1003,
		RequestCacheAnnounce = 1004,
	}

	/// <summary>
	/// Interface to implement the current Data Service ;D
	/// </summary>
	public interface IDataService
	{
		/// <summary>
		/// Save all data
		/// </summary>
		void Save();

		/// <summary>
		/// Load all data
		/// </summary>
		void Load();

		/// <summary>
		/// Set the value for the key
		/// </summary>
		/// <param name="key">Key of value</param>
		/// <param name="value">value to be stored</param>
		void SetValue (DataStoreKey key, object value);

		/// <summary>
		/// Gets the value for the given key
		/// </summary>
		/// <returns>The value.</returns>
		/// <param name="key">Key of the value</param>
		object GetValue (DataStoreKey key);

		/// <summary>
		/// Removes all data for the key
		/// </summary>
		void RemoveAllData ();

		/// <summary>
		/// Remove Exact Value for the given key
		/// </summary>
		/// <param name="key">Key of the item which is going to be removed</param>
		void Remove (DataStoreKey key);
	}
}
