/*
 * Lays out three power-up slot buttons in a row near the top of the screen. CreateGUI moves Magnet
 * and Headstart to the front of the controller's list, pads it to three with Empty at the front,
 * and writes it back. It then builds one button per slot, with a sprite chosen by power-up type.
 * Each button grows from zero around a stored centre via UpdateScale, and a click activates the
 * power-up at that button's index.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;

public class PowerUpsGUI
{
	GUIButton[] powerUps;
	
	public PowerUpsGUI ()
	{
	}
	
	Vector2[] centers;
	public void CreateGUI()
	{
		TweenParms swingParams = new TweenParms();
		swingParams.Prop("scale", GUIHelpers.instance.innerScale * 0.75f);
		swingParams.Ease(EaseType.EaseOutBack);
		
		//Bind this to update scales... Based on the centers
		swingParams.OnUpdate(UpdateScale);
		
		swingParams.Delay(0.2f);
		
		powerUps = new GUIButton[3];
		centers = new Vector2[powerUps.Length];
		
		float x = Screen.width * 0.40f;
		
		
		
		int i;
		
		//Sort powers so passive are in top
		List<PowerUpsEnum> list = new List<PowerUpsEnum>();
		
		// Inserting at 0 reverses the order among passive items: [BulletTime, Magnet, Headstart]
		// becomes [Headstart, Magnet, BulletTime].
		for(i = 0; i < PowerUpsController.instance.powerUpsList.Count; ++i) {
			if(PowerUpsController.instance.powerUpsList[i] == PowerUpsEnum.Magnet || 
				PowerUpsController.instance.powerUpsList[i] == PowerUpsEnum.Headstart) {
				list.Insert(0,PowerUpsController.instance.powerUpsList[i]);	
			}
			else {
				list.Add(PowerUpsController.instance.powerUpsList[i]);	
			}
		}
		
		//Ensure limits, to avoid crashes
		while(list.Count<3) 
			list.Insert(0,PowerUpsEnum.Empty);
		
		// After padding, for example, [Skate] becomes [Empty, Empty, Skate]. The loop below reads
		// this written-back list, so slot i matches ActivatePowerUp(i).
		PowerUpsController.instance.SetPowerUps(list);
		
		
		for(i = 0; i < powerUps.Length; ++i) {
			
			string spriteName = string.Empty;
			bool passive = false;
		
			if(PowerUpsController.instance.powerUpsList.Count > i) {
				switch(PowerUpsController.instance.powerUpsList[i]) {
				
					case PowerUpsEnum.BulletTime: 
						spriteName = "slot_bulletime";
						passive = false;
					break;	
				
							
					case PowerUpsEnum.Headstart: 
						spriteName = "slot_headstart";
						passive = true;
					break;	
						
				
					case PowerUpsEnum.Magnet: 
						spriteName = "slot_magnetismo";
						passive = true;
					break;	
				
					case PowerUpsEnum.Skate: 
						spriteName = "slot_imortalidade";
						passive = false;
					break;	
					
					default: 
						spriteName = "slot_powerup";
						passive = false;
					break;	
				}
			
			}
			else
				spriteName = "slot_powerup";
			
			powerUps[i] = GUIManager.instance.AddButton(GUISheetsEnum.INGAMEINTERFACE_LAYER1,spriteName, new GUIValues(0,Screen.width,0,0));
			powerUps[i].scale = GUIHelpers.instance.innerScale * 0.75f;
			// The centre is recorded at full scale, and UpdateScale later places the left edge at
			// centre minus half width. The button therefore settles with its left edge at the
			// running x and centred vertically on 13% of screen height.
			powerUps[i].x = x + powerUps[i].width / 2;
			powerUps[i].y = Screen.height * 0.13f;
			powerUps[i].controlGroup = GUIEnums.GUIControlGroups.INGAMEINPUT;
			powerUps[i].border = 30 * GUIHelpers.defaultScale;
			
			// Slots advance by 1.35 widths; with width 100, they start at 0.4*Screen.width, then
			// +135, then +270.
			x += powerUps[i].width * 1.35f;
			
			// Only slots the controller reports as filled get a click handler and feedback.
			if(PowerUpsController.instance.HasPowerUp(i)) {
				powerUps[i].AddCallback(PowerUpClick,GUIEnums.CallbackType.CLICK);
				GUIHelpers.instance.AddClickFeedbackToButton(powerUps[i],EnumSounds.NONE);
			}
			
			centers[i] = new Vector2(powerUps[i].x,powerUps[i].y);
			
			
			// Passive slots tween to a dimmed translucent grey, and the others to white.
			if(passive)
				swingParams.Prop("color",new Color(0.5f,0.5f,0.5f,0.2f));
			else 
				swingParams.Prop("color",Color.white);
			
			
				
			// Scale is zeroed only after the position and centre are taken at full size.
			powerUps[i].scale = 0;
			
			HOTween.To(powerUps[i],0.2f,swingParams);				
		}
	}
	
	void UpdateScale(TweenEvent evt) 
	{
		for(int i = 0; i < powerUps.Length; ++i) {
			powerUps[i].x = centers[i].x - powerUps[i].width / 2;
			powerUps[i].y = centers[i].y - powerUps[i].height / 2;
		}
	}
	
	
	void PowerUpClick(GUIButton sender,System.Object parameters=null)
	{
		// Clicks are ignored while the game is paused or ended, or while usingAnjinho or zipping
		// is set.
		if(!GameController.instance.usingAnjinho && !CascaoController.zipping && !GameController.instance.gameEnded && !GameController.instance.gamePaused) {
		
		for(int i = 0; i < powerUps.Length; ++i) {
			if(sender == powerUps[i]) {
				
				//Mesmo se tentar usar powerup passivo, faz essa animaçã 
				HOTween.To(sender,0.5f,"color",new Color(0.5f,0.5f,0.5f,0.2f));
				
				PowerUpsController.instance.ActivatePowerUp(i);
				break;	
			}
		}
		}
	}
	
}
