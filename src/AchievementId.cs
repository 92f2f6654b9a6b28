/// <summary>
/// Achievement identifiers grouped as story, boss, score, minigame and battle royale, 33 in all;
/// values are implicit from 0 to 32, so inserting or reordering a member changes every number after
/// it.
/// </summary>
public enum AchievementId
{
	// Main story achievements
	Memento,
	Locket,
	Perfume,

	// Boss achievements
	DefeatEvilGoat,
	DefeatAshBurnham,
	DefeatRoscoeCopperpot,
	DefeatElSkullo,
	DefeatDrakShaman,
	DefeatBigBertha,
	DefeatGunslinger,

	// Scorebased achievements
	OCD,                    
	NoMistakes,             
	NoChainNoGain,          
	PiggieBank,             
	GottaCatchMAll,         
	HaveMercy,              
	ADishBestServedCold,    
	NukeDukem,              

	// Minigame achievements
	Pistolero,
	Ninja,
	SonOfAGun,
	KeyMaster,
	DeathFromAbove,
	TheSpecialist,

	// Battleroyale achievements
	BarrelsOFun,
	GoatReaction,
	YouShallNoPass,
	PlainAndSimple,
	LuckyYou,
	Spirited,
	TheQuickening,
	TheBombslinger,
	HotShot,
}
