/*
 * Builds a small stack of friend portraits on the map and fans it out into a grid on click. Each
 * slot is a clickable frame button with a face sprite inset inside it, offset a little from the
 * slot before and added to a scroll container. The constructor subscribes to the image loader's
 * loaded event and requests each friend's picture. Every load event refreshes the face UVs and
 * frame style of all slots. Clicking any frame toggles between the fanned grid and the stack with
 * tweens that share one id, and Destroy kills those tweens and unsubscribes from the loader.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class FacebookFriendsProgressPortrait
{
    /// <summary>
    /// Face sprites and frame buttons are parallel arrays of length pFriendCount, so index i in
    /// both arrays is the same friend.
    /// </summary>
    private GUISprite[] portraitsImage;
    private GUIButton[] portraitsBorder;

    private Vector2 basePosition;
    /// <summary>
    /// Read with the same slot indices as the arrays, so it must hold at least pFriendCount entries
    /// or the constructor and ImageLoaded go out of range.
    /// </summary>
    private List<FriendData> friends;
    /// <summary>
    /// One TweenParms is reused for every open and close; NewProp starts a fresh property set for
    /// each target, and Ease and Id are set again on each call.
    /// </summary>
    private TweenParms _tweenParams;

    /// <summary>
    /// These two fields are only scratch variables that the loops and tween code reuse; they do not
    /// track a particular slot.
    /// </summary>
    private GUISprite _facebookFriendsPortraitImage;
    private GUIButton _facebookFriendsPortraitBorder;

    public FacebookFriendsProgressPortrait(int pFriendCount, List<FriendData> pFriends, Vector2 pPosition, GUIScrollObject pContainer)
    {
        portraitsBorder = new GUIButton[pFriendCount];
        portraitsImage = new GUISprite[pFriendCount];
        basePosition = pPosition;
        _tweenParams = new TweenParms();

        friends = pFriends;

        // Stays subscribed for the object's whole life; Destroy is the only place that removes
        // this handler.
        MapSceneMapProfileImageLoader.instance.OnImageLoaded += ImageLoaded;

        for (int i = 0; i < pFriendCount; i++)
        {
            //Create the border
            _facebookFriendsPortraitBorder = GUIManager.instance.AddButton(GUISheetsEnum.FACEBOOK_MAPSCENE_FACES, "icon", new GUIValues(0f, basePosition.x, 0, basePosition.y));
            _facebookFriendsPortraitBorder.controlGroup = GUIEnums.GUIControlGroups.MAP_SCENE_BASE_INTERFACE;
            _facebookFriendsPortraitBorder.AddCallback(OpenFacebookFriends, GUIEnums.CallbackType.CLICK);
            _facebookFriendsPortraitBorder.normalState.SetUV(MapSceneMapProfileImageData.GetTextureUvById("frame"));
            _facebookFriendsPortraitBorder.width = 66 * GUIHelpers.instance.innerScale;
            _facebookFriendsPortraitBorder.height = 64 * GUIHelpers.instance.innerScale;
            // Draw layers step down by two per slot: slot 0 is frame 11 and face 10, slot 1 is
            // frame 9 and face 8. Each face stays next to its own frame in the order and never
            // shares a layer with another slot.
            _facebookFriendsPortraitBorder.drawLayer = 11 - i * 2;
            // Stacking offset: slot i moves 3*i scaled units right and down, so slot 2 sits 6
            // units from the base position.
            _facebookFriendsPortraitBorder.x += 3 * i * GUIHelpers.instance.innerScale;
            _facebookFriendsPortraitBorder.y += 3 * i * GUIHelpers.instance.innerScale;

            portraitsBorder[i] = _facebookFriendsPortraitBorder;

            //Create the portrait
            _facebookFriendsPortraitImage = GUIManager.instance.AddSprite(GUISheetsEnum.FACEBOOK_MAPSCENE_FACES, "icon", 
                new GUIValues(0, basePosition.x + 11 * GUIHelpers.defaultScale, 0, basePosition.y + 11 * GUIHelpers.defaultScale),
                new GUIValues(0.0f, 44 * GUIHelpers.instance.innerScale, 0.0f, 42 * GUIHelpers.instance.innerScale));
            // The face starts 11 default-scaled units inside the frame's corner and gets the same
            // 3*i stack offset as its frame.
            _facebookFriendsPortraitImage.x += 3 * i * GUIHelpers.instance.innerScale;
            _facebookFriendsPortraitImage.y += 3 * i * GUIHelpers.instance.innerScale;
            _facebookFriendsPortraitImage.drawLayer = 10 - i * 2;
            portraitsImage[i] = _facebookFriendsPortraitImage;

            // Begin loading the Facebook image
            MapSceneMapProfileImageLoader.instance.LoadFacebookProfileImage(friends[i].id);

            // Both parts go into the caller's scroll container, so they move with it.
            pContainer.AddChild(_facebookFriendsPortraitBorder);
            pContainer.AddChild(_facebookFriendsPortraitImage);
        }
    }

    /// <summary>
    /// The event carries no friend id, so every slot is refreshed on each load, including slots
    /// that were already loaded.
    /// </summary>
    private void ImageLoaded()
    {
        for (int i = 0; i < portraitsImage.Length; i++)
        {
            portraitsImage[i].SetUV(MapSceneMapProfileImageData.GetTextureUvById(friends[i].id));
            // A zero-width UV means no texture for that friend yet, so that slot keeps the full
            // "frame"; once a face exists, the frame switches to "frameHollow".
            if (portraitsImage[i].GetUV().width > 0)
            {
                //Remove the border from the portrait
                portraitsBorder[i].normalState.SetUV(MapSceneMapProfileImageData.GetTextureUvById("frameHollow"));
            }
            else
            {
                portraitsBorder[i].normalState.SetUV(MapSceneMapProfileImageData.GetTextureUvById("frame"));
            }
        }
    }

    /// <summary>
    /// Every frame's click is rebound to CloseFacebookFriends, so the next click on any portrait
    /// collapses the stack again.
    /// </summary>
    private void OpenFacebookFriends(GUIButton pButton, object pParams)
    {
        for (int i = 0; i < portraitsBorder.Length; i++)
        {
            _facebookFriendsPortraitBorder = portraitsBorder[i];
            _facebookFriendsPortraitBorder.RemoveCallback(GUIEnums.CallbackType.CLICK);
            _facebookFriendsPortraitBorder.AddCallback(CloseFacebookFriends, GUIEnums.CallbackType.CLICK);
        }

        // Killing by the shared id stops an open or close still in progress, so two tweens never
        // drive the same x and y at once.
        HOTween.Kill("fbFriendsPortraitMap");
        _tweenParams.Ease(EaseType.EaseInOutBack);
        _tweenParams.Id("fbFriendsPortraitMap");

        //Tween the portrait in outwards
        if (portraitsBorder.Length > 1)
        {
            // Slot 0 stays at the base, and slots 1 to 3 form a 2x2 grid 54 units apart with faces
            // 11 units inset. With base (100,200) and defaultScale 1, slot 3's frame goes to
            // (154,254) and its face to (165,265).
            _facebookFriendsPortraitBorder = portraitsBorder[1];
            _tweenParams.NewProp("x", basePosition.x);
            _tweenParams.Prop("y", basePosition.y + 54 * GUIHelpers.defaultScale);
            HOTween.To(_facebookFriendsPortraitBorder, 0.3f, _tweenParams);
            _facebookFriendsPortraitImage = portraitsImage[1];
            _tweenParams.NewProp("x", basePosition.x + 11 * GUIHelpers.defaultScale);
            _tweenParams.Prop("y", basePosition.y + 65 * GUIHelpers.defaultScale);
            HOTween.To(_facebookFriendsPortraitImage, 0.3f, _tweenParams);
        }
        // With one friend nothing moves, and slots beyond index 3 are never tweened, so they stay
        // in the stack.
        if (portraitsBorder.Length > 2)
        {
            _facebookFriendsPortraitBorder = portraitsBorder[2];
            _tweenParams.NewProp("x", basePosition.x + 54 * GUIHelpers.defaultScale);
            _tweenParams.Prop("y", basePosition.y);
            HOTween.To(_facebookFriendsPortraitBorder, 0.3f, _tweenParams);
            _facebookFriendsPortraitImage = portraitsImage[2];
            _tweenParams.NewProp("x", basePosition.x + 65 * GUIHelpers.defaultScale);
            _tweenParams.Prop("y", basePosition.y + 11 * GUIHelpers.defaultScale);
            HOTween.To(_facebookFriendsPortraitImage, 0.3f, _tweenParams);
        }
        if (portraitsBorder.Length > 3)
        {
            _facebookFriendsPortraitBorder = portraitsBorder[3];
            _tweenParams.NewProp("x", basePosition.x + 54 * GUIHelpers.defaultScale);
            _tweenParams.Prop("y", basePosition.y + 54 * GUIHelpers.defaultScale);
            HOTween.To(_facebookFriendsPortraitBorder, 0.3f, _tweenParams);
            _facebookFriendsPortraitImage = portraitsImage[3];
            _tweenParams.NewProp("x", basePosition.x + 65 * GUIHelpers.defaultScale);
            _tweenParams.Prop("y", basePosition.y + 65 * GUIHelpers.defaultScale);
            HOTween.To(_facebookFriendsPortraitImage, 0.3f, _tweenParams);
        }
    }

    /// <summary>
    /// Mirrors OpenFacebookFriends: clicks are rebound to open, and slots 1 to 3 tween back to
    /// their stack positions.
    /// </summary>
    private void CloseFacebookFriends(GUIButton pButton, object pParams)
    {
        for (int i = 0; i < portraitsBorder.Length; i++)
        {
            _facebookFriendsPortraitBorder = portraitsBorder[i];
            _facebookFriendsPortraitBorder.RemoveCallback(GUIEnums.CallbackType.CLICK);
            _facebookFriendsPortraitBorder.AddCallback(OpenFacebookFriends, GUIEnums.CallbackType.CLICK);
        }

        HOTween.Kill("fbFriendsPortraitMap");
        _tweenParams.Ease(EaseType.EaseInOutBack);
        _tweenParams.Id("fbFriendsPortraitMap");

        //Tween the portraits back into the stack
        if (portraitsBorder.Length > 1)
        {
            // Frames return to 3, 6 and 9 units and faces to 14, 17 and 20 (3k+11). These equal
            // the constructor's layout when innerScale equals defaultScale.
            _facebookFriendsPortraitBorder = portraitsBorder[1];
            _tweenParams.NewProp("x", basePosition.x + 3 * GUIHelpers.defaultScale);
            _tweenParams.Prop("y", basePosition.y + 3 * GUIHelpers.defaultScale);
            HOTween.To(_facebookFriendsPortraitBorder, 0.3f, _tweenParams);
            _facebookFriendsPortraitImage = portraitsImage[1];
            _tweenParams.NewProp("x", basePosition.x + 14 * GUIHelpers.defaultScale);
            _tweenParams.Prop("y", basePosition.y + 14 * GUIHelpers.defaultScale);
            HOTween.To(_facebookFriendsPortraitImage, 0.3f, _tweenParams);
        }
        if (portraitsBorder.Length > 2)
        {
            _facebookFriendsPortraitBorder = portraitsBorder[2];
            _tweenParams.NewProp("x", basePosition.x + 6 * GUIHelpers.defaultScale);
            _tweenParams.Prop("y", basePosition.y + 6 * GUIHelpers.defaultScale);
            HOTween.To(_facebookFriendsPortraitBorder, 0.3f, _tweenParams);
            _facebookFriendsPortraitImage = portraitsImage[2];
            _tweenParams.NewProp("x", basePosition.x + 17 * GUIHelpers.defaultScale);
            _tweenParams.Prop("y", basePosition.y + 17 * GUIHelpers.defaultScale);
            HOTween.To(_facebookFriendsPortraitImage, 0.3f, _tweenParams);
        }
        if (portraitsBorder.Length > 3)
        {
            _facebookFriendsPortraitBorder = portraitsBorder[3];
            _tweenParams.NewProp("x", basePosition.x + 9 * GUIHelpers.defaultScale);
            _tweenParams.Prop("y", basePosition.y + 9 * GUIHelpers.defaultScale);
            HOTween.To(_facebookFriendsPortraitBorder, 0.3f, _tweenParams);
            _facebookFriendsPortraitImage = portraitsImage[3];
            _tweenParams.NewProp("x", basePosition.x + 20 * GUIHelpers.defaultScale);
            _tweenParams.Prop("y", basePosition.y + 20 * GUIHelpers.defaultScale);
            HOTween.To(_facebookFriendsPortraitImage, 0.3f, _tweenParams);
        }
    }

    public void Destroy()
    {
        // The tween is killed first so no running tween keeps writing to buttons that are being
        // released.
        HOTween.Kill("fbFriendsPortraitMap");
        MapSceneMapProfileImageLoader.instance.OnImageLoaded -= ImageLoaded;
        _tweenParams = null;
        _facebookFriendsPortraitBorder = null;

        // Only the frame references are cleared here; the sprites and the container children are
        // left as they are.
        for (var i = 0; i < portraitsBorder.Length; i++)
        {
            portraitsBorder[i] = null;
        }

        portraitsBorder = null;
    }
}
