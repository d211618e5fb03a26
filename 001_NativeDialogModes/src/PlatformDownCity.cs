/*
 * Supplies the city sprite set for a platform with support columns beneath it. The set is built on
 * the first read of info and then shared as one instance, so a change made through info reaches
 * every user.
 */
using UnityEngine;

public class PlatformDownCity {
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
		
		// Negative, so it lifts the base 20 pixels (before innerScale), because Platform adds the
		// offset to a top-down y.
		_info.verticalOffset = -20;
		
		_info.leftPlatform = "cidade_plataforma_comeco";
		_info.middlePlatform = "cidade_plataforma_meio";
		_info.rightPlatform = "cidade_plataforma_fim";
		
		_info.bottomLeftSpriteTop = "cidade_plataforma_segurador_cima";
		_info.bottomRightSpriteTop = "cidade_plataforma_segurador_cima";
		
		_info.bottomLeftSpriteMiddle = "cidade_plataforma_segurador_meio";
		_info.bottomRightSpriteMiddle = "cidade_plataforma_segurador_meio";
		
		_info.bottomLeftSpriteBottom = "cidade_plataforma_segurador_baixo";
		_info.bottomRightSpriteBottom = "cidade_plataforma_segurador_baixo";
	}
}
