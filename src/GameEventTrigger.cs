/// <summary>
/// The game events that characters, items and the menus raise and listen for.
/// </summary>
public enum GameEventTrigger
{
	BeforeTakingDamage,
	BeforeTakingLethalDamage,
	OnCharacterSheetLoaded,
	OnCollide,
	OnColliderDisable,
	OnDamageDealt,
	OnDamageIgnored,
	OnDamageTaken,
	OnDeath,
	OnDefeated,
	OnEnterSurface,
	OnExitSurface,
	OnHeroDeath,
	OnHeroSpawned,
	OnItemValueChanged,
	OnMenuStart,
	OnPucksStopped,
	OnStartGame,
	OnStartMoving,
	OnStartTurn,
	OnStopMoving,
	OnTrainingMenuOpened,
	OnTurnEnd,
}
