using UnityEngine;

/// <summary>
/// Keeps a GUI sprite or animation positioned over this object's screen projection;
/// UpdateScreenPosition must be called whenever the object moves.
/// </summary>
public class GUIObjectProjection : MonoBehaviour {
  
  //**** Static Variables *****
  public static int drawLayer = 0;    // A ordem de desenho dos sprites
  
  //**** Public Variables *****
  public Vector2 spriteOffset;        // A distáncia do objeto 2D ao objeto 3D
  public Vector2 animationOffset;     // A distáncia da animação ao objeto 3D
  public GUIAnimatedSprite guiAnimation;// A referencia da animação criada
  public GUISprite guiSprite;         // A referencia do sprite criado

  //**** Private Variables *****
  private System.Action animationCompleteCallback;

  //**** MonoBehaviour Methods *****
  void Start()
  {
    // Runs after any projection made before Start, so a ProjectSprite call made before Start is
    // overwritten.
    animationOffset = spriteOffset;
  }

  //**** Projection Methods *****
  //Cria e Projeta um sprite animado móvel que acompanhe um sprite base
  public GUIAnimatedSprite ProjectAnimatedSprite(GUISheetsEnum sheet,
                                                string name,
                                                string animationName,
                                                int frameRate )
  {
    guiAnimation = GUIManager.instance.AddAnimatedSprite(sheet,name,new GUIValues(0,0,0,0));
    // The 9999 base puts animations above every static projected sprite, and the shared counter
    // gives each new projection a higher layer.
    guiAnimation.drawLayer = 9999 + drawLayer++;
    guiAnimation.frameRate = frameRate;
    guiAnimation.scale *= GUIHelpers.instance.innerScale;
    
    // How many times this animation should be played (-1 == forever).
    guiAnimation.Play(animationName, -1, 0);
    UpdateScreenPosition();
    return guiAnimation;
  }

  //Cria e Projeta um sprite estático que acompanhe um sprite base
  public GUISprite ProjectSprite(GUISheetsEnum sheet, string name)
  {
    guiSprite = GUIManager.instance.AddSprite(sheet,name);
    guiSprite.drawLayer = drawLayer++;
    // Sprite size comes from the object's world scale converted to pixels.
    guiSprite.width = transform.localScale.x * GUIHelpers.instance.worldToPixelsRatio;
    guiSprite.height = transform.localScale.y * GUIHelpers.instance.worldToPixelsRatio;
    spriteOffset = Vector2.zero;
    UpdateScreenPosition();
    return guiSprite;
  }

  // Método que atualiza a posição do Unity em relação a tela coordenada
  public void UpdateScreenPosition()
  {
    Vector3 newPosition =  Camera.main.WorldToScreenPoint(transform.position);

    // Screen space has its origin at the bottom, while GUI coordinates start at the top.
    newPosition.y = Screen.height - newPosition.y;
    
    if(guiAnimation != null)
    {
      // The animation offset is scaled by innerScale, whereas the sprite is centred and its offset
      // is used unscaled in pixels.
      guiAnimation.x = newPosition.x - animationOffset.x * GUIHelpers.instance.innerScale;
      guiAnimation.y = newPosition.y - animationOffset.y * GUIHelpers.instance.innerScale;
    }

    if(guiSprite != null)
    {
      guiSprite.x = newPosition.x - guiSprite.widthTotal*0.5f + spriteOffset.x;
      guiSprite.y = newPosition.y - guiSprite.heightTotal*0.5f + spriteOffset.y;
    }  
  }

  public void PlayAnimation(string pAnimation, int pFrameRate, System.Action pCallback)
  {
    guiAnimation.frameRate = pFrameRate;
    guiAnimation.Play(pAnimation, 0, 0);
    animationCompleteCallback = pCallback;
    // The handler removes itself when it fires, so each PlayAnimation call gets exactly one
    // completion callback.
    guiAnimation.OnAnimationComplete += AnimationCallback;
  }

  private void AnimationCallback(GUIAnimatedSprite pSender)
  {
    guiAnimation.OnAnimationComplete -= AnimationCallback;

    if(animationCompleteCallback!= null)    
      animationCompleteCallback();

  }

  public void RemoveProjection()
  {
    if(guiAnimation == null && guiSprite == null)
      Debug.LogError("FOUND");
    
    if(guiAnimation != null)
      guiAnimation.visible = false;
    
    if(guiSprite != null)
      guiSprite.visible = false;

  }

} //End Class
