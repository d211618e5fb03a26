// Scene data the engine's scene files would hold: what each scene's GUIManager and SoundManager hold,
// in the index order of GUISheetsEnum's and EnumSounds' sections, with the Resources path of each
// sheet's atlas.
public static class SceneData
{
	// [Scenes value] -> { sheet name, atlas path } in GUISheetsEnum order
	public static readonly string[][][] sheets = {
		new string[][] { // Splash
			new string[] { "SPLASHCENTER", "Atlas/SPLASHCENTER" },
			new string[] { "SPLASHWIDESCREENBORDERS", "Atlas/SPLASHWIDESCREENBORDERS" },
			new string[] { "SPLASHLOGOS", "Atlas/SPLASHLOGOS" },
		},
		new string[][] { // Loading
			new string[] { "LOADINGSCREEN", "Atlas/LOADINGSCREEN" },
			new string[] { "LOADINGTEXT", "Fonts/font" },
		},
		new string[][] { // Menu
			new string[] { "MAINMENUSCREEN", "Atlas/MAINMENUSCREEN" },
			new string[] { "MAINMENUCASCAO", "Atlas/MAINMENUCASCAO" },
			new string[] { "CROSSPROMOTION", "Atlas/CROSSPROMOTION" },
			new string[] { "MAINMENUBUTTONS", "Atlas/MAINMENUBUTTONS" },
			new string[] { "MAINMENUGUIATLAS", "Atlas/MAINMENUGUIATLAS" },
			new string[] { "MAINMENUTEXT", "Fonts/font" },
		},
		new string[][] { // Map
			new string[] { "MAP_BACKGROUND", "Atlas/MAP_BACKGROUND" },
			new string[] { "MAP_MATERIAL_1", "Atlas/MAP_MATERIAL_1" },
			new string[] { "MAP_MATERIAL_2", "Atlas/MAP_MATERIAL_2" },
			new string[] { "MAP_MATERIAL_3", "Atlas/MAP_MATERIAL_3" },
			new string[] { "MAP_MATERIAL_4", "Atlas/MAP_MATERIAL_4" },
			new string[] { "MAP_MATERIAL_5", "Atlas/MAP_MATERIAL_5" },
			new string[] { "MAP_MATERIAL_6", "Atlas/MAP_MATERIAL_6" },
			new string[] { "MAP_MATERIAL_7", "Atlas/MAP_MATERIAL_7" },
			new string[] { "MAP_SCENE_BASE_INTERFACE", "Atlas/MAP_SCENE_BASE_INTERFACE" },
			new string[] { "FACEBOOK_MAPSCENE_FACES", "Atlas/FACEBOOK_MAPSCENE_FACES" },
			new string[] { "FACEBOOK_MAPSCENE_LAYOUT", "Atlas/FACEBOOK_MAPSCENE_LAYOUT" },
			new string[] { "FACEBOOK_MAPSCENE_FACES_MASKED", "Atlas/FACEBOOK_MAPSCENE_FACES_MASKED" },
			new string[] { "FACEBOOK_MAPSCENE_LAYOUT_LAYER2", "Atlas/FACEBOOK_MAPSCENE_LAYOUT_LAYER2" },
			new string[] { "FACEBOOK_MAPSCENE_SCORE_FONT_MASKED", "Fonts/font" },
			new string[] { "FACEBOOK_MAPSCENE_TITLE_FONT", "Fonts/font" },
			new string[] { "FACEBOOK_MAPSCENE_LAYOUT_LAYER3", "Atlas/FACEBOOK_MAPSCENE_LAYOUT_LAYER3" },
			new string[] { "FACEBOOK_MAPSCENE_NAME_FONT_LAYER2", "Fonts/font" },
			new string[] { "FENNOTRO_KIDS_22_MAP_SCENE_FONT", "Fonts/font" },
			new string[] { "FENNOTRO_KIDS_36_MAP_SCENE_FONT", "Fonts/font" },
			new string[] { "COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER2", "Atlas/COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER2" },
			new string[] { "FACEBOOK_MAPSCENE_GIFT_FACES_MASKED_LAYER2", "Atlas/FACEBOOK_MAPSCENE_GIFT_FACES_MASKED_LAYER2" },
			new string[] { "COINS_LIVES_GIFTS_UPGRADES_INTERFACE_MASKED_LAYER2", "Atlas/COINS_LIVES_GIFTS_UPGRADES_INTERFACE_MASKED_LAYER2" },
			new string[] { "FENNOTRO_24_MAP_SCENE_FONT_MASKED_LAYER2", "Fonts/font" },
			new string[] { "FENNOTRO_KIDS_22_MAP_SCENE_FONT_LAYER2", "Fonts/font" },
			new string[] { "FENNOTRO_KIDS_22_MAP_SCENE_FONT_LAYER2_2", "Fonts/font" },
			new string[] { "FENNOTRO_KIDS_36_MAP_SCENE_FONT_LAYER2", "Fonts/font" },
			new string[] { "FENNOTRO_KIDS_36_MAP_SCENE_FONT_MASKED_LAYER2", "Fonts/font" },
			new string[] { "COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER3", "Atlas/COINS_LIVES_GIFTS_UPGRADES_INTERFACE_LAYER3" },
			new string[] { "FENNOTRO_24_MAP_SCENE_FONT_LAYER3", "Fonts/font" },
			new string[] { "POP_UP_WINDOW_MAP_SCENE", "Atlas/POP_UP_WINDOW_MAP_SCENE" },
			new string[] { "RATE_SCREEN", "Atlas/RATE_SCREEN" },
			new string[] { "POP_UP_WINDOW_FONT_MAP_SCENE", "Fonts/font" },
		},
		new string[][] { // Game
			new string[] { "CENARIO_LAYER1", "Atlas/CENARIO_LAYER1" },
			new string[] { "CENARIO_LAYER2", "Atlas/CENARIO_LAYER2" },
			new string[] { "CENARIO_LAYER3", "Atlas/CENARIO_LAYER3" },
			new string[] { "GAME_OBSTACULOS", "Atlas/GAME_OBSTACULOS" },
			new string[] { "GAME_VENTO", "Atlas/GAME_VENTO" },
			new string[] { "GAME_CASCAO2", "Atlas/GAME_CASCAO2" },
			new string[] { "GAME_CASCAO", "Atlas/GAME_CASCAO" },
			new string[] { "GAME_CASCAOANJINHO", "Atlas/GAME_CASCAOANJINHO" },
			new string[] { "GAME_CHUVA", "Atlas/GAME_CHUVA" },
			new string[] { "GAME_NUVENS", "Atlas/GAME_NUVENS" },
			new string[] { "GAME_MOEDA", "Atlas/GAME_MOEDA" },
			new string[] { "CENARIO_LAYER4", "Atlas/CENARIO_LAYER4" },
			new string[] { "GAME_POWERUPSCREEN", "Atlas/GAME_POWERUPSCREEN" },
			new string[] { "INGAMEINTERFACE_LAYER1", "Atlas/INGAMEINTERFACE_LAYER1" },
			new string[] { "FENNOTRO_KIDS_70_GAME", "Fonts/font" },
			new string[] { "FACEBOOK_FENNOTRO_KIDS_22_GAME", "Atlas/FACEBOOK_FENNOTRO_KIDS_22_GAME" },
			new string[] { "FENNOTRO_24_GAME", "Fonts/font" },
			new string[] { "FENNOTRO_KIDS_36_GAME", "Fonts/font" },
			new string[] { "INGAMEINTERFACE_LAYER2", "Atlas/INGAMEINTERFACE_LAYER2" },
			new string[] { "FACEBOOKLAYOUTINGAME", "Atlas/FACEBOOKLAYOUTINGAME" },
			new string[] { "FACEBOOKFACESINGAME", "Atlas/FACEBOOKFACESINGAME" },
			new string[] { "FACEBOOKLAYOUT_LAYER2", "Atlas/FACEBOOKLAYOUT_LAYER2" },
			new string[] { "FACEBOOK_FENNOTRO_KIDS_22_GAME_FONT", "Fonts/font" },
			new string[] { "FACEBOOK_FENNOTRO_KIDS_22_GAME_SCOREFONT", "Fonts/font" },
			new string[] { "FACEBOOKLAYOUT_LAYER3", "Atlas/FACEBOOKLAYOUT_LAYER3" },
			new string[] { "FACEBOOK_FENNOTRO_KIDS_22_GAME_HEADERFONT", "Fonts/font" },
			new string[] { "CASCAOENDGAME", "Atlas/CASCAOENDGAME" },
			new string[] { "FENNOTRO_KIDS_70_GAME_LAYER2", "Fonts/font" },
			new string[] { "FENNOTRO_KIDS_36_GAME_LAYER2", "Fonts/font" },
			new string[] { "INGAMEINTERFACE_LAYER3", "Atlas/INGAMEINTERFACE_LAYER3" },
			new string[] { "INGAMEINTERFACE_LAYER3_MASKED", "Atlas/INGAMEINTERFACE_LAYER3_MASKED" },
			new string[] { "FENNOTRO_24_GAME_LAYER2", "Fonts/font" },
			new string[] { "FENNOTRO_KIDS_36_GAME_LAYER3", "Fonts/font" },
			new string[] { "FENNOTRO_KIDS_36_GAME_LAYER3_MASKED", "Fonts/font" },
			new string[] { "FENNOTRO_KIDS_22_GAME_LAYER3", "Fonts/font" },
			new string[] { "INGAMEINTERFACE_LAYER4", "Atlas/INGAMEINTERFACE_LAYER4" },
			new string[] { "RATING_SCREEN_GAME", "Atlas/RATING_SCREEN_GAME" },
			new string[] { "FENNOTRO_KIDS_22_GAME_LAYER4", "Fonts/font" },
			new string[] { "POWERUPS", "Atlas/POWERUPS" },
		},
	};

