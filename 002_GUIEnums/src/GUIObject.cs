/*
 * Base of GUI elements: each axis holds a pixel part and a screen-fraction part for position and
 * for size. Scale is kept in step with size through baseSize. Every setter raises updateData.
 * UpdateLoop then runs AdjustSize, a hook for subclasses, and AdjustPosition, which turns the
 * screen center into a world position for clientTransform through GUIManager.GUICamera.
 * clientTransform must be assigned before the first update, and baseSize before any size or scale
 * setter.
 */
using UnityEngine;

public class GUIObject{
	
	//identificacao do objeto
	public string				name;
	public GameObject			client;
	public Transform			clientTransform;
	
	//manager que gerencia este objeto
	//aponta para uma das sheets[index] do GUIManager
	public int					sheet;
	//enumerador usado para mapeamento
	public GUISheetsEnum		sheetName;

	protected int				baseDrawLayer; //SRY
	
	/// <summary>
	/// Dirty flag. UpdateLoop recomputes size and position only while it is true and clears it
	/// afterwards.
	/// </summary>
	internal bool updateData;
	
	private GUIContainer _myContainer;
	
	
	/// <summary>
	/// When true, each update of this object sets its container's childrenChanged.
	/// </summary>
	internal bool isInsideScroll;
	
	/// <summary>
	/// Extra pixels added in xTotal and yTotal, only while useFrameOffset is true.
	/// </summary>
	public Vector2 frameOffset;
	public bool useFrameOffset = false;
	
	public GUIValues screenPosition; //somente para referencia e uso de HOTMICRO; nao confiar nele!
	public GUIValues screenDimensions;  //somente para referencia e uso de HOTMICRO; nao confiar nele!
	
	protected Vector3 lastFramePos;

	public GUIEnums.GUIVisibilityGroups _visibilityGroup;
	
	public virtual GUIContainer myContainer{
		set{
			_myContainer = value;
		}
		
		get{
			return _myContainer;
		}
	}
	public virtual GUIEnums.GUIVisibilityGroups visibilityGroup{
		set{
			_visibilityGroup = value;
		}
		
		get{
			return _visibilityGroup;
		}
	}
	
	protected bool __visible = true;

	//propridades internas
	protected float __xPercent;
	protected float __x;
	
	protected float __yPercent;
	protected float __y;
	
	/// <summary>
	/// Screen-space center from the last AdjustPosition, used to move the transform by a difference
	/// instead of placing it again.
	/// </summary>
	private Vector2 lastScreenPosition;
	public bool hasLastScreenPosition;
	
	
	
	protected float __width; 
	protected float __widthPercent;
	
	protected float __height;		
	protected float __heightPercent;
	
	public GUIValues baseSize;
	
	protected float __scaleWidth;
	protected float __scaleWidthPercent;
	
	protected float __scaleHeight;
	protected float __scaleHeightPercent;
	
	private GUIValues lastScreenSize;
	
	//rotacao
	public Vector2 _rotationOffset = new Vector2(0, 0);
	
	internal Vector3 rotationPivot; //pivo de rotaca
	
	/// <summary>
	/// newRotation holds the requested angle and _rotation the one already applied. AdjustPosition
	/// rotates by their difference.
	/// </summary>
	protected float newRotation;
	protected float _rotation;
	
	
	public GUIObject(){
		
	}
	
	
		
	public virtual float x{
		set{
			__x = value;
			updateData = true;
		}
		
		get{
			return __x;
		}
	}
	public virtual float y{
		set{
			__y = value;
			updateData = true;
		}
		
		get{
			return __y;
		}
	}
	
	public virtual float xPercent{
		set{
			__xPercent = value;
			updateData = true;
		}
		
		get{
			return __xPercent;
		}
	}
	public virtual float yPercent{
		set{
			__yPercent = value;
			updateData = true;
		}
		
		get{
			return __yPercent;
		}
	}
	
