/*
 * Builds and scrolls the park backdrop. Invisible grass and path strips set the ground level and
 * the fence positions. On top come silhouettes, a scenario chain of three height-stepped groups,
 * lamp posts, a row of shadows and a two-row fence. The base layers scroll through BaseBackground.
 * Lights use MoveArray here, but fences use their own wrap so paired sprites stay aligned. AddGUI
 * must run before the other methods.
 */
using UnityEngine;

public class BackgroundPark : BaseBackground
{
	private GUISprite[] lights;
	private GUISprite[] fences;
	/// <summary>
	/// Both are set to 300, so recycled lamp posts are always exactly 300*innerScale apart.
	/// </summary>
	private float lightsMinSpacing;
	private float lightsMaxSpacing;
	
	#region public methods
	
	public void MoveScenario(float modifier)
	{
		base.MoveScenario(modifier);
		
		for(int i = 0;i < fences.Length;i++)
		{
			fences[i].x -= modifier;

			// Fences come in pairs that share one x, so fences.Length/2 is the number of columns.
			// A column leaving the left edge jumps right by the full row width and lands just
			// after the rightmost column.
			if(fences[i].x < -fences[i].width)
			{
				fences[i].x += fences[i].width * (fences.Length / 2);
				
				// After HideFences, each fence turns invisible only when it wraps, so the row
				// disappears column by column off the left side.
				if(hideFences)
				{
					fences[i].alpha = 0;
				}
			}
		}
		
		MoveArray(lights, modifier*.75f, lightsMinSpacing, lightsMaxSpacing);
	}//end of MoveScenario
	
	private bool hideFences;
	
