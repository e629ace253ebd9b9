/*
 * Pairs a block space with its own queue of animation items.
 */
using System.Collections.Generic;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;

namespace WelleVo.Lorlabex.Core.GameHandlers.Matchers
{
	public struct ChainItem
	{
		public Queue<AnimationItem> SubQueue;
		public BlockSpace BlockSpace;
    }
}
