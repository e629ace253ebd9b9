using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The board's view: a cell view for every cell of the level and a block view for every block,
	/// laid out CellSize apart around the middle of the screen, the bottom row lowest. Block sprites
	/// are named after their kind (Resources/Blocks/{BlockType}).
	/// </summary>
	public class BoardUi : MonoBehaviour
	{
		public const float CellSize = 60f;

		public BlockSpaceUiGrid CurrentBlockSpaceUiGrid;
		public readonly SpecialFallHelper SpecialFallHelper = new SpecialFallHelper();

		public GameObject BlockPrefab;
		public GameObject BlockSpacePrefab;
		public GameObject BucketPrefab;
		public GameObject DrillBoosterSpineAnimationPrefab;
		public GameObject DrillTalasParticle;
		public GameObject CurrentSwapHighlightDustPrefab;
		public Sprite[] EasterEgg;
		public Sprite[] Pumpkin;
		public Sprite[] MagicHatFronts;
		public Sprite[] MoveBombs;
		public Sprite[] YellowLego;
		public Sprite[] RedLego;
		public Sprite[] BlueLego;
		public Sprite[] GreenLego;
		public Sprite[] PurpleLego;
		public Sprite[] OrangeLego;
		public Sprite[] BucketImages;
		public Sprite[] BucketFrontImages;
		public Sprite[] PuzzleEmoticons;
		public Sprite RotorEmoticon;
		public Sprite RainbowBucketImage;
		public Sprite RainbowBucketFrontImage;
		public Color[] ExplosionColors;

		private static readonly CharColor[] _charColors = { CharColor.yellow, CharColor.red, CharColor.blue, CharColor.green, CharColor.purple, CharColor.orange };
		private static readonly CubeExplodeColor[] _explodeColors = { CubeExplodeColor.Yellow, CubeExplodeColor.Red, CubeExplodeColor.Blue, CubeExplodeColor.Green, CubeExplodeColor.Purple, CubeExplodeColor.Orange };

		private Vector3 _origin;

		/// <summary>
		/// The world position of a cell's middle.
		/// </summary>
		public Vector3 CellPosition(int x, int y)
		{
			return _origin + new Vector3(x * CellSize, y * CellSize, 0f);
		}

		/// <summary>
		/// The cell under a world position, or null off the board.
		/// </summary>
		public BlockSpaceUi CellAt(Vector3 position)
		{
			int x = Mathf.RoundToInt((position.x - _origin.x) / CellSize);
			int y = Mathf.RoundToInt((position.y - _origin.y) / CellSize);
			return x < 0 || y < 0 || x >= CurrentBlockSpaceUiGrid.XLength || y >= CurrentBlockSpaceUiGrid.YLength ? null : CurrentBlockSpaceUiGrid[x, y];
		}

		/// <summary>
		/// Builds the views of the level's cells and blocks.
		/// </summary>
		public void Build(Level level)
		{
			if (BlockPrefab == null) BlockPrefab = Resources.Load<GameObject>("Prefabs/Block");
			EasterEgg = Art(EasterEgg, "EasterEgg");
			Pumpkin = Art(Pumpkin, "Pumpkin");
			MagicHatFronts = Art(MagicHatFronts, "MagicHatFront");
			MoveBombs = Art(MoveBombs, "MoveBomb");
			YellowLego = Art(YellowLego, "YellowLego");
			RedLego = Art(RedLego, "RedLego");
			BlueLego = Art(BlueLego, "BlueLego");
			GreenLego = Art(GreenLego, "GreenLego");
			PurpleLego = Art(PurpleLego, "PurpleLego");
			OrangeLego = Art(OrangeLego, "OrangeLego");
			BucketImages = Art(BucketImages, "Bucket");
			BucketFrontImages = Art(BucketFrontImages, "BucketFront");
			PuzzleEmoticons = Art(PuzzleEmoticons, "PuzzleEmoticon");
			if (ExplosionColors.Length == 0) ExplosionColors = Enumerable.Repeat(Color.white, 6).ToArray();
			if (BlockSpacePrefab == null) BlockSpacePrefab = Resources.Load<GameObject>("Prefabs/BlockSpace");
			BlockSpaceGrid grid = level.CurrentBoard.CurrentBlockSpaceGrid;
			_origin = new Vector3(Screen.width / 2f - (grid.XLength - 1) * CellSize / 2f, Screen.height / 2f - (grid.YLength - 1) * CellSize / 2f, 0f);
			var cells = new BlockSpaceUi[grid.XLength, grid.YLength];
			for (int x = 0; x < grid.XLength; x++)
			{
				for (int y = 0; y < grid.YLength; y++)
				{
					GameObject cell = Instantiate(BlockSpacePrefab, transform);
					cell.name = "BlockSpace " + x + "," + y;
					cell.transform.position = CellPosition(x, y);
					cell.SetActive(grid[x, y].Type != BlockSpaceType.Ghost);
					cells[x, y] = cell.GetComponent<BlockSpaceUi>();
					cells[x, y].BlockSpaceObject = grid[x, y];
					cells[x, y].TeleportIn.SetActive(grid[x, y].TeleportData.HasIn);
					cells[x, y].TeleportOut.SetActive(grid[x, y].TeleportData.HasOut);
				}
			}
			CurrentBlockSpaceUiGrid = new BlockSpaceUiGrid(cells);
			for (int x = 0; x < grid.XLength; x++)
			{
				for (int y = 0; y < grid.YLength; y++)
				{
					if (grid[x, y].HasBlock())
					{
						CreateBlockUiInsideBlockSpaceUi(grid[x, y], cells[x, y], false, CharColor.defaultColor);
					}
				}
			}
		}

		/// <summary>
		/// The board's sprites of a kind, one per colour or stage (Resources/Blocks/{name}{1-6}),
		/// where the board was given none.
		/// </summary>
		private static Sprite[] Art(Sprite[] given, string name)
		{
			return given.Length > 0 ? given : Enumerable.Range(1, 6).Select(i => Resources.Load<Sprite>("Blocks/" + name + i)).ToArray();
		}

		/// <summary>
		/// A new block view for the cell's block, placed in the cell.
		/// </summary>
		public BlockUi CreateBlockUiInsideBlockSpaceUi(BlockSpace blockSpace, BlockSpaceUi blockSpaceUi, bool animate, CharColor color)
		{
			GameObject view = BlockPrefab.Spawn(transform);
			view.name = "Block " + blockSpace.CurrentBlock.BlockType;
			view.transform.position = blockSpaceUi.transform.position;
			view.transform.localScale = Vector3.one;
			var blockUi = view.GetComponent<BlockUi>();
			blockUi.IsActive = true;
			blockUi.CurrentBoardUi = this;
			blockUi.BlockObject = blockSpace.CurrentBlock;
			PaintBlocks(view, blockSpace.CurrentBlock.BlockType, animate, color);
			blockSpaceUi.SortingOrderSetFlag = true;
			blockSpaceUi.CurrentBlockUi = blockUi;
			return blockUi;
		}

		/// <summary>
		/// A view for a special piece just made in the cell, in place of the cell's old view.
		/// </summary>
		public BlockUi CreateSpecialItem(BlockSpace blockSpace, CharColor color)
		{
			BlockSpaceUi cell = CurrentBlockSpaceUiGrid[blockSpace.X, blockSpace.Y];
			cell.RemoveCurrentBlockUi();
			return CreateBlockUiInsideBlockSpaceUi(blockSpace, cell, true, color);
		}

		/// <summary>
		/// Dresses a block view as the kind: its sprite (kept as its own sprite, which a hint
		/// shown over it gives back), score colour and extra pieces.
		/// </summary>
		public void PaintBlocks(GameObject blockUiObject, BlockType blockType, bool animate, CharColor color, Sprite overrideSprite = null)
		{
			var blockUi = blockUiObject.GetComponent<BlockUi>();
			blockUi.BlockSprite.sprite = overrideSprite ?? Resources.Load<Sprite>("Blocks/" + blockType);
			blockUi.OldBlockSprite = blockUi.BlockSprite.sprite;
			blockUi.BlockSprite.enabled = true;
			blockUi.ScoreColor = color == CharColor.defaultColor && blockType.AsColorNo() >= 0 ? _charColors[blockType.AsColorNo()] : color;
			blockUi.CubeExplosionColor = GetRandomCubeExplodeColor(blockType.AsColorNo());
			blockUi.SetExtras(blockType);
		}

		public CharColor GetRandomCharColor(int colorNo)
		{
			return colorNo >= 0 && colorNo < _charColors.Length ? _charColors[colorNo] : CharColor.defaultColor;
		}

		public CubeExplodeColor GetRandomCubeExplodeColor(int colorNo)
		{
			return colorNo >= 0 && colorNo < _explodeColors.Length ? _explodeColors[colorNo] : CubeExplodeColor.None;
		}

		public Sprite GetRandomBlockColorSprite(int colorNo)
		{
			return Resources.Load<Sprite>("Blocks/" + (BlockType.SolidColor1 + colorNo));
		}

		public Sprite GetChangingBlockColorSprite(int colorNo)
		{
			return Resources.Load<Sprite>("Blocks/" + (BlockType.ColorChangingCube1 + colorNo));
		}

		public Sprite GetRandomBucketHintSprite(int colorNo)
		{
			return Resources.Load<Sprite>("Hints/Bucket" + (colorNo + 1));
		}

		public Sprite GetRandomTntHintSprite(int colorNo)
		{
			return Resources.Load<Sprite>("Hints/Tnt" + (colorNo + 1));
		}

		public Sprite GetRandomRotorHintSprite(int colorNo)
		{
			return Resources.Load<Sprite>("Hints/Rotor" + (colorNo + 1));
		}

		/// <summary>
		/// A new block coming in above its column falls to its cell; the item plays the fall and
		/// lets the queue go on meanwhile.
		/// </summary>
		public AnimationItem CreateNewBlocksInBlockSpace(BlockSpaceRouteMove move, float duration, bool isFirst)
		{
			BlockSpace blockSpace = CurrentBlockSpaceUiGrid[move.To].BlockSpaceObject;
			BlockUi blockUi = CreateBlockUiInsideBlockSpaceUi(blockSpace, CurrentBlockSpaceUiGrid[move.To], false, CharColor.defaultColor);
			blockUi.transform.position = CellPosition(move.From.X, move.From.Y);
			return new AnimationItem { Name = blockUi.name, DelayedCoroutine = Fall(blockUi.transform, CellPosition(move.To.X, move.To.Y), duration), AnimationItemType = AnimationItemType.MoveDown };
		}

		/// <summary>
		/// Moves the block views after their blocks fell, all at once; with wait the queue holds
		/// until the longest fall has ended.
		/// </summary>
		public void MoveBlocksDown(List<BlockSpaceRouteMove> moves, float delay, bool wait, AnimationQueueManager queue)
		{
			var views = new List<BlockUi>();
			foreach (BlockSpaceRouteMove move in moves)
			{
				views.Add(CurrentBlockSpaceUiGrid[move.From].RemoveCurrentBlockUi());
			}
			float longest = 0f;
			for (int i = 0; i < moves.Count; i++)
			{
				if (views[i] == null)
				{
					continue;
				}
				BlockSpaceUi to = CurrentBlockSpaceUiGrid[moves[i].To];
				to.SortingOrderSetFlag = true;
				to.CurrentBlockUi = views[i];
				float duration = Mathf.Sqrt(0.1f * Mathf.Max(1, moves[i].From.Y - moves[i].To.Y) / SpecialFallHelper.Gravity);
				longest = Mathf.Max(longest, duration);
				queue.Queue(new AnimationItem { DelayedCoroutine = Fall(views[i].transform, to.transform.position, duration), AnimationItemType = AnimationItemType.MoveDown });
			}
			if (wait)
			{
				queue.Queue(AnimationItemFactory.CreateBlockingAnimation(longest + delay, AnimationItemType.MoveDown));
			}
		}

		private static IEnumerator Fall(Transform view, Vector3 target, float duration)
		{
			Vector3 start = view.position;
			for (float t = 0f; t < duration; t += Time.deltaTime)
			{
				view.position = Vector3.Lerp(start, target, t / duration);
				yield return null;
			}
			view.position = target;
		}

		/// <summary>
		/// Stops what the block views are playing.
		/// </summary>
		public void StopAllAnimation()
		{
			foreach (BlockUi blockUi in GetComponentsInChildren<BlockUi>())
			{
				blockUi.StopAnimation();
			}
		}

		/// <summary>
		/// Shows a bubble over the cell's block.
		/// </summary>
		public void AddBubbleToBlockSpace(BlockSpaceUi blockSpaceUi, BlockSpace blockSpace)
		{
			if (blockSpaceUi.CurrentBlockUi != null)
			{
				blockSpaceUi.CurrentBlockUi.FrontBlockDecor.sprite = Resources.Load<Sprite>("Blocks/Bubble");
				blockSpaceUi.CurrentBlockUi.FrontBlockDecor.enabled = true;
			}
		}
	}
}