	public void AddGUI(float startingX)
	{
		//floor
		staticFloor = new GUISprite[2];
		// Grass is built first because the path is centred on it. As the last staticFloor entry,
		// its top y is the ground level. Both strips are drawn with alpha 0.
		staticFloor[1] = GUIManager.instance.AddSprite(GUISheetsEnum.CENARIO_LAYER3, "grama_parque");
		Rect uv = staticFloor[1].GetUV();
		uv.x += 5;
		uv.width -= 10;
		staticFloor[1].SetUV(uv);
		staticFloor[1].scaleHeight = GUIHelpers.instance.innerScale;
		staticFloor[1].y = Screen.height - staticFloor[1].height;
		staticFloor[1].width = Screen.width;
		staticFloor[1].alpha = 0;
		
		staticFloor[0] = GUIManager.instance.AddSprite(GUISheetsEnum.CENARIO_LAYER3, "caminho_terra_parque");
		uv = staticFloor[0].GetUV();
		uv.x += 5;
		uv.width -= 10;
		staticFloor[0].SetUV(uv);
		staticFloor[0].scaleHeight = GUIHelpers.instance.innerScale;
		staticFloor[0].width = Screen.width;
		staticFloor[0].y = staticFloor[1].y + (staticFloor[1].height/2) - (staticFloor[0].height/2);
		staticFloor[0].drawLayer = 2;
		staticFloor[0].alpha = 0;
		
		//background		
		string[] names = {"silhueta_parque_1","silhueta_parque_2","silhueta_parque_3"};
		backgroundSpacing = 300;
		backgroundLayer = AddLayer(GUISheetsEnum.CENARIO_LAYER1, names, GetGroundLevel(), 0f, backgroundSpacing, startingX, 0);
		
		//scenario
		names = new string[]{"arvore_parque_1", "arvore_parque_2", "arvore_parque_3", "carrinho_pipoca", "carrinho_sorvete", "escorregador_1", "flores_parque_1", "flores_parque_2", "guarda_sol", "moita_parque", "pedra_parque_1", "pedra_parque_2"};
		scenarioSpacing = 80f;
		GUISprite[] layerScenario = AddLayer(GUISheetsEnum.CENARIO_LAYER2, names, GetGroundLevel(), 0f, scenarioSpacing, startingX, 2);
		
		for(int i = 0; i < layerScenario.Length; i++)
		{
			// Random.Range with ints excludes the upper bound, so each sprite drops by 20 to 34
			// times innerScale.
			layerScenario[i].y += Random.Range(20, 35) * GUIHelpers.instance.innerScale;
		}
		
		float newX = layerScenario[layerScenario.Length-1].x + layerScenario[layerScenario.Length-1].width;
		float newY = 30 * GUIHelpers.instance.innerScale;
		names = new string[]{"arvore_parque_4", "monta_russa", "trepa_trepa"};
		// The second group starts where the first ends and stands 30*innerScale lower. The third
		// group follows it at 50*innerScale lower.
		GUISprite[] layerScenario2 = AddLayer(GUISheetsEnum.CENARIO_LAYER2, names, GetGroundLevel()+newY, 0f, scenarioSpacing, newX, 2);

		newX = layerScenario2[layerScenario2.Length-1].x + layerScenario2[layerScenario2.Length-1].width;
		newY = 50 * GUIHelpers.instance.innerScale;
		names = new string[]{"arvore_parque_5", "escorregador_2"};
		GUISprite[] layerScenario3 = AddLayer(GUISheetsEnum.CENARIO_LAYER2, names, GetGroundLevel()+newY, 0f, scenarioSpacing, newX, 2);
		
		newX = layerScenario3[layerScenario3.Length-1].x + layerScenario3[layerScenario3.Length-1].width;

		// The groups are joined so the base MoveScenario recycles them as one chain: 24 + 6 + 4 =
		// 34 sprites.
		scenarioLayer = new GUISprite[layerScenario.Length + layerScenario2.Length + layerScenario3.Length];
		layerScenario.CopyTo(scenarioLayer, 0);
		layerScenario2.CopyTo(scenarioLayer, layerScenario.Length);
		layerScenario3.CopyTo(scenarioLayer, layerScenario.Length + layerScenario2.Length);
		
		//luzes
		newY = 40 * GUIHelpers.instance.innerScale;
		lightsMinSpacing = lightsMaxSpacing = 300f;
		names = new string[]{"poste_parque_2", "poste_parque_1", "poste_parque_1", "poste_parque_1", "poste_parque_1", "poste_parque_1", "poste_parque_1"};
		// Seven names give 14 posts, with their bottoms 32*innerScale below the ground level.
		lights = AddLayer(GUISheetsEnum.CENARIO_LAYER2, names, GetGroundLevel() + (newY * 0.8f), lightsMinSpacing, lightsMaxSpacing, startingX, 3);
		
		//floor
		int count = Mathf.CeilToInt(Screen.width/(287*GUIHelpers.instance.innerScale)) + 1;
		names = new string[count];
		while(count > 0)
		{
			names[count-1] = "sombra_parque";
			count--;
		}
		floorSpacing = 0f;
		floorLayer = AddLayer(GUISheetsEnum.CENARIO_LAYER3, names, Screen.height, 0f, 0f, startingX, 3);
		
		//overlay
		names = new string[]{"copa_arvore_parque", "folhas_parque", "galho_parque"};	
		
		float x = startingX;
		// Builds count2 columns of two fences each. Even indexes form the upper row on the path's
		// top edge and odd indexes the lower row. x advances only after an odd index, so both rows
		// share columns.
		int count2 = Mathf.CeilToInt(Screen.width/(44*GUIHelpers.instance.innerScale))+1;
		fences = new GUISprite[count2 * 2];
		for(int i = 0;i < fences.Length;i++)
		{
			fences[i] = GUIManager.instance.AddSprite(GUISheetsEnum.CENARIO_LAYER3, "grade-jardim");
			fences[i].drawLayer = 4;
			fences[i].width *= GUIHelpers.instance.innerScale;
			fences[i].height *= GUIHelpers.instance.innerScale;
			fences[i].x = x;
			if(i%2 == 0)
			{
				fences[i].y = staticFloor[0].y - (fences[i].height/2f);
			}
			else
			{
				fences[i].y = staticFloor[0].y + staticFloor[0].height - (fences[i].height*1.5f);
				x += fences[i].width;
			}
		}
	}//end of AddGUI
	
	public void HideFences()
	{
		hideFences = true;
	}//end of HideFences
	
	public override void RemoveScenario()
	{		
		base.RemoveScenario();
		
		// Lights and fences are not in the base arrays, so they are removed here.
		for(int i = 0;i < lights.Length;i++)
		{
			GUIManager.instance.RemoveSprite(lights[i]);
		}
		
		for(int i = 0;i < fences.Length;i++)
		{
			GUIManager.instance.RemoveSprite(fences[i]);
		}
	}//end of RemoveScenario
	
	public override void SetYDiff(float newY)
	{	
		base.SetYDiff(newY);
		
		for(int i = 0;i < lights.Length;i++)
		{
			lights[i].y -= newY*GUIHelpers.instance.worldToPixelsRatio;
		}
		
		for(int i = 0;i < fences.Length;i++)
		{
			fences[i].y -= newY*GUIHelpers.instance.worldToPixelsRatio;
		}
	}//end of SetYDiff
	#endregion
}
