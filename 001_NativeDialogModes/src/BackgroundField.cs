/*
 * Builds and scrolls the field backdrop: one grass strip on the screen bottom, a silhouette layer,
 * and flower and leaf sprites scattered inside the strip. Its MoveScenario replaces the base one,
 * so floor sprites are recycled with the same 100 to 300 gap used when they were laid out.
 */
using UnityEngine;

public class BackgroundField : BaseBackground
{	
	public void AddGUI(float startingX)
	{
		//floor
		staticFloor = new GUISprite[1];
		staticFloor[0] = GUIManager.instance.AddSprite(GUISheetsEnum.CENARIO_LAYER3, "mato_campo");
		Rect uv = staticFloor[0].GetUV();
		uv.x += 5;
		uv.width -= 10;
		staticFloor[0].SetUV(uv);
		staticFloor[0].scaleHeight = GUIHelpers.instance.innerScale;
		// The strip sits on the screen bottom, so its top y is the ground level.
		staticFloor[0].y = Screen.height - staticFloor[0].height;
		staticFloor[0].width = Screen.width;
		
		//background		
		string[] names = {"cerca_arvores_cidade","flores_campo_3","floresta_campo_1"};
		backgroundSpacing = 80f;
		backgroundLayer = AddLayer(GUISheetsEnum.CENARIO_LAYER1, names, GetGroundLevel(), 0f, backgroundSpacing, startingX, 1);
		
		//scenario
		names = new string[] {"flores_campo_1","flores_campo_2","folhas_campo_1","flores_campo_1","flores_campo_2","folhas_campo_1"};	
		floorSpacing = 80f;
		float x = startingX;
		floorLayer = new GUISprite[names.Length];
		for(int i = 0;i < floorLayer.Length;i++)
		{
			x += (floorSpacing * GUIHelpers.instance.innerScale);
			floorLayer[i] = GUIManager.instance.AddSprite(GUISheetsEnum.CENARIO_LAYER3, names[i]);
			floorLayer[i].scale = GUIHelpers.instance.innerScale;
			// Random y between the ground level and the lowest y that keeps the sprite fully on
			// screen, so the sprite lands inside the grass strip.
			floorLayer[i].y = UnityEngine.Random.Range(GetGroundLevel(), Screen.height-floorLayer[i].height);
			floorLayer[i].x = x;
			floorLayer[i].drawLayer = 3;
			// Example with innerScale 1: a 50-wide sprite at x 80 leaves x between 230 and 430,
			// and the next loop step adds 80 more.
			x += floorLayer[i].width + (UnityEngine.Random.Range(100f, 300f) * GUIHelpers.instance.innerScale);
		}
	}//end of AddGUI
	
	public void MoveScenario(float modifier)
	{
		MoveArray(backgroundLayer, modifier/2f, 0f, backgroundSpacing);
		MoveArray(scenarioLayer, modifier *.75f, 0f, scenarioSpacing);	
		MoveArray(floorLayer, modifier, 100f, 300f);
		MoveArray(overlayLayer, modifier*2f, 0f, overlaySpacing);
	}//end of MoveScenario
}
