/*
 * Builds a side-scrolling scene of sky, silhouette, fog and clouds, with optional perspective
 * lines and floor sprites, and scrolls its layers at different rates for parallax. AddGUI creates
 * the sprites, so it must run before MoveScenario, SetYDiff or RemoveScenario. The inherited layer
 * arrays are moved through MoveArray, while the perspective strip wraps itself here.
 */
using UnityEngine;

public class CommonBackground : BaseBackground {		
	/// <summary>
	/// When false, CreateLines is skipped, so perspectiveLine stays null and no floor sprites are
	/// built here.
	/// </summary>
	private bool createLines;
	/// <summary>
	/// Screen y of the ground; the line, field and silhouette sprites sit with their bottoms on or
	/// against it.
	/// </summary>
	private float groundY;
	
	public CommonBackground(bool createLines, float groundY) {		
		this.createLines = createLines;
		this.groundY = groundY;
	}
	
	/// <summary>
	/// Builds 16 sprites as 8 pairs of a line piece and a field piece, chained left to right. Field
	/// pieces cycle through variants 1 to 4, each showing its own fraction of its height above
	/// groundY. For example, pair j=5 gives variant 2 with y = groundY - height*0.48.
	/// </summary>
	private void CreateLines() {
		int num = 16;
		float[] floats = new float[4]{0.54f, 0.48f, 0.37f, 0.55f};
		
		perspectiveLine = new GUISprite[num];
		
		int j = 0;
		int ef = 0;
		for (int i = 0; i < num; i += 2) {
			ef = i + 1;
			
			//first line
			perspectiveLine[i] = GUIManager.instance.AddSprite(GUISheetsEnum.CENARIO_LAYER1, "lineart_parque_linha");
			perspectiveLine[i].scale = GUIHelpers.instance.innerScale / 0.69f;
			if (i > 0) perspectiveLine[i].x = perspectiveLine[i - 1].x + perspectiveLine[i - 1].width;
			perspectiveLine[i].y = groundY - perspectiveLine[i].height;
			perspectiveLine[i].drawLayer = 3;			
			
			//second line		
			int layerForFloats = j % 4;			
			perspectiveLine[ef] = GUIManager.instance.AddSprite(GUISheetsEnum.CENARIO_LAYER1, string.Format("lineart_parque_campo_{0}", layerForFloats + 1));
			perspectiveLine[ef].scale = GUIHelpers.instance.innerScale / 0.69f;
			perspectiveLine[ef].y = groundY - perspectiveLine[ef].height * floats[layerForFloats];
			perspectiveLine[ef].x = perspectiveLine[i].x + perspectiveLine[i].width;
			perspectiveLine[ef].drawLayer = 3;
				
			j++;
		}
		
		// Ten floor sprites get a random y between groundY and the bottom of the screen and are
		// spaced by a random 100 to 300 gap scaled by innerScale.
		floorLayer = new GUISprite[10];
		for (int i = 0; i < floorLayer.Length; i++) {
			floorLayer[i] = GUIManager.instance.AddSprite(GUISheetsEnum.CENARIO_LAYER3, "lineart_" + (i + 1));
			floorLayer[i].scale = GUIHelpers.instance.innerScale;
			floorLayer[i].y = Random.Range(groundY, Screen.height - floorLayer[i].height);
			if (i == 0) floorLayer[i].x = 0;
			else floorLayer[i].x = floorLayer[i - 1].x + floorLayer[i - 1].width + (Random.Range(100f, 300f) * GUIHelpers.instance.innerScale);
			floorLayer[i].drawLayer = 2;	
		}
	}
	
