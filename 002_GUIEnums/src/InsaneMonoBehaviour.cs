using UnityEngine;
using System;
using System.Collections.Generic;

using Debug=UnityEngine.Debug;

/// <summary>
/// Base for game objects: caches engine parts, scales its own delta times by a local time scale,
/// and forwards event calls to InsaneEventManager with itself as owner.
/// </summary>
public class InsaneMonoBehaviour : MonoBehaviour {

	[HideInInspector]
	private Transform __myTransform;
	
	[HideInInspector]
	public GameObject __myGameObject;
		
	[HideInInspector]
	public Rigidbody __myRigidBody;
	
	[HideInInspector]
	public Animation	__myAnimation;
	
	[HideInInspector]
	public Camera __myCamera;
	
	[HideInInspector]
	public Light __myLight;

	[HideInInspector]
	public ConstantForce __myConstantForce;
	
	[HideInInspector]
	public Renderer __myRenderer;
	
	[HideInInspector]
	public AudioSource __myAudio;
	
	[HideInInspector]
	public Collider __myCollider;
	
	[HideInInspector]
	public HingeJoint __myHingeJoint;
	
	[HideInInspector]
	public ParticleEmitter __myParticleEmitter;
	
	
	
	
	
	
	
	/* Delta Time */
	protected float myDeltaTime;
	protected float myFixedDeltaTime;
	
	/* Time Scale Stuff */
	protected float __oldMyTimeScale;
	 
	protected float __myTimeScale;
	

	
	
	
	public Transform myTransform {
		get {
			// Unity's overloaded null check is also true for a destroyed part, so the getter
			// fetches it again instead of returning a dead reference.
			if (__myTransform == null) {
				this.__myTransform = transform;
			}
			return this.__myTransform;
		}
	}
	
	/// <summary>
	/// Quick Access the attached Object
	/// </summary>
	public GameObject myGameObject {
		get {
			if (__myGameObject == null) {
				this.__myGameObject = this.gameObject;
			}
			return this.__myGameObject;
		}
	}
	
	/// <summary>
	/// Quick Access the RigidBody
	/// </summary>
	public Rigidbody myRigidBody {
		get {
			if (__myRigidBody == null) {
				this.__myRigidBody = this.rigidbody;
			}
			return this.__myRigidBody;
		}
	}
		
		
	
	/// <summary>
	/// Quick Access GameObject's Animation
	/// </summary>
	public Animation	myAnimation {
		get {
			if (__myAnimation == null) {
				this.__myAnimation = this.animation;
			}
			return this.__myAnimation;
		}
	}
	
	/// <summary>
	/// Quick Access GameObject's Camera
	/// </summary>
	public Camera	myCamera {
		get {
			if (__myCamera == null) {
				this.__myCamera = this.camera;
			}
			return this.__myCamera;
		}
	}
	
	/// <summary>
	/// Quick Access GameObject Light
	/// </summary>
	public Light myLight {
		get {
			if (__myLight == null) {
				this.__myLight = this.light;
			}
			return this.__myLight;
		}
	}

	
	
	/// <summary>
	/// Quick Access GameObject ConstantForce
	/// </summary>
	public ConstantForce myConstantForce {
		get {
			if (__myConstantForce == null) {
				this.__myConstantForce = this.constantForce;
			}
			
			return this.__myConstantForce;
		}
	}
	
	/// <summary>
	/// Quick Access GameObject Renderer
	/// </summary>
	public Renderer myRenderer {
		get {
			if (__myRenderer == null) {
				this.__myRenderer = this.renderer;
			}
			return this.__myRenderer;
		}
	}
	
	/// <summary>
	/// Quick Access GameObject AudioSource
	/// </summary>
	public AudioSource myAudio {
		get {
			if (__myAudio == null) {
				this.__myAudio = this.audio;
			}
			return this.__myAudio;
		}
	}
	
	/// <summary>
	/// Quick Access GameObject Collider
	/// </summary>
	public Collider myCollider {
		get {
			if (__myCollider == null) {
				this.__myCollider = this.collider;
			}
			return this.__myCollider;
		}
	}
	
	/// <summary>
	/// Quick Access GameObject HingeJoint
	/// </summary>
	public HingeJoint myHingeJoint {
		get {
			if (__myHingeJoint == null) {
				this.__myHingeJoint = this.hingeJoint;
			}
			return this.__myHingeJoint;
		}
	}
	
