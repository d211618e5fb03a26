/*
 * Supplies a lazily built, shared sprite set for a platform with upper pieces reaching the screen
 * top. Its names and its -45 offset match PlatformUpPark.
 */
using UnityEngine;

public class PlatformUpField {
	private static PlatformSpritesInfo _info;
	public static PlatformSpritesInfo info {
		get {
			if(_info == null) {
				CreateInfo();
			}
			return _info;
		}
	}
	
	private static void CreateInfo() {
		_info = new PlatformSpritesInfo();		
		
		_info.verticalOffset = -45;
		
		_info.topLeftSprite = "parque_campo_corda_tile_comeco";
		_info.topRightSprite = "parque_campo_corda_tile_fim";
		
		_info.leftPlatform = "parque_campo_plataforma_roldana_comeco";
		_info.middlePlatform = "parque_campo_plataforma_roldana_meio";
		_info.rightPlatform = "parque_campo_plataforma_roldana_fim";
	}
}
