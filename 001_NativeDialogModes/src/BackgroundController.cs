/*
 * Owns the one active scrolling backdrop, chosen by the static backgroundType string (Campo,
 * Parque or Cidade), and pairs it with a CommonBackground. InitBackgrounds swaps in the matching
 * layer-2 texture and builds both objects. MoveBackground, MoveBackgroundY, HideFences and
 * RemoveBackground later forward to them by switching on the same string. backgroundType must stay
 * unchanged between InitBackgrounds and RemoveBackground, or the switch reaches a field that was
 * never built.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundController : InsaneMonoBehaviour
{	
	#region singleton
	public static BackgroundController instance;

	/// <summary>
	/// Each Awake overwrites instance, so the most recently created controller is the one other
	/// code reaches.
	/// </summary>
	public override void Awake()	//called only on creation
	{
		base.Awake();
		
		//access singleton in a static way
		instance = this;
	}
	#endregion
	/// <summary>
	/// Set this before InitBackgrounds. Only the three case labels build a specific background; any
	/// other value leaves background unassigned.
	/// </summary>
	public static string backgroundType = "Campo";
	
	#region vars
	
	/// <summary>
	/// Scroll speed before frame scaling; MoveBackground multiplies it by myDeltaTime.
	/// </summary>
	[HideInInspector]
	public float speed;
	
	#endregion
	
	#region background vars
	
	CommonBackground background;
	BackgroundField field;
	BackgroundPark park;
	BackgroundCity city;
	
	#endregion
	
	#region per background var
	
	static Dictionary<string, int> fieldItems = new Dictionary<string, int>()
	{
		{"Flores_campo_1" ,10},
		{"Flores_campo_2" ,20},
		{"Flores_campo_3" ,30},
		{"Folhas_campo_1" ,40},
		{"Floresta_campo_1" ,50}

	};
	static Dictionary<string, int> parkItems = new Dictionary<string, int>()
	{
		{"Arvore_parque_1" ,10},
		{"Arvore_parque_2" ,20},
		{"Arvore_parque_3" ,30},
		{"Carrinho_pipoca" ,40},
		{"Carrinho_sorvete" ,50},
		{"Escorregador_1" ,60},
		{"Flores_parque_1" ,70},
		{"Flores_parque_2" ,80},
		{"Guarda_sol" ,90},
		{"Moita_parque" ,100},
		{"Pedra_parque_1" ,110},
		{"Pedra_parque_2" ,120},
		{"Arvore_parque_4" ,130},
		{"Monta_russa" ,140},
		{"Trepa_trepa" ,150},
		{"Arvore_parque_5" ,160},
		{"Escorregador_2" ,170},
		{"Poste_parque_2" ,180},
		{"Poste_parque_1" ,190}
	};
	static Dictionary<string, int> cityItems = new Dictionary<string, int>()
	{
		{"Arvore_cidade_1" ,10},
		{"Arvore_cidade_2" ,20},
		{"Casa_cidade_3" ,30},
		{"Arvore_cidade_3" ,40},
		{"Muro_casa_cidade" ,50},
		{"Arvore_cidade_grande" ,60},
		{"Casa_arvore_cidade" ,70},
		{"Casa_cidade_1" ,80},
		{"Casa_cidade_2" ,90},
		{"Comercio_cidade_1" ,100},
		{"Comercio_cidade_2" ,110},
		{"Comercio_cidade_3" ,120},
		{"Arbustos_cidade_1" ,130},
		{"Arbustos_cidade_2" ,140},
		{"Capim_cidade" ,150}
	};
	
	#endregion
	
	#region mono
	
	public override void Update()
	{
		base.Update();
	}//end of Update
	
	#endregion

	#region public methods

	public void InitBackgrounds()
	{
		//load art
		if(backgroundType != "Campo")
		{
			// Campo keeps whatever texture the CENARIO_LAYER2 sheet already has. Other types load
			// Cenario_Layer2_<type> from Resources into that sheet.
			Texture2D texture = Resources.Load("CenarioLayer2/Cenario_Layer2_"+backgroundType) as Texture2D;  
			// GetHashCode on an int-based enum returns its numeric value, which is used here as
			// the sheet index.
			GUIManager.instance.sheets[GUISheetsEnum.CENARIO_LAYER2.GetHashCode()].manager.material.mainTexture = texture;
		}
		
		switch(backgroundType)
		{
			case "Campo":
				field = new BackgroundField();
				field.AddGUI(0);
				// Field and park pass true and the city passes false, together with the specific
				// background's ground level, which exists only after its AddGUI.
				background = new CommonBackground(true, field.GetGroundLevel());		//create background
				break;
			case "Parque":
				park = new BackgroundPark();
				park.AddGUI(0);
				background = new CommonBackground(true, park.GetGroundLevel());	//create background
				break;
			case "Cidade":
				city = new BackgroundCity();
				city.AddGUI(0);
				background = new CommonBackground(false, city.GetGroundLevel());		//create background
				break;
		}
		
		background.AddGUI();	//add basic background GUI
	}//end of InitBackgrounds
	
	public void MoveBackground()
	{
		// Does nothing until InitBackgrounds has set background.
		if(background == null)
		{
			return;
		}
		
		// Example: speed 300 with myDeltaTime 0.02 gives 6. Each layer then scales this by its own
		// factor, such as 3 for a half-speed layer.
		float speedWithDeltaTime = speed*myDeltaTime;
		
		background.MoveScenario(speedWithDeltaTime);
		
		switch(backgroundType)
		{
			case "Campo":
				field.MoveScenario(speedWithDeltaTime);
				break;
			case "Parque":
				park.MoveScenario(speedWithDeltaTime);
				break;
			case "Cidade":
				city.MoveScenario(speedWithDeltaTime);
				break;
		}
	}//end of MoveBackground
	
	public void MoveBackgroundY(float newY)
	{
		if(background == null)
		{
			return;
		}
		
		// newY is in world units. Each SetYDiff converts it with worldToPixelsRatio and subtracts
		// the result from every sprite's y.
		background.SetYDiff(newY);
		
		switch(backgroundType)
		{
			case "Campo":
				field.SetYDiff(newY);
				break;
			case "Parque":
				park.SetYDiff(newY);
				break;
			case "Cidade":
				city.SetYDiff(newY);
				break;
		}
	}//end of MoveBackgroundY
	
	public void HideFences()
	{
		// Only the park has fences; for the other types this call does nothing.
		if(backgroundType == "Parque")
		{
			park.HideFences();
		}
	}//end of HideFences
	
	public void RemoveBackground()
	{
		if(background == null)
		{
			return;
		}
		
		// Sprites are removed first, and the layer-2 sheet texture is unloaded afterwards.
		background.RemoveScenario();
		
		switch(backgroundType)
		{
			case "Campo":
				field.RemoveScenario();
				break;
			case "Parque":
				park.RemoveScenario();
				break;
			case "Cidade":
				city.RemoveScenario();
				break;
		}
		
		//remove art
		Resources.UnloadAsset(GUIManager.instance.sheets[GUISheetsEnum.CENARIO_LAYER2.GetHashCode()].manager.material.mainTexture);
	}//end of RemoveBackground
	#endregion
}//end of class