	//width
	public virtual float width{
		// Scale is derived from baseSize. Example: baseSize.x 64 and width 128 give __scaleWidth
		// 2. With a zero baseSize, the float division gives infinity or NaN.
		set{
			__width = value;
			__scaleWidth = __width / baseSize.x;
			updateData = true;
		}
		
		get{
			return __width;
		}
	}
	public virtual float height{
		set{
			__height = value;
			__scaleHeight = __height / baseSize.y;
			updateData = true;
		}
		
		get{
			return __height;
		}
	}
	public virtual float widthPercent{
		set{
			__widthPercent = value;
			__scaleWidthPercent = __widthPercent / baseSize.xPercent;
			updateData = true;
		}
		
		get{
			return __widthPercent;
		}
	}
	public virtual float heightPercent{
		set{
			__heightPercent = value;
			__scaleHeightPercent = __heightPercent / baseSize.yPercent;
			updateData = true;
		}
		
		get{
			return __heightPercent;
		}
	}
	/// <summary>
	/// Sets both axes, but reading it returns only scaleWidth.
	/// </summary>
	public virtual float scale{
		set{
			scaleWidth	=	value;
			scaleHeight	=	value;
		}
		
		get{
			return scaleWidth;
		}
	}
	public virtual float scaleWidth{
		set{
			__scaleWidth = value;
			// Passes through the width setter, which computes the same scale again from the new
			// width.
			width = baseSize.x  * __scaleWidth;
		}
		
		get{
			return __scaleWidth;
		}
	}
	
	public virtual float scaleWidthPercent{
		set{
			__scaleWidthPercent = value;
			widthPercent = baseSize.xPercent * __scaleWidthPercent;
		}
		
		get{
			return __scaleWidthPercent;
		}
	}
	
	public virtual float scaleHeight{
		set{
			__scaleHeight = value;
			height = baseSize.y  * __scaleHeight;
		}
		
		get{
			return __scaleHeight;
		}
	}
	
	public virtual float scaleHeightPercent{
		set{
			__scaleHeightPercent = value;
			heightPercent = baseSize.yPercent * __scaleHeightPercent;
		}
		
		get{
			return __scaleHeightPercent;
		}
	}
	
	public virtual Vector2 rotationOffset{
		set{
			_rotationOffset = value;
		}
		
		get{
			return _rotationOffset;
		}	
	}
	
	public virtual float rotation{
		set{
			newRotation = value;
			updateData = true;
		}
		
		get{
			return _rotation;
		}
	}
	
	//ALTA PUTARIA -> Facility
	public float xTotal{
		get{
	
			if(this.myContainer == null){
				if(useFrameOffset == true){
					return ( xPercent * Screen.width + x + frameOffset.x);
				}else{
					return ( xPercent * Screen.width + x );
				}
				
			}else{
				if(useFrameOffset == true){
					if(this.myContainer.useFrameOffset == true){
						return ( xPercent * Screen.width + x + frameOffset.x + (this.myContainer.xPercent * Screen.width + this.myContainer.x + this.myContainer.frameOffset.x));
					}else{
						return ( xPercent * Screen.width + x + frameOffset.x + (this.myContainer.xPercent * Screen.width + this.myContainer.x));
					}
				}else{
					if(this.myContainer.useFrameOffset == true){
						return ( xPercent * Screen.width + x + (this.myContainer.xPercent * Screen.width + this.myContainer.x + this.myContainer.frameOffset.x));
					}else{
						return ( xPercent * Screen.width + x + (this.myContainer.xPercent * Screen.width + this.myContainer.x));
					}
				}

			}
		}
	}
	
	//ALTA PUTARIA -> Facility
	public float yTotal{
		get{
			if(this.myContainer == null){
				if(useFrameOffset == true){
					return ( yPercent * Screen.height + y + frameOffset.y);	
				}else{
					return ( yPercent * Screen.height + y);	
				}
			}else{
				if(useFrameOffset == true){
					if(this.myContainer.useFrameOffset == true){
						return ( yPercent * Screen.height + y + frameOffset.y + (this.myContainer.yPercent * Screen.height + this.myContainer.y + this.myContainer.frameOffset.y));	
					}else{
						return ( yPercent * Screen.height + y + frameOffset.y +  (this.myContainer.yPercent * Screen.height + this.myContainer.y));
					}
				}else{
					if(this.myContainer.useFrameOffset == true){
						return ( yPercent * Screen.height + y + (this.myContainer.yPercent * Screen.height + this.myContainer.y + this.myContainer.frameOffset.y));	
					}else{
						return ( yPercent * Screen.height + y + (this.myContainer.yPercent * Screen.height + this.myContainer.y));
					}
				}	
			}
		}
	}
	
