/*
 * Runs a tilted zipline: it draws two end sprites, a tiled cable and hanging rope tiles as GUI
 * sprites, and carries the player along it. Init builds the sprites and caches the tilt, and
 * UpdateScreenPosition must then be called to keep them on screen. Entering the trigger starts
 * zipping, Update then pins the player to the cable line each frame, and exit stops it.
 * RemoveSprites releases every sprite.
 */
using UnityEngine;

public class Zipline : InsaneMonoBehaviour {	
	private CascaoController cascao;
	private bool zipping;
	
	private float _distance;
	private float _angle;
	private float _height;
	private Vector3 _newPos;
	
	float angleRotation;
	float rotationSin;
	float rotationCos;
	
	int lineLength;
	
	GUISprite leftSide;
	GUISprite rightSide;
	
	GUISprite[] line;
	GUISprite[] leftRope;
	GUISprite[] rightRope;
	
	public void Init() {
		// The tilt is measured from 270 degrees. Its sine and cosine are cached because
		// UpdateScreenPosition reuses them to place both ends and step the cable tiles.
		angleRotation = transform.eulerAngles.z - 270f;
		
		rotationSin = Mathf.Sin(Mathf.Deg2Rad * angleRotation);
		rotationCos = Mathf.Cos(Mathf.Deg2Rad * angleRotation);
		leftSide = GUIManager.instance.AddSprite(GUISheetsEnum.GAME_OBSTACULOS, "roldana_cidade_esquerda");
		leftSide.drawLayer = 1;
		leftSide.scale = GUIHelpers.instance.innerScale;
		
		rightSide = GUIManager.instance.AddSprite(GUISheetsEnum.GAME_OBSTACULOS, "roldana_cidade_direita");
		rightSide.drawLayer = 1;
		rightSide.scale = GUIHelpers.instance.innerScale;
		
		line = new GUISprite[2];
		
		lineLength = line.Length;
		
		// The first tile is made with the array at size 2 so its height can be read. The array
		// then grows to span the cable, and the loop goes on to fill it. For example, scale 10,
		// ratio 40 and tile height 20 give floor(400/20) + 1 = 21 tiles.
		for(int i = 0 ; i < lineLength; i++) {
			line[i] = GUIManager.instance.AddSprite(GUISheetsEnum.GAME_OBSTACULOS, "corda_tile_cidade");
			
			line[i].scale = GUIHelpers.instance.innerScale;
			
			// Each tile pivots about its top centre so the tiles chain end to end along the tilt.
			line[i].rotationOffset = new Vector2(line[i].width / 2.0f, 0);
			line[i].rotation = angleRotation;
			
			if(i == 0) {
				lineLength = Mathf.FloorToInt((transform.localScale.x * GUIHelpers.instance.worldToPixelsRatio / (line[i].height))) + 1;
				System.Array.Resize(ref line, lineLength);
			}
		}
		
		// Five rope tiles on each side stack upward from their end sprite.
		leftRope = new GUISprite[5];
		for(int i = 0; i < leftRope.Length; i++) {
			leftRope[i] = GUIManager.instance.AddSprite(GUISheetsEnum.GAME_OBSTACULOS, "corda_tile_esquerda");
			leftRope[i].scale = GUIHelpers.instance.innerScale;
			leftRope[i].drawLayer = 1;
		}
		
		rightRope = new GUISprite[5];
		for(int i = 0; i < rightRope.Length; i++) {
			rightRope[i] = GUIManager.instance.AddSprite(GUISheetsEnum.GAME_OBSTACULOS, "corda_tile_direita");
			rightRope[i].scale = GUIHelpers.instance.innerScale;
			rightRope[i].drawLayer = 1;
		}
		
		UpdateScreenPosition();		
	}
	
