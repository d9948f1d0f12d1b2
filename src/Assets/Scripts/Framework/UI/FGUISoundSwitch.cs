using engine;
using FairyGUI;

namespace Assets.Scripts.Framework.UI
{
	/// <summary>
	/// Turns the sound on and off from a button, which shows selected while the sound is off.
	/// </summary>
	public class FGUISoundSwitch
	{
		GButton _button;

		public FGUISoundSwitch(GButton button)
		{
			_button = button;
			_button.onClick.Add(() =>
			{
				Sounds.inst.isOn = !Sounds.inst.isOn;
				UpdateStatus();
			});
			UpdateStatus();
		}

		public void UpdateStatus()
		{
			_button.selected = !Sounds.inst.isOn;
		}
	}
}