	/// <summary>
	/// Quick Access GameObject Particle Emitter
	/// </summary>
	public ParticleEmitter myParticleEmitter {
		get {
			if (__myParticleEmitter == null) {
				this.__myParticleEmitter = this.particleEmitter;
			}
			return this.__myParticleEmitter;
		}
	}
	
	
	

	
	/// <summary>
	/// Change the Object Local timeScale
	/// WARNING: this has no affect in Physics.
	/// </summary>
	public	float myTimeScale {
		get {
			return __myTimeScale;
		}
		// Both fields are written so ResumeMe returns to this value. PauseMe changes only the
		// current one.
		set {
			__myTimeScale = value;
			__oldMyTimeScale = value;
		}
	}
	
	
	
	
	/// <summary>
	/// Check if this gameobject is active.
	/// </summary>
	public	bool isActive {
		get {
			
			// Reached only if the cached object reads as null, e.g. destroyed.
			if (myGameObject == null) {
				return this.gameObject == null;
			} else {
				return myGameObject.activeSelf;
			}			
		}
	}
	
	
	
	

	
	
	
	private Dictionary<Type, UnityEngine.Object> keyReference;
	private Dictionary<Type, UnityEngine.Object> baseReference;
	
	
	public virtual void Awake() {
		// A scale of 1 makes the local deltas equal the engine's until myTimeScale is set.
		// __oldMyTimeScale starts at 1 too, so ResumeMe restores it until then.
		__myTimeScale = 1;
		__oldMyTimeScale = 1;
		// Holds the cache fields' values as they are in Awake. Writing to this dictionary later
		// does not change the fields or the myX getters.
		this.keyReference = new Dictionary<Type, UnityEngine.Object>() {
			{typeof(Transform),					__myTransform				},	
			{typeof(Rigidbody), 				__myRigidBody				},
			{typeof(Animation), 				__myAnimation				},
			{typeof(Camera), 					__myCamera					},
			{typeof(Light), 					__myLight					},
			{typeof(ConstantForce), 			__myConstantForce			},
			{typeof(Renderer), 					__myRenderer				},
			{typeof(AudioSource), 				__myAudio					},
			{typeof(Collider), 					__myCollider				},
			{typeof(HingeJoint), 				__myHingeJoint				},
			{typeof(ParticleEmitter), 			__myParticleEmitter			}
		};
		
		
		// A snapshot of the engine parts present in Awake. DestroyComponent destroys from this
		// snapshot, so a part added later through AddComponent is not in it.
		this.baseReference = new Dictionary<Type, UnityEngine.Object>() {
			{typeof(Transform),					transform					},	
			{typeof(Rigidbody), 				rigidbody					},
			{typeof(Animation), 				animation					},
			{typeof(Camera), 					camera						},
			{typeof(Light), 					light						},
			{typeof(ConstantForce), 			constantForce				},
			{typeof(Renderer), 					renderer					},
			{typeof(AudioSource), 				audio						},
			{typeof(Collider), 					collider					},
			{typeof(HingeJoint), 				hingeJoint					},
			{typeof(ParticleEmitter), 			particleEmitter				}
		};
		
		
	}

	

	/// <summary>
	/// Forwards to InsaneBufferedInstantiator. The result must be cast by the caller.
	/// </summary>
	public virtual object Instantiate(EnumPrefabs pPrefab, Vector3 pPosition, Quaternion pRotation, System.Type pType) {
		return InsaneBufferedInstantiator.Instantiate(pPrefab, pPosition, pRotation, pType);
	}
	

	
	
		
	
	
	/// <summary>
	/// Drops every event subscription owned by this object so it can be reused without getting old
	/// callbacks.
	/// </summary>
	public void Recicle() {
		RemoveAllListeners();
	}
	
