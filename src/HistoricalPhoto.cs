/*
 * Holds one old photo's fragments and reports its restore progress; with no fragments, both the
 * all-unlocked and all-locked checks return true.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HistoricalPhoto
{
	public string Id { get; set; }
	public List<PhotoFragment> fragments = new List<PhotoFragment>();

	public IEnumerable<PhotoFragment> GetUnlockedFragments()
	{
		return fragments.Where(x => x.Unlocked);
	}

	public bool IsAllFragmentsUnlocked()
	{
		return fragments.All(x => x.Unlocked);
	}

	public bool IsAllFragmentsLocked()
	{
		return fragments.All(x => !x.Unlocked);
	}

	/// <summary>
	/// Needs a locked fragment; the integer Random.Range excludes its upper bound, so three locked
	/// fragments give index 0, 1 or 2.
	/// </summary>
	public PhotoFragment GetRandomPhotoFragment()
	{
		var locked = fragments.Where(x => !x.Unlocked).ToArray();
		return locked[Random.Range(0, locked.Length)];
	}

	public void ApplyProgress(IEnumerable<int> list)
	{
		foreach (var id in list)
		{
			foreach (var fragment in fragments)
			{
				if (fragment.Id == id)
				{
					fragment.Unlocked = true;
				}
			}
		}
	}
}
