/*
 * Returns true only when the Guid? holds a value other than Guid.Empty; null gives false.
 */
namespace PbtASystem.PbtASupport
{
	public static class Extensions
	{
		public static bool IsNotZero(this Guid? id) => id.HasValue && id.Value != Guid.Empty;
	}
}
