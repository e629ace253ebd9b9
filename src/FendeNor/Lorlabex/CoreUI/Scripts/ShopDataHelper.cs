using System;
using System.Collections.Generic;
using FendeNor.Lorlabex.Core.BoosterOperations;
using FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using Newtonsoft.Json;
using UnityEngine;

namespace FendeNor.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The shop table: the offers the game ships in Resources/Shop/ShopOffers (a JSON array of
	/// ShopOfferData), read on first use.
	/// </summary>
	public class ShopDataHelper
	{
		private static ShopDataHelper _instance;

		private readonly List<ShopOfferData> _offers;

		private ShopDataHelper(List<ShopOfferData> offers)
		{
			_offers = offers;
		}

		/// <summary>
		/// The table, or null when it cannot be read.
		/// </summary>
		public static ShopDataHelper GetInstance()
		{
			if (_instance == null)
			{
				TextAsset table = Resources.Load<TextAsset>("Shop/ShopOffers");
				if (table != null)
				{
					_instance = new ShopDataHelper(JsonConvert.DeserializeObject<List<ShopOfferData>>(table.text));
				}
			}
			return _instance;
		}

		/// <summary>
		/// Hands the table to onReady once it is read, or calls onFailed. The table ships with the
		/// game, so onNoConnection is never needed.
		/// </summary>
		public static void OnSalePacksHelperReady(Action<ShopDataHelper> onReady, Action onFailed, Action onNoConnection)
		{
			ShopDataHelper helper = GetInstance();
			if (helper != null)
			{
				onReady(helper);
			}
			else
			{
				onFailed();
			}
		}

		/// <summary>
		/// The offers of that kind, in the table's order.
		/// </summary>
		public List<ShopOfferData> GetShopOffers(ShopOfferData.ShopDataType type)
		{
			return _offers.FindAll(offer => offer.Type == type);
		}

		/// <summary>
		/// The offer of that id, or null.
		/// </summary>
		public ShopOfferData GetShopOfferData(string id)
		{
			return _offers.Find(offer => offer.Id == id);
		}

		/// <summary>
		/// The offer of that kind that sells the booster, or null.
		/// </summary>
		public ShopOfferData GetShopOfferData(BoosterType boosterType, ShopOfferData.ShopDataType type)
		{
			return _offers.Find(offer => offer.Type == type && CommonUtils.SaleTypeToBoosterType(offer.SaleItemType) == boosterType);
		}
	}
}
