/*
 * Horizontal alignment choices: left, center and right.
 */
using UnityEngine;
using FairyGUI.Utils;
using FairyGUI;

namespace FairyGUI
{
	public enum AlignType
	{
		Left,
		Center,
		Right
	}
}
