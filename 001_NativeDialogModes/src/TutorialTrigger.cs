/*
 * A component that only carries a tutorial resume action and message action for other code to
 * read.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour {
	public TutorialPauseAction resumeAction;
	public TutorialMessageAction messageAction;
}
