/*
 * Title menu buttons: each opens a start-screen panel through UIManager, and Quit closes the
 * application.
 */
using UnityEngine;
using DG.Tweening;

public class Panel_Title : MonoBehaviour
{
	[SerializeField]
	private UIPanel _panel = null;

	[SerializeField]
	private UITexture _bgTexture = null;


	#region Getters

	public UIPanel panel
	{get{return _panel;}}

	#endregion


	public void BeginGame()
	{
		// Goes ahead only when StartClicked returns false; the tween then fades the background
		// over one second to Color.white * .7f, which is 0.7 in all four channels, alpha included.
		if(!Welbevio.instance.StartClicked())
		{
			DOTween.To(()=> _bgTexture.color, x=> _bgTexture.color = x, Color.white * .7f, 1f).Play();

			UIManager.instance.startUI.EnablePanel(UI_Start.PanelStates.PlayerCreation);
		}
	}

	public void PlayCredits()
	{
		UIManager.instance.startUI.EnablePanel(UI_Start.PanelStates.Credits);
	}

	public void ShowOptions()
	{
		UIManager.instance.startUI.EnablePanel(UI_Start.PanelStates.Options);
	}

	public void Quit()
	{
		Application.Quit();
	}
}
