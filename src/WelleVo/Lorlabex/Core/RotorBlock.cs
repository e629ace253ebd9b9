namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// A rotor clears its row, or its column when vertical.
	/// </summary>
	public class RotorBlock : Block
	{
		public RotorBlock(BlockType blockType) : base(blockType)
		{
		}

		public bool IsVertical()
		{
			return BlockType == BlockType.RotorVertical;
		}
	}
}
