/*
 * Lists eight callback kinds, numbered BEGAN 0 through CLICK 7 in declared order.
 */
namespace GUIEnums 
{
	public enum CallbackType 
	{
		BEGAN, STATIONARY, MOVED, ENDED, CANCELED, ROLL_OVER, ROLL_OUT, CLICK
	};
}
