/*
 * Describes one level by a world number and level number, with a locked, open or complete state,
 * an optional cutscene and a loading-screen flag. Identity is the pair of world and level numbers:
 * equality, hashing, ordering and the W..L.. text read only those two, so State, Name and Cutscene
 * never affect comparisons.
 */
using System;

[Serializable]
public class Level
{
	public enum LevelState
	{
		Locked,
		Open,
		Complete
	}

	public LevelState State { get; set; }
	public int ID { get; set; }
	public int WorldID { get; set; }
	public string Name { get; set; }
	public string Cutscene { get; set; }
	public bool ShowLoadingScreen { get; set; }
	public bool IsComplete { get { return State == LevelState.Complete; } }
	public bool IsLocked { get { return State == LevelState.Locked; } }
	public bool IsOpen { get { return State == LevelState.Open; } }

	public Level()
	{
		// A default instance uses -1 for both numbers and starts locked.
		ID = -1;
		WorldID = -1;
		Name = "Default";
		State = LevelState.Locked;
	}

	public Level(int worldID, int levelID, string name, string cutscene) 
		: this(worldID,levelID,name,cutscene,false)
	{}
	
	public Level(int worldID, int levelID, string name) 
		: this(worldID, levelID, name, null, false)
	{}
	
	public Level(int worldID, int levelID, string name, string cutscene, bool showLoadingScreen)
	{
		WorldID = worldID;
		ID = levelID;
		Name = name;
		State = LevelState.Locked;
		Cutscene = cutscene;
		ShowLoadingScreen = showLoadingScreen;
	}

	public bool IsLevel(int worldID, int levelID)
	{
		return WorldID == worldID && ID == levelID;
	}

	public override bool Equals(object obj)
	{
		// Delegates to the == operator, so a null or non-Level argument gives false.
		return this == (obj as Level);
	}

	public override int GetHashCode()
	{
		// XOR of the two numbers keeps equal levels hashing alike; swapped pairs share a hash,
		// e.g. world 1 level 2 and world 2 level 1 both give 3.
		return ID ^ WorldID;
	}

	public override string ToString()
	{
		// Pads each number to at least two digits: world 3 level 7 gives W03L07, and world 12
		// level 105 gives W12L105.
		return string.Format("W{0:00}L{1:00}",WorldID,ID);
	}
	
	public static bool operator >(Level a, Level b)
	{
		// Orders by world first, then by level within the same world, so world 1 level 9 is less
		// than world 2 level 0.
		return a.WorldID > b.WorldID || (a.WorldID == b.WorldID && a.ID > b.ID);
	}
	
	public static bool operator <(Level a, Level b)
	{
		return a.WorldID < b.WorldID || (a.WorldID == b.WorldID && a.ID < b.ID);
	}
	
	public static bool operator ==(Level a, Level b)
	{
		// The reference check makes two nulls equal, and the object casts keep the null tests from
		// calling this operator again.
		if (ReferenceEquals(a, b))
			return true;
		if ((object)a == null || (object)b == null)
			return false;
		return a.WorldID == b.WorldID && a.ID == b.ID;
	}
	
	public static bool operator !=(Level a, Level b)
	{
		return !(a == b);
	}
	
	public static bool operator >=(Level a, Level b)
	{
		return a.WorldID > b.WorldID || (a.WorldID == b.WorldID && a.ID >= b.ID);
	}
	
	public static bool operator <=(Level a, Level b)
	{
		return a.WorldID < b.WorldID || (a.WorldID == b.WorldID && a.ID <= b.ID);
	}
}
