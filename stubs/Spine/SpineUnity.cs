// Stands in for the Spine Unity runtime (Spine.Unity): the renderer components hold their skeleton data asset and
// animation state from the moment they are made (a blank component the engine adds is usable at once); nothing is drawn.
using UnityEngine;
using Spine;

namespace Spine.Unity
{
	public class SkeletonDataAsset : UnityEngine.Object
	{
		readonly SkeletonData skeletonData = new SkeletonData();

		public SkeletonData GetSkeletonData(bool quiet)
		{
			return skeletonData;
		}
	}

	public class SkeletonRenderer : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset = new SkeletonDataAsset();
	}

	public class SkeletonAnimation : SkeletonRenderer
	{
		public Spine.AnimationState state;

		public SkeletonAnimation()
		{
			state = new Spine.AnimationState(skeletonDataAsset.GetSkeletonData(true));
		}
	}
}
