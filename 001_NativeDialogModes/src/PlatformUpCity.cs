/*
 * Supplies the city sprite set for a platform whose upper pieces run to the screen top. It is
 * built on the first read of info and shared afterwards, with an offset of -35 before innerScale.
 */
using UnityEngine;

public class PlatformUpCity {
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
		
		_info.verticalOffset = -35;
		
		_info.topLeftSprite = "cidade_plataforma_corda_tile_comeco";
		_info.topRightSprite = "cidade_plataforma_corda_tile_fim";
		
		_info.leftPlatform = "cidade_plataforma_roldana_comeco";
		_info.middlePlatform = "cidade_plataforma_roldana_meio";
		_info.rightPlatform = "cidade_plataforma_roldana_fim";
	}
}
