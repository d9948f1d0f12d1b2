/*
 * Auto sizing modes: none, both dimensions, height only, or shrink.
 */
using UnityEngine;
using FairyGUI.Utils;

namespace FairyGUI
{
	public enum AutoSizeType
	{
		None,
		Both,
		Height,
		Shrink
	}
}
