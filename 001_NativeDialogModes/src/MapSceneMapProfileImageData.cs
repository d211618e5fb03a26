/*
 * Keeps a static registry from id to image data, so that texture UVs can be looked up by id. Each
 * constructor registers the new object and replaces any earlier one with the same id.
 * GetTextureUvById returns that object's current UV, or an all-zero Rect for an unknown id.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapSceneMapProfileImageData {
    static Dictionary<string, MapSceneMapProfileImageData> _dict;
    public MapSceneMapProfileImageData( string id ) {
        this.id = id;
        this.textureUv = new Rect( 0, 0, 0, 0 );
        dict[id] = this;
    }

    public MapSceneMapProfileImageData( string id, Rect uv ) {
        this.id = id;
        this.textureUv = uv;
        dict[id] = this;
    }

    public string id { get; private set; }
    public Rect textureUv { get; set; }

    private static Dictionary<string, MapSceneMapProfileImageData> dict {
        get {
            // Created lazily on first use by either constructor or by the lookup.
            if (_dict == null) _dict = new Dictionary<string, MapSceneMapProfileImageData>();
            return _dict;
        }
    }

    public static Rect GetTextureUvById( string fbid ) {
        return dict.ContainsKey(fbid) ? dict[fbid].textureUv : new Rect(0,0,0,0);
    }

    public override string ToString() {
        return string.Format("[MapSceneMapProfileImageData] (id={0})", id );
    }
}
