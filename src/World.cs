/*
 * Groups a world's levels and, on Update, opens levels and recomputes Completed by one of three
 * rules chosen by Hard and ID. Normal worlds open levels as earlier ones are completed; hard
 * worlds open every level at once; the hard world with ID 2 requires its first level before
 * opening the rest. A locked world is left unchanged by all three.
 */
using System;

[Serializable]
public class World
{
	public int ID { get; set; }
	public Level[] Levels { get; set; }
	public string Name { get; set; }
	public bool Locked { get; set; }
	public bool Completed { get; set; }
	public bool Hard { get; set; }
	public bool EndWithcredits { get; set; }
	const int OPEN_NEW_LEVELS = 1;

	public World()
	{
		ID = -1;
		Name = "Default";
		Hard = false;
		Locked = true;
		Completed = false;
	}

	public World(int id, string name, bool hard)
		: this(id, name, hard, false)
	{}

	public World(int id, string name) : this(id, name, false, false) { }

	public World(int id, string name, bool hard, bool endWithcredits)
		: this()
	{
		ID = id;
		Name = name;
		Hard = hard;
		EndWithcredits = endWithcredits;
	}

	public void Update()
	{
		if (!Hard) UpdateNormal();
		else if (ID == 2) UpdateHardTutorial();
		else UpdateHard();
	}

	void UpdateNormal()
	{
		if (Locked) return;

		Completed = true;
		// A locked level opens only when its index is below the number of completed levels seen so
		// far plus OPEN_NEW_LEVELS; with levels 0 and 1 complete, index 2 opens and index 3 stays
		// locked.
		var completed = 0;
		for (var i = 0; i < Levels.Length; i++)
		{
			if (Levels[i].IsLocked)
			{
				if(i < completed + OPEN_NEW_LEVELS)
					Levels[i].State = Level.LevelState.Open;
			}
			if (Levels[i].IsComplete)
			{
				completed++;
			}
			else
			{
				Completed = false;
			}
		}
	}

	void UpdateHardTutorial()
	{
		if (Locked) return;
		
		// Completed is set before the length check, so a world with no levels counts as completed.
		Completed = true;
		
		if (Levels.Length < 1) return;
		var l = Levels[0];
		if (!l.IsComplete)
		{
			l.State = Level.LevelState.Open;
			Completed = false;
			return;
		}
		for (var i = 1; i < Levels.Length; i++)
		{
			if (Levels[i].IsLocked)
			{
				Levels[i].State = Level.LevelState.Open;
			}
		}
	}

	void UpdateHard()
	{
		if (Locked) return;
		
		// Completed stays true only if every level is complete.
		Completed = true;
		for (var i = 0; i < Levels.Length; i++)
		{
			if (Levels[i].IsLocked)
			{
				Levels[i].State = Level.LevelState.Open;
			}
			if (!Levels[i].IsComplete)
			{
				Completed = false;
			}
		}
	}

	public Level GetLevel(int levelID)
	{
		foreach (var l in Levels)
		{
			if (l.ID == levelID)
			{
				return l;
			}
		}
		return null;
	}

	public bool IsOK()
	{
		if (Levels == null || Levels.Length < 1) return false;
		return true;
	}
}
