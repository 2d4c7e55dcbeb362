/*
 * A flags enum of four single bits, combinable into any set.
 */
using System;

[Flags]
public enum ADogAWhaleAchievementType
{
	Dog = 1,
	Clock = 2,
	Hole = 4,
	Whale = 8
}
