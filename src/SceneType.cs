/// <summary>
/// Scene targets for LoadingManager; any target other than GAME lands in the main menu.
/// </summary>
public enum SceneType
{
	MAIN_MENU,
	GAME
}
