namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// Compares the number of buckets.
	/// </summary>
	public class CountOfBucketCondition : CountCondition
	{
		public CountOfBucketCondition(string conditionText) : base(conditionText)
		{
		}

		protected override int Count(Board board)
		{
			return CountBlocks(board, BlockType.Bucket1, BlockType.Bucket6);
		}
	}
}
