/*
 * Describes a titled clock with nine event texts and a Value.
 */
namespace PbtASystem.PbtASupport
{
	public class Clock
	{
		public Guid ID { get; set; } = Guid.NewGuid();
		public string Title { get; set; } = "";
		public string Event1 { get; set; } = "";
		public string Event2 { get; set; } = "";
		public string Event3 { get; set; } = "";
		public string Event4 { get; set; } = "";
		public string Event5 { get; set; } = "";
		public string Event6 { get; set; } = "";
		public string Event7 { get; set; } = "";
		public string Event8 { get; set; } = "";
		public string Event9 { get; set; } = "";
		/// <summary>
		/// Value is a plain int; nothing here holds it to the count of events.
		/// </summary>
		public int Value { get; set; }
	}
}
