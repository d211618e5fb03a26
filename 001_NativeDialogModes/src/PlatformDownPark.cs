/*
 * Supplies the park sprite set for a platform with supports underneath. The first read of info
 * builds it, and every later read returns that same shared object.
 */
using UnityEngine;

public class PlatformDownPark {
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
		
		// The same lift as the other support sets: -20 before innerScale, moving the base up the
		// screen.
		_info.verticalOffset = -20;
		
		_info.leftPlatform = "parque_plataforma_comeco";
		_info.middlePlatform = "parque_plataforma_meio";
		_info.rightPlatform = "parque_plataforma_fim";
		
		_info.bottomLeftSpriteTop = "parque_plataforma_segurador_cima";
		_info.bottomRightSpriteTop = "parque_plataforma_segurador_cima";
		
		_info.bottomLeftSpriteMiddle = "parque_plataforma_segurador_meio";
		_info.bottomRightSpriteMiddle = "parque_plataforma_segurador_meio";
		
		_info.bottomLeftSpriteBottom = "parque_plataforma_segurador_baixo";
		_info.bottomRightSpriteBottom = "parque_plataforma_segurador_baixo";
	}
}
