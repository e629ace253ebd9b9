using System;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
	/// <summary>
	/// Field names make up the serialized shape. Only CrmId is allowed to be absent when reading
	/// older data.
	/// </summary>
	[Serializable]
	public struct BackendIntegrationData
	{
		public string UserId;
		public string Token;
		[System.Runtime.Serialization.OptionalField] // for backward compability (ie. data saved before we added crm id)
        public string CrmId;
	}
}
