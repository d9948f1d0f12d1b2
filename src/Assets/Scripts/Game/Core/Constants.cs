using UnityEngine;

namespace Assets.Scripts.Game.Core
{

	/// <summary>
	/// 游戏状态
	/// </summary>
	public enum GameState
	{
		/// <summary>
		/// 无
		/// </summary>
		None = 0,
		/// <summary>
		/// 游戏正常进行
		/// </summary>
		Run = 1,
		/// <summary>
		/// 游戏暂停
		/// </summary>
		Pause = 2,
		/// <summary>
		/// 游戏结束
		/// </summary>
		GameOver = 3
	}

	/// <summary>
	/// Which screen is active. Menu is 0, so it is also the default value.
	/// </summary>
	public enum ScreenState
	{
		/// <summary>
		/// 游戏菜单界面
		/// </summary>
		Menu = 0,
		/// <summary>
		/// 游戏界面
		/// </summary>
		Main = 1
	}

	/*
	 * 截取屏幕的方法
	 * http://docs.unity3d.com/ScriptReference/Application.CaptureScreenshot.html
	 * */
	public enum CaptureMethod
	{
		/// <summary>
		/// 异步
		/// </summary>
		AppCapture_Asynch = 0,
		/// <summary>
		/// 同步
		/// </summary>
		AppCapture_Synch,
		/// <summary>
		/// 异步
		/// </summary>
		ReadPixels_Asynch,
		/// <summary>
		/// 同步
		/// </summary>
		ReadPixels_Synch,
		/// <summary>
		/// These continue the implicit numbering: RenderToTex_Asynch is 4 and RenderToTex_Synch is
		/// 5.
		/// </summary>
		RenderToTex_Asynch,
		RenderToTex_Synch
	}
}
