/*
 * Four sprite orientations valued 0 to 3; with no Flags attribute, BOTH_FLIP is its own member.
 */
namespace GUIEnums 
{
	public enum GUISpriteOrientation 
	{
		NORMAL, VERTICAL_FLIP, HORIZONTAL_FLIP, BOTH_FLIP
	};
}
