/// <summary>
/// The game's levels, named as Application.LoadLevel loads them.
/// </summary>
public enum Scene
{
	InitScene,
	Title,
	MapSelection,
	UpgradeMenu,
	SelectMenu,
	PlayGame,
	Lobby,
	Option,
}
