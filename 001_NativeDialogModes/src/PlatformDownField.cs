/*
 * Supplies the field sprite set for a supported platform. It is created lazily on the first read
 * of info and reused as a single shared instance afterwards.
 */
using UnityEngine;

public class PlatformDownField {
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
		
		// Platform multiplies this by innerScale and adds it to the base's top-down y, so -20
		// raises the base.
		_info.verticalOffset = -20;
		
		_info.leftPlatform = "campo_plataforma_comeco";
		_info.middlePlatform = "campo_plataforma_meio";
		_info.rightPlatform = "campo_plataforma_fim";
		
		_info.bottomLeftSpriteTop = "campo_plataforma_segurador_cima";
		_info.bottomRightSpriteTop = "campo_plataforma_segurador_cima";
		
		_info.bottomLeftSpriteMiddle = "campo_plataforma_segurador_mid";
		_info.bottomRightSpriteMiddle = "campo_plataforma_segurador_mid";
		
		_info.bottomLeftSpriteBottom = "campo_plataforma_segurador_baixo";
		_info.bottomRightSpriteBottom = "campo_plataforma_segurador_baixo";
	}
}
