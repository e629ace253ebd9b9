using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Helpers
{
	public static class NetworkHelper
	{
		/// <summary>
		/// True when the device has a network; it does not ask the server.
		/// </summary>
		public static bool CanConnect()
		{
			return Application.internetReachability != NetworkReachability.NotReachable;
		}
	}
}
