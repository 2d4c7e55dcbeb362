/*
 * Holds the ordered array of worlds, unlocks them in sequence and looks levels up by world and
 * level number. Worlds is read directly by every method, so it must be set first; IsOK checks that
 * it is non-empty and that each world has levels.
 */
using System.Collections.Generic;

[System.Serializable]
public class LevelCollection
{
	public World[] Worlds { get; set; }

	public void Update()
	{
		// A world is unlocked when it is first in the array or directly follows a world found
		// Completed in this pass.
		var open = true;
		foreach (var world in Worlds)
		{
			if(open)
			{
				world.Locked = false;
				open = false;
			}
			world.Update();
			if (world.Completed)
			{
				open = true;
			}
		}
	}

	public Level GetLevel(int worldID, int levelID)
	{
		var world = GetWorld(worldID);
		if (world == null) return null;
		return world.GetLevel(levelID);
	}

	public Level GetNextLevel(int levelID, int worldID)
	{
		// After the matching level it returns the next one in array order, possibly the first
		// level of the following world; it returns null for the last level or no match.
		var next = false;

		foreach (var world in Worlds)
		{
			for (var i = 0; i < world.Levels.Length; i++)
			{
				if (next) return world.Levels[i];
				if (!next && world.Levels[i].IsLevel(worldID, levelID))
					next = true;

			}
		}
		return null;
	}

	public World GetWorld(int worldID)
	{
		foreach (var world in Worlds)
		{
			if (world.ID == worldID) return world;
		}
		return null;
	}

	public IEnumerable<Level> GetLevels()
	{
		foreach (var world in Worlds)
		{
			foreach (var level in world.Levels)
			{
				yield return level;
			}
		}
	}

	public bool IsOK()
	{
		if (Worlds == null || Worlds.Length < 1) return false;
		foreach (var world in Worlds)
		{
			if (!world.IsOK()) return false;
		}
		return true;
	}
}
