/*
 * Plays a sprite-sheet animation on a generated quad by offsetting its UVs by one cell per frame,
 * and fades the quad through vertex alpha. Awake builds the quad with UVs covering the top-left
 * cell of a textureTotalColumns by textureTotalLines sheet and caches them; StartUV and ChangeUV
 * add cell offsets to those cached UVs. Frames advance by time in Update when automatic, or
 * through ManualEvolve. After the last frame, a non-looping animation hands its object to
 * InsaneBufferedInstantiator, keyed by the prefab passed to SetInfo, which also restarts the
 * animation.
 */
using UnityEngine;

public class WorldUVAnimation : MonoBehaviour {
	
	public int totalFrames;
	private int frameIndex;

	public MeshFilter meshFilter;
	MeshRenderer meshRenderer;
	private int xIndex;
	private int yIndex;
	private int lastXIndex;
	private int lastYIndex;
	public int initialXIndex;
	public int initialYIndex;
	public int lines;
	public int columns;
	public int textureTotalLines;
	public int textureTotalColumns;
	private float timeElapsed;
	private float nextFrameTime;
	public bool loop;
	public bool automatic;
	Vector2[] uvs;
	Vector2[] newUVs;
	
	[HideInInspector]
	public bool ready;
	
	private Color[] meshColors;
	private Mesh mesh;
	
	private bool fading;
	private float fadeStrength;
	
	private EnumPrefabs prefabReference;
	
	private int __meshColorsLength;

	[SerializeField]
	private float __fps = 16;

	private int __uvLength;

    public float fps{
        get{
            return __fps;
        }
        set{
            __fps = value;
            // Keeps the frame interval in step: 16 fps gives 0.0625 seconds.
            nextFrameTime = 1.0f/__fps;
        }
    }

	public void Awake() {
		frameIndex = 0;
		timeElapsed = 0.0f;
		
		meshRenderer = meshFilter.renderer as MeshRenderer;
		// Hidden until StartUV has applied the first frame's UVs.
		meshRenderer.enabled = false;
		
		SetupMesh();
		
		mesh = meshFilter.mesh;
		
		fadeStrength = 0;
		
		uvs = meshFilter.mesh.uv;
		__uvLength = uvs.Length;
		newUVs = new Vector2[uvs.Length];
		
		xIndex =  initialXIndex;
		yIndex =  -initialYIndex;
	}

	public void Start () {
		if(!automatic){
			// Update then runs only while FadeIn or FadeOut is active.
			enabled = false;
		}
		
		nextFrameTime = 1.0f/fps;
		
		ready = true;
		
		StartUV();
	}

	public void SetInfo(EnumPrefabs pPrefabReference) {
		prefabReference = pPrefabReference;
		
		frameIndex = 0;
		timeElapsed = 0.0f;
		nextFrameTime = 1.0f/fps;

		xIndex =  initialXIndex;
		yIndex =  -initialYIndex;

		StartUV();
	}

	public void Update () {
		
		if(automatic){
			timeElapsed += Time.deltaTime;
		
			if(timeElapsed >= nextFrameTime){
				nextFrameTime = 1.0f/fps;
				// Leftover time is dropped, so at most one frame advances per Update.
				timeElapsed = 0.0f;
				frameIndex++;
			}
			
			AutomaticEvolve();
		}
		
		if(fading) {
			for(int i = 0; i < __meshColorsLength; i++){
				meshColors[i].a += fadeStrength*Time.deltaTime;
			}
			
			// All vertices change equally, so vertex 0 decides when the fade ends; a strength of 2
			// takes about half a second from alpha 0 to 1.
			if((meshColors[0].a > 1 && fadeStrength > 0) || (meshColors[0].a < 0 && fadeStrength < 0)){
				fading = false;
				
				if(!automatic){
					enabled = false;
				}
			}
			
			mesh.colors = meshColors;
		}
		
	}
	
	private void AutomaticEvolve() {
		if(frameIndex >= totalFrames) {
			if(loop) {
			
				xIndex =  initialXIndex;
				yIndex =  initialYIndex;
				
			}else{
				// Without loop the object is recycled and no UV change is made.
				InsaneBufferedInstantiator.RecicleObject(prefabReference, gameObject);
				return;
			}
		}
		
		frameIndex %= totalFrames;
		
		ChangeUV();
	}
	
	public void ManualEvolve(int pFrame){
		
		frameIndex = (pFrame % totalFrames);
		ChangeUV();
	}
	
