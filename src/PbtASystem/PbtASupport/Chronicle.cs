/*
 * Describes the campaign document, stored under its Name in the chronicles collection with its
 * clocks.
 */
namespace PbtASystem.PbtASupport
{
	public class Chronicle
	{
		public string Name { get; set; } = "";
		public string MasterPlayerID { get; set; } = "";
		public List<Clock> Clocks { get; set; } = new();
	}
}