	public void UpdateScreenPosition() {
		if(leftSide == null) {
			return;
		}
		
		// Flipped to GUI coordinates, with y measured from the top.
		Vector3 pixelPos = Camera.main.WorldToScreenPoint(transform.position);
		pixelPos.y = Screen.height - pixelPos.y;
		
		// The end sprites sit on either side of the centre along the tilt, scaled by localScale.x
		// in pixels. The 0.84 and 0.15 factors split the vertical spread unevenly.
		leftSide.x = pixelPos.x - (transform.localScale.x * rotationSin * 0.5f * GUIHelpers.instance.worldToPixelsRatio);
		leftSide.y = pixelPos.y - (transform.localScale.x * rotationCos * 0.84f * GUIHelpers.instance.worldToPixelsRatio);
		
		rightSide.x = pixelPos.x + (transform.localScale.x * rotationSin * 0.5f * GUIHelpers.instance.worldToPixelsRatio);
		rightSide.y = pixelPos.y + (transform.localScale.x * rotationCos * 0.15f * GUIHelpers.instance.worldToPixelsRatio);
	
		for(int i = 0 ; i < lineLength; i++) {
			// Each tile steps one tile height along the cable direction from a point inside the
			// left end sprite.
			line[i].x = leftSide.x + leftSide.width * 0.1f + line[i].height * rotationSin * i;
			line[i].y = leftSide.y + leftSide.height * 0.66f + line[i].height * rotationCos * i;
		}
		
		for(int i = 0; i < leftRope.Length; i++) {
			leftRope[i].x = leftSide.x;
			leftRope[i].y = leftSide.y - leftRope[i].height * (i + 1);
		}
		
		for(int i = 0 ; i < rightRope.Length; i++) {
			rightRope[i].x = rightSide.x;
			rightRope[i].y = rightSide.y - rightRope[i].height * (i + 1);
		}
	}
		
	void OnTriggerEnter(Collider target) {
		// Zipping starts only before the game ends and while the player is neither on the skate
		// nor usingAnjinho. The zipping flag then gates both Update and OnTriggerExit.
		if(!GameController.instance.gameEnded && target.CompareTag("CascaoZiplineCollider")) {
			cascao = target.transform.root.GetComponent<CascaoController>();
			if(!cascao.usingSkate && !GameController.instance.usingAnjinho) {
				cascao.StartZipline();				
				SoundManager.instance.CreateSound(EnumSounds.TIROLESA, true).Play();
				zipping = true;
				ScoreController.instance.AddZiplineScore();
			}
		}
	}
	
	void OnTriggerExit(Collider target) {
		if(target.CompareTag("CascaoZiplineCollider") && zipping) {
			cascao.StopZipline();
			zipping = false;
		}
	}
	
	public override void Update ()
	{
		base.Update ();
			
		if(!zipping) {
			return;
		}
		
		// Keeps the player's x and sets y on the cable through the zipline's centre. The rise is
		// the horizontal distance times |tan angle|, so 4 units at 30 degrees gives about 2.31.
		// The player's y scale and 0.15 are then subtracted so the body hangs below the cable.
		_distance = transform.position.x - cascao.transform.position.x;
		
		_angle = transform.eulerAngles.z;
		
		_height = _distance * Mathf.Abs(Mathf.Tan(Mathf.Deg2Rad * _angle));
		
		_newPos.x = cascao.transform.position.x;
		
		_newPos.y = transform.position.y + _height - cascao.transform.localScale.y - 0.15f;
		
		_newPos.z = 0f;
		
		cascao.transform.position = _newPos;
	}
	
	/// <summary>
	/// Requires a prior Init. Nulling leftSide makes UpdateScreenPosition return early afterwards.
	/// </summary>
	public void RemoveSprites() {
		GUIManager.instance.RemoveSprite(leftSide);
		leftSide = null;
		
		GUIManager.instance.RemoveSprite(rightSide);
		rightSide = null;
		
		for(int i = 0; i < lineLength; i++) {
			GUIManager.instance.RemoveSprite(line[i]);
			line[i] = null;
		}
		line = null;
		
		for(int i = 0; i < leftRope.Length; i++) {
			GUIManager.instance.RemoveSprite(leftRope[i]);
			leftRope[i] = null;
		}
		leftRope = null;
	
	
		for(int i = 0; i < rightRope.Length; i++) {
			GUIManager.instance.RemoveSprite(rightRope[i]);
			rightRope[i] = null;
		}
		rightRope = null;
	}
}
