/*
 * Recolors the target's Dalek component from the color name in Parameter, matched without regard
 * to case. Each recognised name sets the upper body and body colors; all except "red" also set
 * ball, plate and belt colors and their specular colors from presets held on Dalek. The target is
 * kept in g so that ResetAction can restore the original colors later.
 */
using UnityEngine;
using System;

public class SetColorAction : Action 
{

	/// <summary>
	/// Set only by CompleteAction; ResetAction does nothing while it is still null.
	/// </summary>
	[NonSerialized]
	private GameObject g;
	public override void CompleteAction(GameObject target)
	{
		string temp = Parameter;
		g = target;
		Dalek d = target.GetComponent<Dalek>();

		// The names are distinct, so at most one of these separate ifs runs, and an unknown name
		// changes nothing.
		if(temp.ToLower() == "red") {
			d.upperBodyMaterial.color = d.redCol;
			d.bodyMaterial.color = d.redCol;
			//Default Ball
			d.ballsMaterial.color = d.ballsOriginalColor;
			// _SpecColor is the shader's specular color property, set alongside each part's main
			// color.
			d.ballsMaterial.SetColor("_SpecColor", d.ballsSpecOriginalColor);
		}
		if(temp.ToLower() == "yellow") {
			d.upperBodyMaterial.color = d.yellowCol;
			d.bodyMaterial.color = d.yellowCol;
			//Yellow Ball
			d.ballsMaterial.color = d.yellowBallCol;
			d.ballsMaterial.SetColor("_SpecColor", d.yellowBallSpecCol);
			//Yellow Plate
			d.plateMaterial.color = d.yellowPlateCol;
			d.plateMaterial.SetColor("_SpecColor", d.yellowPlateSpecCol);
			//Yellow Belt
			d.beltMaterial.color = d.yellowBeltCol;
			d.beltMaterial.SetColor("_SpecColor", d.yellowBeltSpecCol);
		}
		// Black uses blackCol as the main color of balls, plate and belt; only their specular
		// colors have part-specific values.
		if(temp.ToLower() == "black") {
			d.upperBodyMaterial.color = d.blackCol;
			d.bodyMaterial.color = d.blackCol;
			//Black Ball
			d.ballsMaterial.color = d.blackCol;
			d.ballsMaterial.SetColor("_SpecColor", d.blackBallCol);
			//Black Plate
			d.plateMaterial.color = d.blackCol;
			d.plateMaterial.SetColor("_SpecColor", d.blackPlateCol);
			//Black Belt
			d.beltMaterial.color = d.blackCol;
			d.beltMaterial.SetColor("_SpecColor", d.blackBeltCol);
		}
		if(temp.ToLower() == "green") {
			d.upperBodyMaterial.color = d.greenCol;
			d.bodyMaterial.color = d.greenCol;
			//Green Ball
			d.ballsMaterial.color = d.greenBallCol;
			d.ballsMaterial.SetColor("_SpecColor", d.greenBallSpecCol);
			//Green Plate
			d.plateMaterial.color = d.greenPlateCol;
			d.plateMaterial.SetColor("_SpecColor", d.greenPlateSpecCol);
			//Green Belt
			d.beltMaterial.color = d.greenBeltCol;
			d.beltMaterial.SetColor("_SpecColor", d.greenBeltSpecCol);
		}
		if(temp.ToLower() == "blue") {
			d.upperBodyMaterial.color = d.blueCol;
			d.bodyMaterial.color = d.blueCol;
			//blue Ball
			d.ballsMaterial.color = d.blueBallCol;
			d.ballsMaterial.SetColor("_SpecColor", d.blueBallSpecCol);
			//blue Plate
			d.plateMaterial.color = d.bluePlateCol;
			d.plateMaterial.SetColor("_SpecColor", d.bluePlateSpecCol);
			//blue Belt
			d.beltMaterial.color = d.blueBeltCol;
			d.beltMaterial.SetColor("_SpecColor", d.blueBeltSpecCol);
		}
		if(temp.ToLower() == "white") {
			d.upperBodyMaterial.color = d.whiteCol;
			d.bodyMaterial.color = d.whiteCol;
			//White Ball
			d.ballsMaterial.color = d.whiteBallCol;
			d.ballsMaterial.SetColor("_SpecColor", d.whiteBallSpecCol);
			//white Plate
			d.plateMaterial.color = d.whitePlateCol;
			d.plateMaterial.SetColor("_SpecColor", d.whitePlateSpecCol);
			//White Belt
			d.beltMaterial.color = d.whiteBeltCol;
			d.beltMaterial.SetColor("_SpecColor", d.whiteBeltSpecCol);
		}
		// Bronze applies the same original colors that ResetAction restores.
		if(temp.ToLower() == "bronze") {
			d.upperBodyMaterial.color = d.bodyOriginalColor;
			d.bodyMaterial.color = d.bodyOriginalColor;
			d.ballsMaterial.color = d.ballsOriginalColor;
			d.ballsMaterial.SetColor("_SpecColor", d.ballsSpecOriginalColor);
			d.plateMaterial.color = d.plateOriginalColor;
			d.plateMaterial.SetColor("_SpecColor", d.plateSpecOriginalColor);
			d.beltMaterial.color = d.beltOriginalColor;
			d.beltMaterial.SetColor("_SpecColor", d.beltSpecOriginalColor);
		}
	}
	
	/// <summary>
	/// Restores the body, ball, plate and belt colors, specular included, to the originals stored
	/// on Dalek, but only after CompleteAction has recorded a target.
	/// </summary>
	public override void ResetAction()
	{
		if(g != null) {
			Dalek d = g.GetComponent<Dalek>();
			d.upperBodyMaterial.color = d.bodyOriginalColor;
			d.bodyMaterial.color = d.bodyOriginalColor;
			d.ballsMaterial.color = d.ballsOriginalColor;
			d.ballsMaterial.SetColor("_SpecColor", d.ballsSpecOriginalColor);
			d.plateMaterial.color = d.plateOriginalColor;
			d.plateMaterial.SetColor("_SpecColor", d.plateSpecOriginalColor);
			d.beltMaterial.color = d.beltOriginalColor;
			d.beltMaterial.SetColor("_SpecColor", d.beltSpecOriginalColor);
		}

	}
}
