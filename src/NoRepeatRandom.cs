/*
 * Draws random indices in [0, count) that differ from the previous draw whenever count exceeds
 * one.
 */
using UnityEngine;

public class NoRepeatRandom
{
	private readonly int count;
	private int last = -1;

	public NoRepeatRandom(int count)
	{
		this.count = count;
	}

	public int NextRandom
	{
		get
		{
			int next = Random.Range(0, count);
			if (count > 1 && next == last)
				next = (next + 1 + Random.Range(0, count - 1)) % count;
			last = next;
			return next;
		}
	}
}
