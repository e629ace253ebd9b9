namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// A pinwheel with 4, 5 or 6 leaves, each filled in by a match of its colour.
	/// </summary>
	public class PinWheelBlock : Block
	{
		/// <summary>
		/// The leaf count of the last pinwheel made, for its goal icon.
		/// </summary>
		public static bool LatestCreatePinWheelBlockHasSixLeaves;
		public static bool LatestCreatePinWheelBlockHasFiveLeaves;

		public readonly bool[] FilledData;

		public PinWheelBlock(BlockType blockType) : base(blockType)
		{
			FilledData = new bool[4 + (blockType - BlockType.PinWheelBlock4)];
			LatestCreatePinWheelBlockHasSixLeaves = FilledData.Length == 6;
			LatestCreatePinWheelBlockHasFiveLeaves = FilledData.Length == 5;
		}
	}
}
