/*
 * Fills the recovery popup's name, description, era, picture and completion labels for a specimen.
 * The placeable overload takes the era from the current dig site's period and the percentage from
 * the placement's amount. The plain overload uses the specimen's own start period and
 * completeness.
 */
using UnityEngine;

public class Popup_Recovery : MonoBehaviour 
{
	#region inspector variables
	[SerializeField]
	UI2DSprite _artifactSprite;

	[SerializeField]
	UILabel _artifactName;

	[SerializeField]
	UILabel _artifactEra;

	[SerializeField]
	UILabel _artifactAmount;

	[SerializeField]
	UILabel _artifactDescription;

	[SerializeField] 
	UIPanel _panel;

	public UIPanel panel
	{
		get
		{
			return _panel;
		}
	}
	#endregion

	public void SetRecoveryPopup(Placeable_Specimen placeableSpecimen)
	{
		_artifactName.text = placeableSpecimen.specimen.name;
		_artifactDescription.text = placeableSpecimen.specimen.description;
		_artifactEra.text = GameManager.instance.GetInfoOfPeriod(WorldManager.instance.digSiteWorld.location.period).name;
		_artifactEra.color = GameManager.instance.GetInfoOfPeriod(WorldManager.instance.digSiteWorld.location.period).color;
		_artifactSprite.sprite2D = GameManager.instance.GetSpecimenSpriteBySpecimenName(placeableSpecimen.specimen.spriteName, placeableSpecimen.specimen.type);
		// Resizing to the sprite's native size keeps different specimen images from being
		// stretched to one box.
		_artifactSprite.MakePixelPerfect();
		// The amount is shown with a spaced percent sign, so 40 reads "40 %".
		_artifactAmount.text = placeableSpecimen.amount + " %"; 
	}

	public void SetRecoveryPopup(Specimen specimen)
	{
		_artifactName.text = specimen.name;
		_artifactDescription.text = specimen.description;
		_artifactEra.text = GameManager.instance.GetInfoOfPeriod(specimen.startPeriod).name;
		_artifactEra.color = GameManager.instance.GetInfoOfPeriod(specimen.startPeriod).color;
		_artifactSprite.sprite2D = GameManager.instance.GetSpecimenSpriteBySpecimenName(specimen.spriteName, specimen.type);
		_artifactSprite.MakePixelPerfect();
		_artifactAmount.text = specimen.completeness + " %"; 
	}
}
