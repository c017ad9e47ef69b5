namespace Elrevia.Delphi
{
	/// <summary>
	/// Interface for free notification
	/// </summary>
	public interface IFreeNotify
	{
		/// <summary>
		/// Called before the instance is freed, so it can drop its references first.
		/// </summary>
		void BeforeFree();
	}
}
