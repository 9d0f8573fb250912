/*
 * Pairs the panel shown going forward (To) with the panel it replaces (From).
 */
using UnityEngine;

namespace Assets.Scripts.MainMenu
{
	public class MenuPage
	{
		public RectTransform To;

		public RectTransform From;
	}
}
