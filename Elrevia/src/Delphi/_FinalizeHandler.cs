/*
 * Declares a delegate type that takes no arguments and returns nothing.
 */
namespace Elrevia.Delphi
{
	public delegate void _FinalizeHandler();
}
