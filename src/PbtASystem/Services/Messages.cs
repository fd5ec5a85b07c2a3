/*
 * Defines the message wire formats. The JsonDerivedType tags make System.Text.Json write "text" or
 * "roll" as a type discriminator, even for values typed as TextMessage. The same tags let it read
 * the matching class back.
 */
using System.Text.Json.Serialization;
using PbtASystem.Services.Moves;

namespace PbtASystem.Services
{
	[JsonDerivedType(typeof(TextMessage), "text")]
	[JsonDerivedType(typeof(RollMessage), "roll")]
	public class TextMessage
	{
		public string Message { get; set; } = "";
		public string SenderName { get; set; } = "";
	}

	public class RollMessage : TextMessage
	{
		public int RollValue { get; set; }
		public USMoveIDs MoveID { get; set; }
	}
}
