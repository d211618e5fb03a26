/*
 * Empty component base; subclasses override CustomUpdate to add behavior.
 */
using UnityEngine;

public class BaseWorldInputManager : InsaneMonoBehaviour {

	/// <summary>
	/// Unity does not call this by name; callers must invoke it.
	/// </summary>
	public virtual void CustomUpdate() {
		
	}

}
