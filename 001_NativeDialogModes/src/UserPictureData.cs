using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every instance registers itself in a static dictionary by id, and a later picture with the same
/// id replaces the earlier one.
/// </summary>
public class UserPictureData
{
    private static Dictionary<string, UserPictureData> _dict;

    // Construtor
    public UserPictureData(string id)
    {
        this.id = id;
        dict[id] = this;
    }

    // Construtor
    public UserPictureData(string id, Texture2D texture)
    {
        this.id = id;
        this.texture = texture;
        dict[id] = this;
    }

    // Id da conta no facebook
    public string id { get; private set; }
    // Textura da imagem de perfil
    public Texture2D texture { get; private set; }

    // Cache das imagem no GUI, nao pode ser atributo do GUISprite
    public Rect textureUv { get; set; }

    // Fachada dos statics
    private static Dictionary<string, UserPictureData> dict
    {
        get
        {
            if (_dict == null)
            {
                _dict = new Dictionary<string, UserPictureData>();
            }
            return _dict;
        }
    }

    // Obter um usuario a partir do fbid
    public static UserPictureData GetUserPicture(string fbid)
    {
        // Throws KeyNotFoundException for an id that was never loaded.
        return dict[fbid];
    }

    // Debug
    public override string ToString()
    {
        return string.Format("[UserPictureData] (id={0})", id);
    }
}
