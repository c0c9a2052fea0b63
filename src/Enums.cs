/*
 * Enumerations for the game screens, text alignment, and font sizes.
 */
using Microsoft.Xna.Framework;

namespace SingleLine
{
	public enum SingleLineGameScreen
	{
		TitleScreen,
		GameScreen,
		SettingsScreen,
		StagesScreen,
		LevelsScreen
	}

	public enum Alignment
	{
		Left,
		Centered,
		Right
	}

	public enum FontSize
	{
		Regular,
		Large
	}
}
