/*
 * Holds one advance checkbox as PlayerSheet rebuilds it: its index in the text array, its text and
 * its mark.
 */
namespace PbtASystem.PbtASupport
{
	public class Advance
	{
		public int ID { get; set; }
		public bool IsUsed { get; set; }
		public string Text { get; set; } = "";
	}
}
