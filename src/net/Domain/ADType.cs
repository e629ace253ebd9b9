namespace net.Domain
{
	/// <summary>
	/// The rewarded ads, each with its own daily cap; the value is the key of its count.
	/// </summary>
	public enum ADType
	{
		ADLessFinger,
		AdBless,
		AdBlessSign,
		AdRescue
	}
}
