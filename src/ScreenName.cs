/// <summary>
/// The screens of UserInterface, in the order of its screens array.
/// </summary>
public enum ScreenName
{
	Titlescreen,
	Garage,
	Game
}
