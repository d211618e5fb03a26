/*
 * Builds and scrolls the city backdrop. It has three stacked floor strips, a silhouette layer and
 * a chain of buildings and trees. The last element of that chain is a container holding a
 * tree-and-house group plus a run of wall sprites. AddGUI must run before MoveScenario,
 * RemoveScenario or SetYDiff, because they walk layerScenario and the base layers it fills. The
 * container sits in the same array as the buildings, so MoveArray recycles the whole group as one
 * object.
 */
using UnityEngine;

public class BackgroundCity : BaseBackground
{
	/// <summary>
	/// Holds the scenario sprites, with one GUIContainer in the last slot; the element type is
	/// GUIObject so both kinds fit.
	/// </summary>
	private GUIObject[] layerScenario;
	
	public void AddGUI(float startingX)
	{		
		// Strips are stacked upward from the bottom edge, so the last one (calcada_menor_cidade)
		// is the highest and its top y becomes GetGroundLevel().
		float currentY = Screen.height;
		
		//floor
		string[] floorNames = {"calcada_cidade","asfalto_cidade", "calcada_menor_cidade"};
		staticFloor = new GUISprite[floorNames.Length];
		for(int i = 0;i < staticFloor.Length; i++)
		{
			staticFloor[i] = GUIManager.instance.AddSprite(GUISheetsEnum.CENARIO_LAYER3, floorNames[i]);
			Rect uv = staticFloor[i].GetUV();
			// Trims 5 UV units from each side of the texture region before the strip is stretched
			// to the screen width.
			uv.x += 5;
			uv.width -= 10;
			staticFloor[i].SetUV(uv);
			staticFloor[i].scaleHeight = GUIHelpers.instance.innerScale;
			staticFloor[i].y = currentY - staticFloor[i].height;
			staticFloor[i].width = Screen.width;
			currentY -= staticFloor[i].height;
		}
		
		//background		
		string[] names = {"silhueta_cidade_1","silhueta_cidade_2","silhueta_cidade_3","silhueta_cidade_4","silhueta_cidade_5"};
		backgroundSpacing = 80;
		backgroundLayer = AddLayer(GUISheetsEnum.CENARIO_LAYER1, names, GetGroundLevel(), 0, backgroundSpacing, startingX, 2);
		
		GUIContainer container = GUIManager.instance.AddContainer("HouseContainer");	//create a container
		
		names = new string[] {"arvore_cidade_1","arvore_cidade_2","casa_cidade_3","arvore_cidade_3"};
		// Negative spacing makes neighbours overlap. AddLayer multiplies the spacing by innerScale
		// again, so the overlap is 20 times innerScale squared.
		layerScenario = AddLayer(GUISheetsEnum.CENARIO_LAYER2, names, GetGroundLevel(), -20*GUIHelpers.instance.innerScale, -20*GUIHelpers.instance.innerScale, startingX, 0);	
		container.x = layerScenario[0].x;
		for(int i = 0;i < layerScenario.Length;i++)	//loop through layerscenario array
		{
			container.AddChild(layerScenario[i]);	//add sprite to container child
		}
	
		names = new string[] {"muro_casa_cidade","muro_casa_cidade","muro_casa_cidade","muro_casa_cidade","muro_casa_cidade","muro_casa_cidade","muro_casa_cidade","muro_casa_cidade","muro_casa_cidade"};
		layerScenario = AddLayer(GUISheetsEnum.CENARIO_LAYER2, names, GetGroundLevel(), 0, 0, startingX, 1);
		
		for(int i = 0; i < layerScenario.Length; i++)	//loop through layerscenario array
		{
			container.AddChild(layerScenario[i]);	//add sprite to container child
		}

		container.baseSize = new GUIValues(0, 0, 0, 0);					//set new height
		// Example: 9 wall names give 18 sprites, so the container is 18 wall widths wide.
		container.width = layerScenario[0].width * layerScenario.Length;//set width to width of sprites
		
		//scenario
		names = new string[] {"arvore_cidade_grande","casa_arvore_cidade","casa_cidade_1","casa_cidade_2","comercio_cidade_1","comercio_cidade_2","comercio_cidade_3"};
		scenarioSpacing = 200;
		layerScenario = AddLayer(GUISheetsEnum.CENARIO_LAYER2, names, GetGroundLevel(), scenarioSpacing/2, scenarioSpacing, startingX, 0);
		// Places the container 200*innerScale past the right end of the last building, continuing
		// the chain.
		container.x = layerScenario[layerScenario.Length-1].x+layerScenario[layerScenario.Length-1].width+(scenarioSpacing*GUIHelpers.instance.innerScale);

		// Array.Resize builds a new GUIObject array, so a GUIContainer can be stored in it even
		// though AddLayer returned a GUISprite array.
		System.Array.Resize(ref layerScenario, layerScenario.Length+1);	//resize array to add container
		layerScenario[layerScenario.Length-1] = container;				//add container at the end of the array
		
		//floor
		names = new string[] {"arbustos_cidade_1","arbustos_cidade_2","capim_cidade"};	
	}//end of AddGUI
	
	public void MoveScenario(float modifier)
	{
		base.MoveScenario(modifier);

		// Scenario pieces and the container scroll at three quarters of the input speed. A
		// recycled piece gets a gap of 0 to 200 before it.
		MoveArray(layerScenario, modifier *.75f, 0f, scenarioSpacing);	
	}//end of MoveScenario
	
	public override void RemoveScenario()
	{		
		base.RemoveScenario();
		
		// Stops one short of the end because the last slot is the container, which goes through
		// RemoveContainer instead.
		for(int i = 0;i < layerScenario.Length-1;i++)	//remove single objects (not container)
		{
			GUIManager.instance.RemoveSprite(layerScenario[i] as GUISprite);	//remove sprite
		}
		
		GUIManager.instance.RemoveContainer(layerScenario[layerScenario.Length-1] as GUIContainer);		//remove container
	}//end of RemoveScenario
	
	public override void SetYDiff(float newY)
	{	
		base.SetYDiff(newY);
		
		for(int i = 0;i < layerScenario.Length;i++)
		{
			layerScenario[i].y -= newY*GUIHelpers.instance.worldToPixelsRatio;
		}
	}//end of SetYDiff
}
