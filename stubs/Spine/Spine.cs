// Stands in for the Spine runtime (spine-csharp, namespace Spine): skeleton data, animations and the animation
// state, holding what is set. No skeleton files are here, so an animation exists once it is asked for by name and
// lasts 1 second. The fields the game reads (SkeletonData.animations, Animation.duration) are public.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Spine
{
	public class ExposedList<T> : IEnumerable<T>
	{
		readonly List<T> items = new List<T>();

		internal void Add(T item)
		{
			items.Add(item);
		}

		public T[] ToArray()
		{
			return items.ToArray();
		}

		public IEnumerator<T> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class Animation
	{
		internal readonly string name;
		public float duration;

		internal Animation(string name, float duration)
		{
			this.name = name;
			this.duration = duration;
		}
	}

	public class SkeletonData
	{
		public ExposedList<Animation> animations = new ExposedList<Animation>();

		internal Animation AnimationNamed(string name)
		{
			Animation animation = animations.FirstOrDefault(a => a.name == name);
			if (animation == null)
			{
				animation = new Animation(name, 1f);
				animations.Add(animation);
			}
			return animation;
		}
	}

	public class TrackEntry
	{
		internal readonly int trackIndex;
		internal readonly Animation animation;
		internal readonly bool loop;

		internal TrackEntry(int trackIndex, Animation animation, bool loop)
		{
			this.trackIndex = trackIndex;
			this.animation = animation;
			this.loop = loop;
		}
	}

	public class AnimationState
	{
		readonly SkeletonData data;
		readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

		public float TimeScale { get; set; }

		internal AnimationState(SkeletonData data)
		{
			this.data = data;
			TimeScale = 1f;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = new TrackEntry(trackIndex, data.AnimationNamed(animationName), loop);
			tracks[trackIndex] = entry;
			return entry;
		}
	}
}
