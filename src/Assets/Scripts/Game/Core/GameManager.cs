using Assets.Scripts.Game.UI;

namespace Assets.Scripts.Game.Core
{
	/// <summary>
	/// Which screen is shown and the state of play.
	/// </summary>
	public class GameManager
	{
		public static GameManager inst = new GameManager();
		public ScreenState screenState;
		public GameState gameState;

		public void SetMenuUI()
		{
			screenState = ScreenState.Menu;
		}

		public bool IsMenuUI()
		{
			return screenState == ScreenState.Menu;
		}

		public void StartGame()
		{
			screenState = ScreenState.Main;
			gameState = GameState.Run;
			MenuUI.inst.HideUI();
		}
	}
}