	/// <summary>
	/// Walks frameIndex across columns, then down rows, from the initial cell: initialXIndex 1,
	/// columns 4 and frameIndex 5 give xIndex 6, wrapped to 2 on the next row. The row is negated
	/// because later rows lie lower on the sheet than the cached top-cell UVs.
	/// </summary>
	private void ChangeUV() {
		
		xIndex =  initialXIndex + frameIndex;
		yIndex = initialYIndex;
		
		while (xIndex >= initialXIndex+columns) {
			xIndex -= columns;
			yIndex++;
		}
		
		
		while (yIndex >= initialYIndex+lines) {
			yIndex -= lines;
		}
		
		
		yIndex = yIndex * -1;
		
		if(lastXIndex != xIndex || lastYIndex != yIndex) {
			
			lastXIndex = xIndex;
			lastYIndex = yIndex;
			
			for (int i = 0; i < __uvLength; i++) {
				// Offset is a whole number of cells: xIndex 2 on an 8-column sheet shifts u by
				// 0.25.
				newUVs[i] = new Vector2(uvs[i].x + ((float)xIndex/(float)(textureTotalColumns*1f)), uvs[i].y + ((float)yIndex/(float)(textureTotalLines*1.0f)));
			}
			
			meshFilter.mesh.uv = newUVs;
		}
	}
	
	private void StartUV() {
		// Same cell calculation as ChangeUV, but always writes the UVs and shows the renderer.
		xIndex =  initialXIndex + frameIndex;
		yIndex = initialYIndex;
		
		while (xIndex >= initialXIndex+columns) {
			xIndex -= columns;
			yIndex++;
		}
		
		
		while (yIndex >= initialYIndex+lines) {
			yIndex -= lines;
		}
		
		
		yIndex = yIndex * -1;
		
		lastXIndex = xIndex;
		lastYIndex = yIndex;
		
		for (int i = 0; i < __uvLength; i++) {
			newUVs[i] = new Vector2(uvs[i].x + ((float)xIndex/((float)textureTotalColumns*1f)), uvs[i].y + ((float)yIndex/((float)textureTotalLines*1.0f)));
		}
		
		meshFilter.mesh.uv = newUVs;
		
		meshRenderer.enabled = true;
	}
	
	public void FadeIn (float pFadeTime) {
		
		fading = true;
		if(meshColors == null){
			CreateColorArray(new Color(1.0f, 1.0f, 1.0f, 0.0f));
		}
		
		ChangeColor(new Color(1.0f,1.0f,1.0f, 0.0f));
		
		// pFadeTime is used as alpha change per second, starting from 0.
		fadeStrength = pFadeTime;
		
		enabled = true;
	}

	public void FadeOut (float pFadeStrength) {
		fading = true;
		if(meshColors == null){
			CreateColorArray(Color.white);
		}

		ChangeColor(Color.white);
		
		fadeStrength = - pFadeStrength;
		enabled = true;
		
	}
	private void CreateColorArray (Color pStartColor) {
		
		meshColors = new Color[mesh.vertices.Length];
		__meshColorsLength = meshColors.Length;
		
		for(int i = 0; i < __meshColorsLength; i++) {
			meshColors[i] = pStartColor;
		}
		
		mesh.colors = meshColors;
	}
	
	/// <summary>
	/// Replaces every vertex color; a running fade carries on from this color.
	/// </summary>
	public void ChangeColor (Color pColor) {
		
		if(meshColors == null){
			CreateColorArray(pColor);
			return;
		}
		
		for(int i = 0; i < __meshColorsLength; i++) {
			meshColors[i] = pColor;
		}
		
		mesh.colors = meshColors;
	}

	/// <summary>
	/// Builds a quad in the XY plane sized by the transform's x and z scale, then resets the scale
	/// to one so it is not applied twice. u runs opposite to local x.
	/// </summary>
	public void SetupMesh() {
		
		mesh = new Mesh();
		meshFilter.mesh = mesh;

		Vector3[] vertices = new Vector3[4];
		vertices[0] = new Vector3(-0.5f*transform.localScale.x, -0.5f*transform.localScale.z, 0);
		vertices[1] = new Vector3(0.5f*transform.localScale.x, -0.5f*transform.localScale.z, 0);
		vertices[2] = new Vector3(-0.5f*transform.localScale.x, 0.5f*transform.localScale.z, 0);
		vertices[3] = new Vector3(0.5f*transform.localScale.x, 0.5f*transform.localScale.z, 0);
		
		mesh.vertices = vertices;
		
		Vector2[] UV = new Vector2[4];

		UV[2] = new Vector2((1.0f/textureTotalColumns) * 1, (1));
		UV[3] = new Vector2(0, (1));

		UV[0] = new Vector2((1.0f/textureTotalColumns) * 1, (1) - ((1.0f/textureTotalLines) * 1));
		UV[1] = new Vector2(0, (1) - ((1.0f/textureTotalLines) * 1));
		
		
		
		mesh.uv = UV;
		
		int[] triangles = new int[6];
		triangles[0] = 0;
		triangles[1] = 1;
		triangles[2] = 2;
		
		triangles[3] = 3;
		triangles[4] = 2;
		triangles[5] = 1;
		
		mesh.triangles = triangles;
		
		transform.localScale = Vector3.one;
	}
	
}
