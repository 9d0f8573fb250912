/*
 * Signal with no data; the menu controller answers it by stepping back one page.
 */
namespace Assets.Scripts.MainMenu
{
	public class PageBackSignal
	{
	}
}