	public void MoveScenario(float modifier) {
		MoveArray(backgroundLayer, modifier / 2f, 100, 300);
		MoveArray(scenarioLayer, modifier * 0.75f, 0, scenarioSpacing);
		MoveArray(floorLayer, modifier, 100, 300);
		MoveArray(overlayLayer, modifier * 2f, 0, overlaySpacing);	
		
		if (createLines) {	
			for (int i = 0; i < perspectiveLine.Length; i++) {
				perspectiveLine[i].x -= (modifier * 0.5f);
				// A piece that is fully off the left edge is placed right after its predecessor,
				// and piece 0 after the last piece, so the strip loops as a ring.
				if (perspectiveLine[i].x < -perspectiveLine[i].width) {
					if (i > 0) perspectiveLine[i].x = perspectiveLine[i - 1].x + perspectiveLine[i - 1].width;					
					else perspectiveLine[i].x = perspectiveLine[perspectiveLine.Length - 1].x + perspectiveLine[perspectiveLine.Length - 1].width;
				}
			}
		}			
	}
	
	//gui
	
	public void AddGUI() {
		// The sky stretches over the screen, and its UV is trimmed by 5 on each side, as is done
		// for the fog.
		sky = GUIManager.instance.AddSprite(GUISheetsEnum.CENARIO_LAYER1, "ceu", new GUIValues(0, 0, 0, 0), new GUIValues(1, 0, 1, 0), 0);
		Rect uv = sky.GetUV();
		uv.x += 5;
		uv.width -= 10;
		sky.SetUV(uv);
		
		
		skySilhouette = GUIManager.instance.AddSprite(GUISheetsEnum.CENARIO_LAYER1, "silhueta_ceu", new GUIValues(0, 0, 0, 0));
		skySilhouette.scale = GUIHelpers.instance.outerScale / 0.69f;
		skySilhouette.y = groundY - skySilhouette.height;
		skySilhouette.drawLayer = 2;
		
		fog = GUIManager.instance.AddSprite(GUISheetsEnum.CENARIO_LAYER4, "neblina");
		uv = fog.GetUV();
		uv.x += 5;
		uv.width -= 10;
		fog.SetUV(uv);
		fog.drawLayer = 0;		
		fog.scale = GUIHelpers.instance.innerScale;
		fog.width = Screen.width;
		
		// Six clouds cycle through three images and start at the right screen edge, chained with
		// random gaps, each with a random y in the top half.
		backgroundLayer = new GUISprite[6];
		int i;
		float w = Screen.width;
		
		for (i = 0; i < backgroundLayer.Length; i++) {
			backgroundLayer[i] = GUIManager.instance.AddSprite(GUISheetsEnum.CENARIO_LAYER1, "nuvem-" + (i % 3 + 1));			
			backgroundLayer[i].drawLayer = 2;
			backgroundLayer[i].x = w;
			backgroundLayer[i].scale = GUIHelpers.instance.innerScale / 0.69f;
			backgroundLayer[i].y = Random.Range(0, (Screen.height / 2) - backgroundLayer[i].height);
			w += backgroundLayer[i].width + Random.Range(100f, 300f) * GUIHelpers.instance.innerScale;
		}
		
		if (createLines) {		
			CreateLines();	
		}
	}
	
	public override void RemoveScenario() {
		base.RemoveScenario();
		GUIManager.instance.RemoveSprite(sky);
		GUIManager.instance.RemoveSprite(skySilhouette);		
		GUIManager.instance.RemoveSprite(fog);
		
		if (perspectiveLine != null) {			
			for (int i = 0; i < perspectiveLine.Length; i++) {
				GUIManager.instance.RemoveSprite(perspectiveLine[i]);
			}
		}
	}
	
	/// <summary>
	/// newY is added to the current positions, so it acts as an offset rather than an absolute y.
	/// </summary>
	public override void SetYDiff(float newY) {
		base.SetYDiff(newY);		
		// perspectiveLine is null when createLines is false, so the null check skips it.
		if (perspectiveLine != null) for (int i = 0; i < perspectiveLine.Length; i++) perspectiveLine[i].clientTransform.position += (Vector3.up * newY);		
		skySilhouette.clientTransform.position += (Vector3.up * newY);	
		fog.clientTransform.position += (Vector3.up * newY);	
	}
	
	private GUISprite sky;
	private GUISprite skySilhouette;
	private GUISprite fog;
	GUISprite[] perspectiveLine;
}
