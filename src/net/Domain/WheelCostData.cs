using System;

namespace net.Domain
{
	/// <summary>
	/// The lucky wheel's use: the last spin and the spins made that day.
	/// </summary>
	[Serializable]
	public class WheelCostData
	{
		public DateTime LastSpinTime;
		public int SpinCount;
	}
}
