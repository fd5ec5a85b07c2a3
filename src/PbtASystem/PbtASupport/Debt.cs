/*
 * Links a PayingID and a ReceivingID with an amount and a reason; stored in the debts collection
 * by ID.
 */
namespace PbtASystem.PbtASupport
{
	public class Debt
	{
		public Guid ID { get; set; } = Guid.NewGuid();
		public Guid PayingID { get; set; }
		public Guid ReceivingID { get; set; }
		public int Amount { get; set; }
		public string Reason { get; set; } = "";
	}
}
