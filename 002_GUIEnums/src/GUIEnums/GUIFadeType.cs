/*
 * Two fade directions; IN is 0, so a default-initialised value means IN.
 */
namespace GUIEnums 
{
	public enum GUIFadeType 
	{
		IN, OUT
	};
}
