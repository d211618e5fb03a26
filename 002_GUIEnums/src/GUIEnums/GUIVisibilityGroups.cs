/*
 * Visibility groups start with DEFAULT at 0, and each GROUPn has value n, up to GROUP20.
 */
namespace GUIEnums {
	public enum GUIVisibilityGroups 
	{
		DEFAULT = 0, 
		GROUP1, 
		GROUP2, 
		GROUP3, 
		GROUP4, 
		GROUP5, 
		GROUP6, 
		GROUP7, 
		GROUP8, 
		GROUP9, 
		GROUP10, 
		GROUP11, 
		GROUP12,
		GROUP13,
		GROUP14,
		GROUP15,
		GROUP16,
		GROUP17,
		GROUP18,
		GROUP19, 
		GROUP20
	};
}
