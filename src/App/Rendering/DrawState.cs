/*
 * Names three ways a border line sits on a shape's edge.
 */
namespace App.Rendering
{
	internal enum DrawState
	{
		Center,
		Inside,
		Outside
	}
}
