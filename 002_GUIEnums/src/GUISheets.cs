/*
 * GUISheet pairs a SpriteManager with an XML description read from atlasInfo. Init runs LoadInfo,
 * which chooses from the text's start between a font table (fontInfos and lineHeight) and a named
 * sprite table (spriteList). GetTextureRect and GetAnimations read the sprite table. CharInfo
 * holds one glyph's rectangle, advance, offset and kerning. GUISpriteInfo holds a sprite's atlas
 * rectangle and optional frame rectangle.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

//Juncao de spriteManager com sua máscara de texturas == SHEET
[System.Serializable]
public class GUISheet{
	
	//sprite manager
	public SpriteManager		manager;
	
	//order de renderizacao para as camadas do GUI
	public int					drawOrder;
	
	//objetos do gui
	public List<GUISprite> guiSprites;
	/// <summary>
	/// Counters reset to 0 by Init.
	/// </summary>
	[HideInInspector]
	public int guiSpritesLength;
	public List<GUITextObject> textObjects;
	[HideInInspector]
	public int textObjectsLength;
	public List<GUIAnimatedSprite> guiAnimatedSprites;
	[HideInInspector]
	public int guiAnimatedSpritesLength;
	
	//arquivo texto que contem as informacoes desta folha
	public TextAsset	atlasInfo;
	
	//informações do TEXTO
	public float lineSpacing; //espaçamento entre linhas, se utilizado em texto
	public float letterSpacing; //espacamento entre caracteres caso esta sheet seja de texto
	public float glyphPadding; ///off set ao redor das letras no atlasInfo, utilizado para o antialias do texto
	[HideInInspector]
	public float lineHeight;
	[HideInInspector]
	public CharInfo[] fontInfos;
	
	//lista de sprites dentro desta folha
	public Dictionary<string, GUISpriteInfo> spriteList;
	private List<string> spriteListKeys;
	
	
	public GUISheet(){
	}
	
	/// <summary>
	/// Takes the name of the manager's GameObject, or a fixed message when no manager is set.
	/// </summary>
	public string name{
		get{
			if(manager != null){
				return manager.gameObject.name;
			}
			
			return " --- Nao ha um SpriteManager associado! --- ";
		}
	}
	
	public void Init(){
		LoadInfo();
		guiSpritesLength = 0;
		textObjectsLength = 0;
		guiAnimatedSpritesLength = 0;
	}
	
	public void LoadInfo(){
		
		// Only the first seven characters are checked for "font", so atlasInfo text must be at
		// least seven characters long.
		string contentType = atlasInfo.text.Substring(0, 7);
		if(contentType.Contains("font")){
			LoadTextInfo();
		}else{
			LoadAtlasInfo();
		}
		
		
	}
	
	//carrega as informacoes da fonte (caracteres e kerning)
	private bool LoadTextInfo(){
		
		XmlDocument xmlDocument = new XmlDocument();
		// With no resolver, external references in the XML are not fetched.
		xmlDocument.XmlResolver = null;
		
		// Drops everything before the first '<', such as leading bytes or text.
		string r_textInfo = atlasInfo.text.Substring(atlasInfo.text.IndexOf("<"));
		
		xmlDocument.LoadXml(r_textInfo);
		
		float xOffset;
		float yOffset;
		float id; //ascii code for new char
		float x, y, width, height, advance;
		
		//get the text info xml node
		foreach(XmlNode node in xmlDocument.ChildNodes){
			if(node.Name == "font"){
				foreach(XmlNode node2 in node.ChildNodes){
					//chars
					if(node2.Name == "chars"){
						
						// The table has at least 256 slots and grows to fit the highest glyph id.
						int maxId = 255;
						foreach(XmlNode idNode in node2.ChildNodes){
							// A missing id attribute yields an empty string, which float.Parse
							// rejects with a FormatException.
							maxId = Mathf.Max(maxId, (int)float.Parse(GetXMLAttribute(idNode, "id")));
						}
						fontInfos = new CharInfo[maxId + 1];
						
						foreach(XmlNode child in node2.ChildNodes){
							
							id = (float.Parse(GetXMLAttribute(child, "id")));
							xOffset = float.Parse(GetXMLAttribute(child, "xoffset"));
							yOffset =  float.Parse(GetXMLAttribute(child, "yoffset"));
							
							x = float.Parse(GetXMLAttribute(child, "x"));
							y = float.Parse(GetXMLAttribute(child, "y"));
							width = float.Parse(GetXMLAttribute(child, "width"));
							height = float.Parse(GetXMLAttribute(child, "height"));
							advance  = (float.Parse(GetXMLAttribute(child, "xadvance")));
							// Example: glyphPadding 4 and xoffset 1 give an x offset of 3, and
							// yoffset 5 gives 3. letterSpacing is added to every advance.
							fontInfos[(int)id] = new CharInfo(x, y, width, height, advance + letterSpacing, xOffset + glyphPadding *0.5f, yOffset  - glyphPadding *0.5f);
							
						}
					}else
					
					//kerning
					if(node2.Name == "kernings"){
						foreach(XmlNode child in node2.ChildNodes){
							int first = int.Parse(GetXMLAttribute(child, "first") );
							int second = int.Parse( GetXMLAttribute(child, "second"));
							int amount = int.Parse( GetXMLAttribute(child, "amount"));
							
							// Kerning is stored on the second glyph and indexed by the first, so
							// first must be below 256, the size of the kerning array.
							if(fontInfos[second] != null){
								fontInfos[second].kerning[first] = amount;
							}else{
								Debug.LogWarning(atlasInfo.name + " ----> Glyph :: " + second + " not found!");	
							}
							
						}
					}else
						
					//common
					if(node2.Name == "common"){
						// Stores the distance between line height and baseline. Example:
						// lineHeight 32 and base 26 give 6.
						lineHeight = float.Parse(GetXMLAttribute(node2, "lineHeight")) - float.Parse(GetXMLAttribute(node2, "base"));
					}
				}
			}
		}
		
		return true;
	}
	
	
	
	private void LoadAtlasInfo(){
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		
		string r_textInfo = atlasInfo.text;
		
		xmlDocument.LoadXml(r_textInfo);
		
		spriteList = new Dictionary<string, GUISpriteInfo>();
		spriteListKeys = new List<string>();
		
		string name;
		float x, y, width, height;
		// Reads only the first TextureAtlas element. Each child needs name, x, y, width and
		// height.
		foreach(XmlNode child in xmlDocument.GetElementsByTagName("TextureAtlas")[0].ChildNodes){
			
			name = child.Attributes.GetNamedItem("name").Value as string;
			
			GUISpriteInfo newGUISpriteInfo = new GUISpriteInfo();
			newGUISpriteInfo.name = name;
			
			
			x = (float.Parse(child.Attributes.GetNamedItem("x").Value));
			y = (float.Parse(child.Attributes.GetNamedItem("y").Value));
			width = (float.Parse(child.Attributes.GetNamedItem("width").Value));
			height = (float.Parse(child.Attributes.GetNamedItem("height").Value));
			
			newGUISpriteInfo.uvRect = new Rect(x, y, width, height);
			
			
			// Only frameX is checked; when it is present, frameY, frameWidth and frameHeight must
			// be present too.
			if(child.Attributes.GetNamedItem("frameX") != null){
				x = (float.Parse(child.Attributes.GetNamedItem("frameX").Value));
				y = (float.Parse(child.Attributes.GetNamedItem("frameY").Value));
				width = (float.Parse(child.Attributes.GetNamedItem("frameWidth").Value));
				height = (float.Parse(child.Attributes.GetNamedItem("frameHeight").Value));
	
				newGUISpriteInfo.frameRect = new Rect(x, y, width, height);
			}
			

			
			// A repeated name makes Dictionary.Add throw.
			spriteList.Add(name, newGUISpriteInfo);
			// Keeps file order, which GetAnimations relies on to order frames.
			spriteListKeys.Add(name);
		}
		
	}
		
	
	//pega uma textura dentro da lista
	GUISpriteInfo info;
	/// <summary>
	/// Returns null and logs a warning for an unknown name.
	/// </summary>
	public GUISpriteInfo GetTextureRect(string pName){
		if(spriteListKeys.IndexOf(pName) > -1){
			return spriteList[pName];
		}else{
			Debug.LogWarning("Textura não encontrada :: " + pName);
			return null;
		}
	}
	
	/// <summary>
	/// Frames follow atlas order, not the number in the name. One animation's frames must be listed
	/// together: a later separate run builds a new animation that replaces the earlier one under
	/// the same name.
	/// </summary>
	public Dictionary<string, GUISpriteAnimation> GetAnimations(string pObjectName){
		// Matches keys that start with "name_" and have a '_' after that prefix. Frames are grouped by the
		// text between that prefix and the last '_'. Example: "hero_walk_01" gives "walk".
		List<string> animationsForObject = spriteListKeys.FindAll(delegate(string item) {return item.StartsWith(pObjectName + "_", System.StringComparison.Ordinal) && item.LastIndexOf('_') >= pObjectName.Length + 1;});
		
		int framesAmount = animationsForObject.Count;
		string buffName;
		
		int nameLength = pObjectName.Length + 1;
		
		GUISpriteAnimation newAnim = null;
		
		string lastAnimationName = null;
		
		if(animationsForObject != null){
			Dictionary<string, GUISpriteAnimation>  animations = new Dictionary< string, GUISpriteAnimation>();
			
			string animationName;
			GUISpriteAnimationFrame animFrame;
			
			for(int i=0; i < framesAmount; i++){
				buffName = animationsForObject[i];
				
				
				// Example: "hero_walk_01" with prefix length 5 and last '_' at 9 gives
				// Substring(5, 4), "walk".
				animationName = buffName.Substring(nameLength, buffName.LastIndexOf('_') - nameLength);
				
				if(lastAnimationName != animationName){
					lastAnimationName = animationName;
					newAnim = new GUISpriteAnimation(lastAnimationName);
					animations[lastAnimationName] = newAnim;
				}
				
				info = GetTextureRect(buffName);
				animFrame = new GUISpriteAnimationFrame(info.uvRect, info.frameRect);
				
				newAnim.frames.Add(animFrame);
			}
			
			
			return animations;
		}
		else{
			
			Debug.LogWarning("SEM FRAMES PARA : " + pObjectName);
			return null;
		}
	}

	/// <summary>
	/// Returns an empty string when the attribute is absent.
	/// </summary>
	private static string GetXMLAttribute(XmlNode n, string strAttr)
	{
		XmlAttribute attr = n.Attributes.GetNamedItem(strAttr) as XmlAttribute;
		if(attr != null)
		    return attr.Value;
		return string.Empty;
	}
}

/// <summary>
/// Glyph data: texCoords are the atlas values as read. kerning has 256 slots indexed by the
/// preceding character.
/// </summary>
public class CharInfo{
	public Rect texCoords;
	public float advance;
	public int[] kerning;
	public Vector2 offset;

	public CharInfo(float x, float y, float w, float h, float pAdvance, float pXOffset, float pYOffset){
		texCoords = new Rect(x, y, w, h);
		kerning = new int[256];
		advance = pAdvance;
		offset = new Vector2(pXOffset, pYOffset);
	}

	/// <summary>
	/// Returns the adjustment for this glyph following leftChar, which must be below 256.
	/// </summary>
	public int GetKerning(uint leftChar) { 
		return kerning[leftChar]; 
	}
}

/// <summary>
/// frameRect stays an all-zero Rect when the atlas entry has no frame attributes.
/// </summary>
public class GUISpriteInfo{
	public string name;
	public Rect uvRect;
	public Rect frameRect;
	
	public GUISpriteInfo(){
		//vazio
	}
}
