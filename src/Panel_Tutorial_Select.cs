using UnityEngine;

public class Panel_Tutorial_Select : MonoBehaviour
{
	[SerializeField]
	private UIPanel _panel = null;


	public UIPanel panel
	{get{return _panel;}}


	/// <summary>
	/// Opened once the team is submitted. Both choices set the stage before starting the
	/// transition. Playing the tutorial opens the dig-site intro cutscene.
	/// </summary>
	public void PlayTutorial()
	{
		Welbevio.gameStage = GameStages.Cutscene;

		Welbevio.instance.TransitionToCutscene("Intro_DigSite");
	}

	public void SkipTutorial()
	{
		// Skipping goes straight to the Office scene with no cutscene.
		Welbevio.gameStage = GameStages.MainGameplay;

		Welbevio.instance.TransitionScene(Welbevio.officeScene);
	}
}
