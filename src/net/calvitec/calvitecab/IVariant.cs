using System;

//! namespace
namespace net.calvitec.calvitecab
{
    /// <summary>
    /// I resource interface.
    /// </summary>
    public interface IVariant
	{
        /// <summary>
        /// Fetchs the resources.
        /// </summary>
        /// <param name="onFetched">On fetched.</param>
        void FetchResources(Action onFetched);

		/// <summary>
		/// Unlike FetchResources, it takes no callback to report completion.
		/// </summary>
		void PerformAction ();
	}
}
