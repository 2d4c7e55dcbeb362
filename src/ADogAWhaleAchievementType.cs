using System;

// the four ways of waking Bob, together they unlock the "A dog a whale" achievement (mask 15)
[Flags]
public enum ADogAWhaleAchievementType
{
	Dog = 1,
	Clock = 2,
	Hole = 4,
	Whale = 8
}