	/// <summary>
	/// Size does not include any container contribution.
	/// </summary>
	public float heightTotal{
		get{
			
			return ( heightPercent * Screen.height + height);	
		}
	}
	
	public float widthTotal{
		get{
			return ( widthPercent * Screen.width + width);
		}
	}
	
	
	/// <summary>
	/// Clearing hasLastScreenPosition makes the next AdjustPosition place the transform from
	/// scratch instead of moving it by a difference.
	/// </summary>
	public void RenewPosition(){
		hasLastScreenPosition = false;
		updateData = true;
	}
	
	/// <summary>
	/// The pivot is the top-left corner plus rotationOffset. Y is flipped because yTotal counts
	/// from the top, while Unity screen points count from the bottom.
	/// </summary>
	protected virtual Vector3  GetRotationPivot(){
		
		Vector2 r_centerRect = new Vector2(xTotal + rotationOffset.x, Screen.height - yTotal - rotationOffset.y);
		rotationPivot = GUIManager.GUICamera.ScreenToWorldPoint(new Vector3(r_centerRect.x, r_centerRect.y, clientTransform.localPosition.z));		
		
		return rotationPivot;
	}
	
	
	//funcao principal de gerenciamento do objeto
	internal void AdjustPosition(){
		
		// Center in Unity screen space. Example: yTotal 100, heightTotal 50 and Screen.height 600
		// give y 475.
		Vector2 r_centerRect = new Vector2(	xTotal + widthTotal * 0.5f,
											Screen.height - yTotal - heightTotal * 0.5f);
		
		
		if(!hasLastScreenPosition){
			clientTransform.position = GUIManager.GUICamera.ScreenToWorldPoint(new Vector3(r_centerRect.x, r_centerRect.y, clientTransform.localPosition.z)); 
		}else{
			// Moves by the pixel change since the last frame, scaled per axis by
			// GUIManager.instance.pxSize.
			clientTransform.position = clientTransform.position + 
				new Vector3((r_centerRect.x - lastScreenPosition.x) * (GUIManager.instance.pxSize.x), 
							(r_centerRect.y - lastScreenPosition.y) * GUIManager.instance.pxSize.y, 
							0); 
		}
		// Rotates only by the change since the last call, so an unchanged rotation adds nothing.
		clientTransform.RotateAround(GetRotationPivot(), Vector3.forward, newRotation-_rotation);
		
		_rotation = newRotation;
		
		lastFramePos = clientTransform.localPosition;
		lastScreenPosition = r_centerRect;
		
		hasLastScreenPosition = true;
		
	}
	
	public virtual void UpdateLoop(){
		
		if(updateData){

			// Size comes before position because the center uses widthTotal and heightTotal.
			AdjustSize();
			
			
			AdjustPosition();
			
			updateData = false;
			
			if(myContainer != null && isInsideScroll){
				myContainer.childrenChanged = true;
			}
			
			// The snapshot objects are created on the first update and overwritten in place after
			// that.
			if(screenPosition != null){
				screenPosition.xPercent = xPercent;
				screenPosition.x = __x;
				screenPosition.yPercent = yPercent;
				screenPosition.y = __y;
				
				screenDimensions.xPercent = widthPercent;
				screenDimensions.x = width;
				screenDimensions.yPercent = heightPercent;
				screenDimensions.y = height;
			}else{
				screenPosition = new GUIValues(xPercent, __x, yPercent, __y);
				screenDimensions = new GUIValues(widthPercent, width, heightPercent, height);
			}
		}
	}
	public virtual void ForceUpdateLoop(){
		updateData = true;
		UpdateLoop();
	}
	
	/// <summary>
	/// Empty hook that subclasses override to resize before positioning.
	/// </summary>
	public virtual void AdjustSize(){}
	
	public virtual void Dispose(){}
}
