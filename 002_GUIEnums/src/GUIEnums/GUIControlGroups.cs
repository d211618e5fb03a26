namespace GUIEnums {	
	/// <summary>
	/// Unlike the sheet and sound enums, values never restart, running from DEFAULT 0 to
	/// ENDGAMESCREEN 8.
	/// </summary>
	public enum GUIControlGroups 
	{
		DEFAULT = 0,
		
		//MainMenu
		MAINMENUBUTTONS = 1,
		
		//MapScene
		MAP_SCENE_BASE_INTERFACE,
		MAP_SCENE_WINDOW_INTERFACE,
		MAP_SCENE_FACEBOOK_INTERFACE,
		INGAMEINPUT,
		
		//GameScene
		PAUSEGAME,
		GAME_SCENE_POWER_UP_SCREEN,
		ENDGAMESCREEN
	};
}