	// [Scenes value] -> sound names in soundItems order ((int)EnumSounds - 1)
	public static readonly string[][] sounds = {
		new string[] {  }, // Splash
		new string[] {  }, // Loading
		new string[] { "CLICKIN_RELEASE_MENU", "KICKBALL", "MENUBIRDS_LOOP_02" }, // Menu
		new string[] { "BELLS_SCREEN", "BUY", "CLICKIN_RELEASE_MAP", "LOCKED", "STAGE_SELECTION", "THUNDER_MAPSCENE", "WHOOSH" }, // Map
		new string[] { "ANGELSONG", "BACKGROUND_GAMEPLAY", "BELLS_SCREEN_GAME", "BUY_GAME", "CASCAO_DASH_1", "CASCAO_JUMP_1", "CASCAO_SKATE_JUMP_1", "CASCAO_SKATE_JUMP_2", "CASCAO_SKATE_MAIN", "CASCAO_SKATE_START", "CASCAO_UMBRELLA_1", "CLICKIN_RELEASE_GAME", "CLOCK", "COIN_MAIN_01", "COIN_MAIN_02", "COIN_MAIN_03", "COIN_MAIN_04", "COIN_MAIN_05", "COIN_MAIN_06", "COIN_MAIN_07", "COIN_MAIN_08", "COIN_MAIN_09", "COIN_MAIN_10", "COIN_MAIN_11", "COIN_MAIN_12", "COIN_SUPER", "COUNT_ANJINHO", "CRASHVASE", "FAN_LOOP", "GAMEBIRDS_LOOP", "HEADSTART", "JUMPER", "POWERUP_TIME", "SKATESONG", "SMUDGE_ROLL", "SMUDGE_DEFEAT", "SMUDGE_WIN", "SOUNDTRACK_GAMEPLAY_CAMPO", "SOUNDTRACK_GAMEPLAY_CIDADE", "SOUNDTRACK_GAMEPLAY_LOOP", "SOUNDTRACK_GAMEPLAY_PARQUE", "STAR_1", "STAR_2", "STAR_3", "THUNDER", "TIROLESA", "WHOOSH_GAMESCENE" }, // Game
	};
}
