/*
 * Holds four button states, numbered NORMAL 0 through CLICKED 3 in declared order.
 */
namespace GUIEnums 
{
	public enum ButtonState 
	{
		NORMAL,
		OVER,
		MOVED,
		CLICKED
	};
}