	/// <summary>
	///	InsaneMonoBehaviour Update.
	/// </summary>	
	public virtual void Update() {
		// Subclasses that override Update must call base.Update first, or myDeltaTime is stale.
		// Example: deltaTime 0.02 with scale 0.5 gives 0.01.
		this.myDeltaTime = Time.deltaTime * __myTimeScale;
	}
	
	
	public virtual void FixedUpdate() {
		// Same scaling for fixed steps. Rigidbody motion itself is not scaled.
		this.myFixedDeltaTime = Time.fixedDeltaTime * __myTimeScale;
	}
	
	
	
	
	/// <summary>
	/// Set the object's local time scale to 0.
	/// WARNING: This has no affect on Physics.
	/// </summary>
	public	void PauseMe() {
		this.__myTimeScale = 0;
		// Disabling stops Update and FixedUpdate, so myDeltaTime keeps its last value and is not
		// recomputed as 0.
		this.enabled = false;
	}
	
	
	/// <summary>
	/// Restore the object's local time scale.
	/// WARNING: This has no affect on Physics.
	/// </summary>
	public	void ResumeMe() {
		// Restores the last value set through myTimeScale, not the value in use right before
		// PauseMe.
		this.__myTimeScale = this.__oldMyTimeScale;
		this.enabled = true;
	}
	
	
	
	
	
	
	/// <summary>
	/// Adds a component to the GameObject
	/// </summary>
	/// <param name='pComponent'>
	/// Component Type.
	/// </param>
	public Component AddComponent(Type pComponent) {
		
		Component newComponent = myGameObject.AddComponent(pComponent);
		
		// Keys match exact types only, so a BoxCollider or other subtype is not recorded under
		// Collider.
		if (keyReference.ContainsKey(pComponent)) {
			keyReference[pComponent] = newComponent;
		}
		
		return newComponent;
	}
	
	
	
	
	
	/// <summary>
	/// Destroyed a component of the object
	/// </summary>
	/// <param name='pComponent'>
	/// Component Type.
	/// </param>
	public void DestroyComponent(Type pComponent) {
		// Clears only the dictionary entry. The cache field used by the getter is not touched.
		if (keyReference.ContainsKey(pComponent)) {
			keyReference[pComponent] = null;
		}
		
		if (baseReference.ContainsKey(pComponent)) {
			// Destroy is deferred to the end of the frame, so the part is still reachable until
			// then.
			Destroy(baseReference[pComponent]);
		}
	}
	
	
	
	
	
	
	
	

    
    
	/// <summary>
	/// Adds an event listener.
	/// </summary>
	/// <param name='pEventType'>
	/// The event id to add listener to.
	/// </param>
	/// <param name='pCallBack'>
	/// The callback function.
	/// </param>
	public void AddEventListener (string pEventType, InsaneCallbacks.EventCallback pCallBack) {
        // The listener is stored against this object, which lets RemoveAllListeners drop it later.
        InsaneEventManager.AddEventListenerTo(pEventType, this, pCallBack);
	}
	
    
	/// <summary>
	/// Dispatchs the event.
	/// </summary>
	/// <param name='pEvent'>
	/// Event structure.
	/// </param>
	public void DispatchEvent (InsaneEvent pEvent) {
        InsaneEventManager.DispatchEvent(pEvent, this);
    }
	
    
	/// <summary>
	/// Removes the event listener.
	/// </summary>
	/// <param name='pEventType'>
	/// The event Id to remove.
	/// </param>
	/// <param name='pCallBack'>
	/// The correspondent callback function.
	/// </param>
	public void RemoveEventListener (string pEventType, InsaneCallbacks.EventCallback pCallBack) {
        InsaneEventManager.RemoveEventListenerTo(pEventType, this, pCallBack);
	}
	
    
	/// <summary>
	/// Removes all event listeners.
	/// </summary>
	public void RemoveAllListeners() {
        InsaneEventManager.RemoveListenersFor(this);
	}
    
    
    
    
	//Default Touch Callbacks
	public void BeganTouch(InsaneTouchObject pTouchObject) {}
	/// <summary>
	/// Empty by default. They are not virtual, so a subclass method with the same name hides these
	/// and does not override them.
	/// </summary>
	public void MovedTouch(InsaneTouchObject pTouchObject) {}
	public void EndedTouch(InsaneTouchObject pTouchObject) {}
	public void CanceledTouch(InsaneTouchObject pTouchObject) {}
	public void StationaryTouch(InsaneTouchObject pTouchObject) {}
	public void MovedOverTouch(InsaneTouchObject pTouchObject) {}
    
        
    
	public void ClearAudioSource(AudioSource pSource) {
 		
	}
	
	
	public void ClearAllAudioSources() {
 		
	}
	
	

}
