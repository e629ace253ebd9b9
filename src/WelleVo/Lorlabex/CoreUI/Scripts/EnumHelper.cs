using System;

namespace WelleVo.Lorlabex.CoreUI.Scripts{
	/// <summary>
	/// Enum help type.
	/// </summary>
	public enum HelpType
	{
		/// <summary>
		/// Ask for life.
		/// </summary>
		AskLife,
		/// <summary>
		/// Send life.
		/// </summary>
		SendLife,
		/// <summary>
		/// Invite.
		/// </summary>
		Invite

	}

	/// <summary>
	/// Enum color type
	/// </summary>
	public enum CubeExplodeColor{
		/// <summary>
		/// Untyped.
		/// </summary>
		None,
		/// <summary>
		/// Red.
		/// </summary>
		Red,
		/// <summary>
		/// Purple.
		/// </summary>
		Purple,
		/// <summary>
		/// Green.
		/// </summary>
		Green,
		/// <summary>
		/// Yellow.
		/// </summary>
		Yellow,
		/// <summary>
		/// Blue.
		/// </summary>
		Blue,
		/// <summary>
		/// Orange.
		/// </summary>
		Orange
	}

	/// <summary>
	/// None is 0, so an unset offer image reads as None.
	/// </summary>
	public enum OfferImageType{
		None,Popular ,Best
	}

	/// <summary>
	/// Toy door state.
	/// </summary>
	public enum ToyDoorType{
		/// <summary>
		/// Close is 0, so an unset ToyDoorType reads as Close rather than Inactive.
		/// </summary>
		Close,Acitve,Inactive
	}
}
