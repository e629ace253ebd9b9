//! namespace
namespace WelleVo.Lorlabex.CoreUI.Scripts.Tutorial
{
    /// <summary>
    /// Lorlabex tutorial ways.
    /// </summary>
    public enum LorlabexTutorialWay
    {
        /// <summary>
        /// The clock1.
        /// </summary>
		Clock1,
		/// <summary>
		/// The clock2.
		/// </summary>
		Clock2,
		/// <summary>
		/// The clock3.
		/// </summary>
		Clock3,
		/// <summary>
		/// The clock4.
		/// </summary>
		Clock4,
		/// <summary>
		/// The clock5.
		/// </summary>
		Clock5,
		/// <summary>
		/// The clock6.
		/// </summary>
		Clock6,
		/// <summary>
		/// The clock7.
		/// </summary>
		Clock7,
		/// <summary>
		/// The clock8.
		/// </summary>
		Clock8,
		/// <summary>
		/// The clock9.
		/// </summary>
		Clock9,
		/// <summary>
		/// The clock10.
		/// </summary>
		Clock10,
		/// <summary>
		/// The clock11.
		/// </summary>
		Clock11,
		/// <summary>
		/// The clock12.
		/// </summary>
		Clock12,
		/// <summary>
		/// The hello.
		/// </summary>
		Hello
	}
}
