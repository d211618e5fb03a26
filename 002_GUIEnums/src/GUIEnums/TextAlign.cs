/*
 * Three text alignments valued LEFT 0, RIGHT 1, CENTER 2, so CENTER is numbered last.
 */
namespace GUIEnums 
{
	public enum TextAlign{
	LEFT,
	RIGHT,
	CENTER
	};
}
