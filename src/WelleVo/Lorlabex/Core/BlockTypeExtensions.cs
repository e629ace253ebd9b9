namespace WelleVo.Lorlabex.Core
{
	/// <summary>
	/// Colour mappings between the coloured kinds of block.
	/// </summary>
	public static class BlockTypeExtensions
	{
		private static readonly BlockType[][] _colored =
		{
			new[] { BlockType.SolidColor1, BlockType.SolidColor2, BlockType.SolidColor3, BlockType.SolidColor4, BlockType.SolidColor5, BlockType.SolidColor6 },
			new[] { BlockType.Bucket1, BlockType.Bucket2, BlockType.Bucket3, BlockType.Bucket4, BlockType.Bucket5, BlockType.Bucket6 },
			new[] { BlockType.TempMoveBombBlock1, BlockType.TempMoveBombBlock2, BlockType.TempMoveBombBlock3, BlockType.TempMoveBombBlock4, BlockType.TempMoveBombBlock5, BlockType.TempMoveBombBlock6 },
			new[] { BlockType.TempTimerBlock1, BlockType.TempTimerBlock2, BlockType.TempTimerBlock3, BlockType.TempTimerBlock4, BlockType.TempTimerBlock5, BlockType.TempTimerBlock6 },
			new[] { BlockType.ColorChangingCube1, BlockType.ColorChangingCube2, BlockType.ColorChangingCube3, BlockType.ColorChangingCube4, BlockType.ColorChangingCube5, BlockType.ColorChangingCube6 },
			new[] { BlockType.MagicHat1, BlockType.MagicHat2, BlockType.MagicHat3, BlockType.MagicHat4, BlockType.MagicHat5, BlockType.MagicHat6 },
			new[] { BlockType.YellowLegoBlock, BlockType.RedLegoBlock, BlockType.BlueLegoBlock, BlockType.GreenLegoBlock, BlockType.PurpleLegoBlock, BlockType.OrangeLegoBlock },
			new[] { BlockType.YellowCandyJarBlock, BlockType.RedCandyJarBlock, BlockType.BlueCandyJarBlock, BlockType.GreenCandyJarBlock, BlockType.PurpleCandyJarBlock, BlockType.OrangeCandyJarBlock }
		};

		/// <summary>
		/// The colour index 0-5 of a coloured block, or -1 for a block without a colour.
		/// </summary>
		public static int AsColorNo(this BlockType blockType)
		{
			foreach (BlockType[] family in _colored)
			{
				int index = System.Array.IndexOf(family, blockType);
				if (index >= 0)
				{
					return index;
				}
			}
			return -1;
		}

		/// <summary>
		/// The plain cube of the block's colour, e.g. Bucket3 gives SolidColor3. A block without a
		/// colour stays as it is.
		/// </summary>
		public static BlockType AsSolidColor(this BlockType blockType)
		{
			int index = blockType.AsColorNo();
			return index < 0 ? blockType : _colored[0][index];
		}

		/// <summary>
		/// The bucket of the block's colour, e.g. SolidColor3 gives Bucket3. A block without a
		/// colour stays as it is.
		/// </summary>
		public static BlockType AsBucketColor(this BlockType blockType)
		{
			int index = blockType.AsColorNo();
			return index < 0 ? blockType : _colored[1][index];
		}
	}
}
