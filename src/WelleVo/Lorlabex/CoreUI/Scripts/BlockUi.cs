/*
 * Backs one pooled block view that BoardUi dresses, moves and returns. The extra pieces some kinds
 * show are built from Resources prefabs the first time they are needed. After that they are only
 * shown or hidden, and the getters hand them out only while shown. The particle holder is created
 * when asked for and destroyed on return. A view goes back to the pool at once or after a delay.
 * WaitReturnToPool is the flag shared between the two paths: the delayed return acts only if the
 * flag is still set when its wait ends.
 */
using System.Collections;
using UnityEngine;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The view of one block: its sprite with the glow, decor, hint and emoticon layers drawn
	/// around it, its particle holder, and the extra pieces some kinds show (a bucket's puzzle box,
	/// a pinwheel, a generator). Block views come from a pool: returning one hides it for reuse.
	/// </summary>
	public class BlockUi : MonoBehaviour
	{
		public SpriteRenderer BlockSprite;
		public SpriteRenderer GlowBlockSprite;
		public SpriteRenderer FrontBlockDecor;
		public SpriteRenderer HintDecor;
		public SpriteRenderer EmoticonSprite;
		public Animator ParentAnimator;
		public NumberDisplayer CurrentNumberDisplayer;
		public Sprite OldBlockSprite;
		/// <summary>
		/// PaintBlocks sets this from the kind's colour number when it is handed the default
		/// colour.
		/// </summary>
		public CharColor ScoreColor = CharColor.defaultColor;
		public Color SoftExplosionColor = Color.white;
		public CubeExplodeColor CubeExplosionColor;

		[HideInInspector] public BlockParticleUi CurrentParticleUi;
		[HideInInspector] public BoardUi CurrentBoardUi;
		[HideInInspector] public GameObject CurrentBlockSpaceUi;
		/// <summary>
		/// Set true when BoardUi spawns the view, false when it goes back to the pool.
		/// </summary>
		[HideInInspector] public bool IsActive = true;
		/// <summary>
		/// Set by ReturnToPool and cleared by ReturnToPoolNow, so a delayed return does nothing
		/// once the view has already gone back.
		/// </summary>
		[HideInInspector] public bool WaitReturnToPool;
		[HideInInspector] public bool HasSpecialItemHint;
		[HideInInspector] public bool HasComboHint;

		/// <summary>
		/// Set once a tutorial step has lifted the view above its mask, and once it has put it back.
		/// </summary>
		[HideInInspector] public bool Highlight;
		[HideInInspector] public bool ResetHighlight;

		/// <summary>
		/// These stay attached after being hidden, so a reused view shows them again without
		/// loading its prefab a second time.
		/// </summary>
		private GameObject _puzzleBox;
		private GameObject _pinWheel;
		private GameObject _bubbleGenerator;
		private GameObject _beachBallGenerator;

		public Block BlockObject { get; set; }

		public Spine.Unity.SkeletonAnimation SkeletonAnimation { get; set; }

		/// <summary>
		/// The range is inclusive at both ends, and a view with no block gives false.
		/// </summary>
		public bool IsTimerBlock
		{
			get { return BlockObject != null && BlockObject.BlockType >= BlockType.TempTimerBlock1 && BlockObject.BlockType <= BlockType.TempTimerBlock6; }
		}

		public bool IsMoveBomb
		{
			get { return BlockObject is MoveBombBlock; }
		}

		public bool IsColorChangingBlock
		{
			get { return BlockObject != null && BlockObject.BlockType >= BlockType.ColorChangingCube1 && BlockObject.BlockType <= BlockType.ColorChangingCube6; }
		}

		/// <summary>
		/// Gives the view the extra piece its kind shows (from its prefab,
		/// Resources/Prefabs/{name}), or takes it away, as BoardUi paints it. A pinwheel's piece
		/// has a leaf for each colour (Resources/Blocks/PinWheelLeaf{1-6}), shown once filled.
		/// </summary>
		internal void SetExtras(BlockType blockType)
		{
			_puzzleBox = Extra(_puzzleBox, "PuzzleBox", blockType >= BlockType.Bucket1 && blockType <= BlockType.Bucket6);
			_pinWheel = Extra(_pinWheel, "PinWheel", blockType >= BlockType.PinWheelBlock4 && blockType <= BlockType.PinWheelBlock6);
			// This is null whenever no pinwheel has been built.
			WindController wind = _pinWheel == null ? null : _pinWheel.GetComponent<WindController>();
			// Leaves are built only while the array is empty. The pinwheel object is kept across
			// reuse, so later calls skip this. For example, i = 0 makes "Leaf 1" with sprite
			// PinWheelLeaf1, hidden, with a white particle colour.
			if (wind != null && wind.Leaves.Length == 0)
			{
				wind.Leaves = new SpriteRenderer[6];
				wind.ParticleColors = new Color[6];
				for (int i = 0; i < 6; i++)
				{
					wind.Leaves[i] = new GameObject("Leaf " + (i + 1)).AddComponent<SpriteRenderer>();
					wind.Leaves[i].sprite = Resources.Load<Sprite>("Blocks/PinWheelLeaf" + (i + 1));
					wind.Leaves[i].transform.SetParent(_pinWheel.transform, false);
					wind.Leaves[i].gameObject.SetActive(false);
					wind.ParticleColors[i] = Color.white;
				}
			}
			_bubbleGenerator = Extra(_bubbleGenerator, "BubbleGenerator", blockType == BlockType.BubbleGenerator);
			_beachBallGenerator = Extra(_beachBallGenerator, "BeachBallGenerator", blockType == BlockType.BeachBallGeneratorLeft || blockType == BlockType.BeachBallGeneratorRight);
		}

		/// <summary>
		/// Loads the prefab only when it is wanted and not yet made; an existing piece is just
		/// shown or hidden. Unwanted and never made returns null without loading anything, and the
		/// caller stores whatever comes back.
		/// </summary>
		private GameObject Extra(GameObject extra, string name, bool wanted)
		{
			if (wanted && extra == null)
			{
				extra = Instantiate(Resources.Load<GameObject>("Prefabs/" + name), transform);
				extra.name = name;
			}
			if (extra != null)
			{
				extra.SetActive(wanted);
			}
			return extra;
		}

		/// <summary>
		/// Returns null while the piece is hidden, so a piece left over from an earlier kind is
		/// never handed out.
		/// </summary>
		public GameObject GetPuzzleBoxObject()
		{
			return _puzzleBox != null && _puzzleBox.activeSelf ? _puzzleBox : null;
		}

		public GameObject GetPinWheel()
		{
			return _pinWheel != null && _pinWheel.activeSelf ? _pinWheel : null;
		}

		public GameObject GetBubbleGenerator()
		{
			return _bubbleGenerator != null && _bubbleGenerator.activeSelf ? _bubbleGenerator : null;
		}

		public GameObject GetBeachBallGenerator()
		{
			return _beachBallGenerator != null && _beachBallGenerator.activeSelf ? _beachBallGenerator : null;
		}

		/// <summary>
		/// Reuses the existing holder. BlockExplodeAnimationItem calls this for its stars.
		/// </summary>
		public BlockParticleUi CreateParticleUi(bool keepExisting = true)
		{
			if (CurrentParticleUi == null)
			{
				var holder = new GameObject("Particles");
				holder.transform.SetParent(transform, false);
				CurrentParticleUi = holder.AddComponent<BlockParticleUi>();
				CurrentParticleUi.CurrentBlockUi = this;
			}
			return CurrentParticleUi;
		}

		public void RemoveParticleUi()
		{
			// Clearing the reference after destroying the holder lets the next CreateParticleUi
			// build a fresh one.
			if (CurrentParticleUi != null)
			{
				CurrentParticleUi.ResetParticles();
				Destroy(CurrentParticleUi.gameObject);
				CurrentParticleUi = null;
			}
		}

		public void RemoveSpineUi()
		{
			if (SkeletonAnimation != null)
			{
				SkeletonAnimation.gameObject.Recycle();
				SkeletonAnimation = null;
			}
		}

		/// <summary>
		/// Keeps the layers drawn around the block in its draw order.
		/// </summary>
		public void SyncExtras()
		{
			// Two orders above the block keeps the emoticon in front of it. The layer is copied
			// because sorting orders only compare within one layer.
			EmoticonSprite.sortingOrder = BlockSprite.sortingOrder + 2;
			EmoticonSprite.sortingLayerName = BlockSprite.sortingLayerName;
		}

		public void PlaySpecialItemCreationAnimation(bool playParticle = true)
		{
			ParentAnimator.SetTrigger("SpecialItemCreation");
		}

		public void PlayPuzzleBoxAnimation(int phase, bool fast = false)
		{
			// Builds or shows the box even when the view's kind has none. Phase 2, for example,
			// fires the trigger "Phase2".
			_puzzleBox = Extra(_puzzleBox, "PuzzleBox", true);
			_puzzleBox.GetComponent<Animator>().SetTrigger("Phase" + phase);
		}

		public void StopPuzzleBoxAnimation()
		{
			if (_puzzleBox != null)
			{
				_puzzleBox.GetComponent<Animator>().SetTrigger("Idle");
			}
		}

		public void StopAllSpecialAnimation()
		{
			HasSpecialItemHint = false;
			HasComboHint = false;
			HintDecor.enabled = false;
			StopPuzzleBoxAnimation();
		}

		public void PlayShowSwapAnimation(int way)
		{
			// The way number is appended to the trigger name, so way 1 fires "ShowSwap1".
			ParentAnimator.SetTrigger("ShowSwap" + way);
		}

		public void PlayBeforeSwapAnimation()
		{
			ParentAnimator.SetTrigger("BeforeSwap");
		}

		public void PlayAfterSwapAnimation()
		{
			ParentAnimator.SetTrigger("AfterSwap");
		}

		public void DestroyBlockAnimation()
		{
			ParentAnimator.SetTrigger("Destroy");
		}

		public void StartOnOverAnimation()
		{
			ParentAnimator.SetTrigger("OnOver");
		}

		public void StopAnimation()
		{
			ParentAnimator.SetTrigger("Idle");
		}

		/// <summary>
		/// Hides the view and gives it back to the pool at once.
		/// </summary>
		public void ReturnToPoolNow()
		{
			// Clearing the flag first keeps a pending ReturnLater from returning the view a second
			// time. Particles and the Spine object are removed before Recycle so the pooled view
			// carries neither.
			WaitReturnToPool = false;
			IsActive = false;
			BlockObject = null;
			GlowBlockSprite.enabled = false;
			StopAllSpecialAnimation();
			RemoveParticleUi();
			RemoveSpineUi();
			gameObject.Recycle();
		}

		public void ReturnToPool(float delay)
		{
			WaitReturnToPool = true;
			// A coroutine cannot run on an inactive object, so an inactive view is returned
			// immediately instead.
			if (gameObject.activeInHierarchy)
			{
				StartCoroutine(ReturnLater(delay));
			}
			else
			{
				ReturnToPoolNow();
			}
		}

		private IEnumerator ReturnLater(float delay)
		{
			yield return new WaitForSeconds(delay);
			// ReturnToPoolNow may already have run during the wait and cleared this flag.
			if (WaitReturnToPool)
			{
				ReturnToPoolNow();
			}
		}
	}
}
