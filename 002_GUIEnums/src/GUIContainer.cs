/*
 * Groups child GUIObjects under one position so that each child's xTotal and yTotal add the
 * container's offset. It passes alpha, color and tint on to every child, marks all children for
 * update when the container itself changes, and unregisters them from GUIManager when destroyed.
 * It can also clip children by switching their sheet materials to a clipping shader whose
 * rectangle is stored in storedMask. Once usingMask is set, AddChild reapplies that stored
 * rectangle so new children are clipped too. RemoveMask and Dispose restore the shaders recorded
 * in childrenShaders.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIContainer : GUIObject
{
    private List<GUIObject> __children;
	public bool childrenChanged;
	
	public int containerLayer = 0;
		
	//shader control
	protected Shader shader;
	/// <summary>
	/// Maps each sheet material to the shader it had before the clipping shader replaced it.
	/// RemoveMask uses it to restore that shader.
	/// </summary>
	protected Dictionary<Material, Shader> childrenShaders;
	private Material _material;
	protected bool usingMask = false; 	
	
	
	//auxiliares
	protected GUIObject _guiObject;
	/// <summary>
	/// Scratch references reused across calls. Only _guiObject is written in the shown code.
	/// </summary>
	protected GUISprite _guiSprite;
	protected GUITextObject _guiTextObject;
	protected GUIButton _guiButton;
	private float _alpha;
	private Color _color;
	private Color _tint;
	
	protected int childrenLength = 0;
	
	/// <summary>
	/// Last clip rectangle as fractions of the screen: left, top, right, bottom. Vector4.zero means
	/// none was set, so AddMask() computes one from the container's bounds.
	/// </summary>
	private Vector4 storedMask;
	
	
	/// <summary>
	/// Only position is copied. Width, height and baseSize keep their defaults, so widthTotal and
	/// heightTotal stay 0 until set.
	/// </summary>
	public GUIContainer(GUIValues pScreenPosition) : base(){
		x  = pScreenPosition.x;
		xPercent  = pScreenPosition.xPercent;
		
		y  = pScreenPosition.y;
		yPercent  = pScreenPosition.yPercent;
	}
	
	
	/// <summary>
	/// Setter only. It stores the value through the base class, which flags an update, and then
	/// logs a warning.
	/// </summary>
	public new float rotation{
		set{
			base.rotation = value;
			
			Debug.LogWarning("ROTACAO NAO ESTA IMPLEMENTADA PARA CONTAINER!");
		}
	}
	
	
	//Seters e getters
	public float alpha{
		get{
			return _alpha;	
		}
		
		set{
			// Before the first child is added there is no list yet, and only the value is kept.
			if(children != null){
				for(int i = 0; i < children.Count; i++){
					// Each child's runtime type must expose a public property named alpha, because
					// GetProperty returns null otherwise and the call on it throws. The same holds
					// for color and tint below.
					children[i].GetType().GetProperty("alpha").SetValue(children[i], value, null);
				}
			}
			
			_alpha = value;
		}
	}
	
	public Color color{
		get{
			return _color;	
		}
		
		set{
			if(children != null){
				for(int i = 0; i < children.Count; i++){
					children[i].GetType().GetProperty("color").SetValue(children[i], value, null);
				}
			}
			
			_color = value;
		}
	}

	public Color tint{
		get{
			return _tint;	
		}
		
		set{
			if(children != null){
				for(int i = 0; i < children.Count; i++){
					children[i].GetType().GetProperty("tint").SetValue(children[i], value, null);
				}
			}
			
			_tint = value;
		}
	}
	
	
	public List<GUIObject> children{
		get{
			return __children;
		}
		// Keeps childrenLength equal to the count of the list just assigned, or 0 for null.
		protected set{
			__children = value;
			
			//Easy fix para bug do indexcount do container
			if(__children == null){
				childrenLength = 0;	
			}else{
				childrenLength = __children.Count;
			}
		}
	}
	
	
	public virtual void AddChild(GUIObject pChild, bool pKeepScreenPosition = false){
		if(children == null)
			children = new List<GUIObject>();
		
		// A child already in the list is not added twice; the warning is logged instead.
		if(children.IndexOf(pChild) == -1){
			children.Add(pChild);
			pChild.myContainer = this;
			// The setter above reset childrenLength to 0 when the list was created, so this counts
			// added children.
			childrenLength++;
		
			// Turns the child's absolute coordinates into container-relative ones. Example:
			// container x 100 and child x 150 give child x 50, so the child's xTotal, which adds
			// the container's x, stays 150.
			if(pKeepScreenPosition){
				pChild.x		-=	this.x;
				pChild.xPercent	-=	this.xPercent;
				pChild.y		-=	this.y;
				pChild.yPercent	-=	this.yPercent;
			}
			
			if(usingMask){
				AddMask();	
			}
		}else{
			Debug.LogWarning("Tentando adicionar \"" + pChild.name + "\" ao container \"" + name + "\" pela segunda vez." );
		}
	}
	
	public virtual void RemoveChild(GUIObject pChild){
		if(children != null){
			children.Remove(pChild);
			pChild.myContainer = null;
			childrenLength--;
		}
	}
	
	/// <summary>
	/// Children are only flagged here, not updated. Their own UpdateLoop must still run to move
	/// them.
	/// </summary>
	public override void UpdateLoop(){
		if(updateData){
			if(children != null){
				for(int i = 0; i < children.Count; i++){
					#region buttons
					// Compares the exact runtime type name, so a subclass of GUIButton takes the
					// else branch.
					if(children[i].GetType().ToString() == "GUIButton"){
						(children[i] as GUIButton).SetUpdateData();
					}
					#endregion
					else{
						children[i].updateData = true;
					}
				}
			}
			
			base.UpdateLoop();
		}

	}

	
	
	/// <summary>
	/// Each child is unregistered from GUIManager according to its exact runtime type. Types not
	/// listed, such as a nested GUIContainer, are only dropped from the list. Children keep their
	/// myContainer reference.
	/// </summary>
	public void DestroyAllChildren(){
		if(children != null){
			for(int i = 0; i < children.Count; i++){
				if(children[i] != null){
					#region loop deletion
					switch(children[i].GetType().ToString()){
						case "GUISprite":
							GUIManager.instance.RemoveSprite(children[i] as GUISprite);
						break;
						case "GUIAnimatedSprite":
							GUIManager.instance.RemoveAnimatedSprite(children[i] as GUIAnimatedSprite);
						break;
						case "GUITextObject":
							GUIManager.instance.RemoveText(children[i] as GUITextObject);
						break;
						case "GUIButton":
							GUIManager.instance.RemoveButton(children[i] as GUIButton);
						break;
						
					}
					children[i] = null;
					#endregion
				}
			}
			children.Clear();
			// Goes through the setter, so childrenLength becomes 0.
			children = null;
		}
	}
	
	//=======================================================
	#region SHADER CONTROL
	public void AddMask(GUIObject targetObject = null){
		// Example: xTotal 200, widthTotal 400 and Screen.width 800 give left 0.25 and right 0.75.
		Vector4 mask = storedMask;
		if(mask == Vector4.zero){
			mask.x = xTotal / Screen.width;
			mask.y = yTotal / Screen.height;
			mask.z = mask.x + widthTotal / Screen.width;
			mask.w = mask.y + heightTotal / Screen.height;
		}
		
		AddMask(mask, targetObject);
		
	}
	
	/// <summary>
	/// pSize is measured in pixels from the container's top-left corner.
	/// </summary>
	public void AddMask(Vector2 pSize, GUIObject targetObject = null){
		Vector4 shaderScrollArea = new Vector4();
		shaderScrollArea.x = xTotal / Screen.width;
		shaderScrollArea.y = yTotal / Screen.height;
		shaderScrollArea.z = shaderScrollArea.x + pSize.x / Screen.width;
		shaderScrollArea.w = shaderScrollArea.y + pSize.y / Screen.height;
		
		AddMask(shaderScrollArea, targetObject);
	}

	public void AddMask(GUIValues pSize, GUIObject targetObject = null){
		Vector4 shaderScrollArea = new Vector4();
		shaderScrollArea.x = xTotal / Screen.width;
		shaderScrollArea.y = yTotal / Screen.height;
		// pSize's xTotal and yTotal act as width and height: pixels plus a fraction of the screen.
		shaderScrollArea.z = shaderScrollArea.x + pSize.xTotal / Screen.width;
		shaderScrollArea.w = shaderScrollArea.y + pSize.yTotal / Screen.height;
		
		AddMask(shaderScrollArea, targetObject);
	}
	
	public void AddMask(Rect maskArea, GUIObject targetObject = null, bool convertToPercents = true){
		Vector4 newMask = new Vector4();
		
		if(convertToPercents){
			newMask.x = maskArea.x / Screen.width;
			newMask.y = maskArea.y / Screen.height;
			newMask.z = newMask.x + (maskArea.width) / Screen.width;
			newMask.w = newMask.y + (maskArea.height) / Screen.height;
			
		}else{
			// Without conversion, the Rect's width and height are taken as the right and bottom
			// edges themselves, not as sizes.
			newMask.x = maskArea.x;
			newMask.y = maskArea.y;
			newMask.z = (maskArea.width);
			newMask.w = (maskArea.height);
		}
		

		AddMask(newMask, targetObject);	
	}
	
	/// <summary>
	/// All overloads end here. usingMask is set even when only one targetObject was clipped, so
	/// later AddChild calls clip every new child.
	/// </summary>
	public void AddMask(Vector4 shaderScrollArea, GUIObject targetObject = null){
			
		storedMask = shaderScrollArea;
		
		// Kept across calls, so the shaders recorded before a reapply stay the originals.
		if(childrenShaders == null){
			childrenShaders = new Dictionary<Material, Shader>();
		}
		
		shader = Shader.Find ("Insane/ClippedUnlit");
		
		if(targetObject != null){
			SetupShader(targetObject, shaderScrollArea);
		}else
		if(children != null){
			for(int i = 0; i < children.Count; i++){
				_guiObject	= children[i];

				SetupShader(_guiObject, shaderScrollArea);
				
			}
		}
		
		usingMask = true;

	}

	
	public void RemoveMask(){
		if(children != null && childrenShaders != null){
			for(int i = 0; i < children.Count; i++){
				_guiObject	= children[i];
				
				// Looks up the original shader by material; a child's material that was never set
				// up through SetupShader (a mask on one target object) keeps its shader.
				_material = GUIManager.instance.sheets[_guiObject.sheet].manager.material;
				if(childrenShaders.ContainsKey(_material)){
					_material.shader = childrenShaders[_material];
				}
				
			}
		}
		
		usingMask = false;
	}
	
	
	protected void SetupShader(GUIObject pObj, Vector4 shaderArea){
		_material = GUIManager.instance.sheets[pObj.sheet].manager.material;
		// Several children that share one sheet also share one material, so clipping one clips all
		// objects drawn from that sheet. A material that already holds the clipped shader keeps
		// the original recorded before.
		if(_material.shader != shader){
			childrenShaders[_material] = _material.shader;
		}
		_material.shader = shader;
		
		// Passes the clip rectangle to the shader's _rect property on the shared material.
		_material.SetVector("_rect", shaderArea);
	}
	
	
	/// <summary>
	/// Needs SetupShader to have recorded this material first, since the dictionary indexer throws
	/// for a missing key.
	/// </summary>
	protected void ResetShader(GUIObject pObj){
		
		_material = GUIManager.instance.sheets[pObj.sheet].manager.material;
		_material.shader = childrenShaders[_material];
		childrenShaders[_material] = null;
	}
	
	#endregion
	//=======================================================
	
	public override void Dispose(){
		// Restores the child shaders before the base class disposes.
		RemoveMask();
		if(shader != null){
			shader = null;	
		}
		
		base.Dispose();
	}
}
