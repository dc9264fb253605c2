/*
 * Shows or hides the logo window by toggling its GameObject's active state.
 */
using UnityEngine;

public class LogoWnd : Window<LogoWnd>
{
	public void Open()
	{
		this.gameObject.SetActive(true);
	}
	
	public void Close()
	{
		this.gameObject.SetActive(false);
	}
}
