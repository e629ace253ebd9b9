//! namespace
namespace WelleVo.Lorlabex.CoreUI.Scripts.Tutorial{
    /// <summary>
    /// Tutorial panel shape.
    /// </summary>
    public enum TutorialPanelShape{
        /// <summary>
        /// The normal.
        /// </summary>
		Normal,
		/// <summary>
		/// The long.
		/// </summary>
		Long,
		/// <summary>
		/// The wide.
		/// </summary>
		Wide,
		/// <summary>
		/// The image.
		/// </summary>
		Image
	}
}
