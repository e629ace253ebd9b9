using System.Collections;
using UnityEngine;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// A block view bursting: it plays its destroy animation, with stars when asked, and is hidden
	/// at the end.
	/// </summary>
	public class BlockExplodeAnimationItem : AnimationItem
	{
		private readonly BlockUi _blockUi;
		private readonly bool _playStar;

		public BlockExplodeAnimationItem(BlockUi blockUi, bool playStar)
		{
			_blockUi = blockUi;
			_playStar = playStar;
			AnimationItemType = AnimationItemType.Explode;
			BlockingDuration = 0.2f;
		}

		public override IEnumerator Play()
		{
			if (_blockUi != null)
			{
				_blockUi.DestroyBlockAnimation();
				if (_playStar)
				{
					_blockUi.CreateParticleUi();
				}
			}
			yield return base.Play();
			if (_blockUi != null)
			{
				_blockUi.BlockSprite.enabled = false;
			}
		}
	}
}
