/*
 * Connects an MQTT client over WebSocket to the configured broker and topic. It publishes text and
 * roll messages as JSON and turns received ones into toasts, plus NewRoll events for rolls. All
 * callers share one connection attempt and await the same Connecting task. A new attempt starts
 * only when none exists or the last one ended disconnected.
 */
using System.Text.Json;
using Blazored.Toast.Services;
using Microsoft.Extensions.Configuration;
using MQTTnet;
using PbtASystem.Services.Moves;

namespace PbtASystem.Services
{
	public class FirebaseMessaging
	{
		private readonly IMqttClient Client = new MqttClientFactory().CreateMqttClient();
		private readonly IConfiguration Config;
		private readonly FirebaseData Data;
		private readonly IToastService Toaster;
		private readonly USMovesService Moves;
		private Task Connecting;
		private SynchronizationContext Context;

		public event EventHandler<RollMessage> NewRoll;

		public FirebaseMessaging(IConfiguration config, FirebaseData data, IToastService toaster, USMovesService moves)
		{
			Config = config;
			Data = data;
			Toaster = toaster;
			Moves = moves;
			Client.ApplicationMessageReceivedAsync += e =>
			{
				// Reads the JSON as TextMessage; the derived-type tag turns rolls into RollMessage
				// objects. When no context was captured, Received runs inline on the client's
				// callback.
				var msg = JsonSerializer.Deserialize<TextMessage>(e.ApplicationMessage.ConvertPayloadToString());
				if (Context == null) Received(msg); else Context.Post(_ => Received(msg), null);
				return Task.CompletedTask;
			};
		}

		public async Task CheckIfReConnnectionNeeded()
		{
			if (Connecting == null || (Connecting.IsCompleted && !Client.IsConnected))
			{
				// the pages' handlers of received messages run where the pages run
				Context = SynchronizationContext.Current;
				Connecting = Connect();
			}
			await Connecting;
		}

		/// <summary>
		/// Failures are caught and shown as a toast, so the task always completes normally. Publish
		/// then checks IsConnected.
		/// </summary>
		private async Task Connect()
		{
			try
			{
				var options = new MqttClientOptionsBuilder()
					.WithWebSocketServer(o => o.WithUri(Config["Mqtt:Uri"]))
					.WithKeepAlivePeriod(TimeSpan.FromSeconds(30))
					.Build();
				await Client.ConnectAsync(options);
				await Client.SubscribeAsync(new MqttClientSubscribeOptionsBuilder().WithTopicFilter(Config["Mqtt:Topic"]).Build());
			}
			catch (Exception ex)
			{
				Toaster.ShowError("No se pudo conectar con el servidor de mensajes: " + ex.Message);
			}
		}

		public Task SendMessage(RollMessage msg) => Publish(msg);

		public Task SendTestMessage() => Publish(new TextMessage { Message = "Mensaje de prueba" });

		private async Task Publish(TextMessage msg)
		{
			// SenderName is overwritten with the player character's name, which is "" when none is
			// chosen.
			msg.SenderName = Data.PlayerCharacter.Name;
			await CheckIfReConnnectionNeeded();
			// If the client is still not connected after the retry, nothing is sent.
			if (Client.IsConnected) await Client.PublishStringAsync(Config["Mqtt:Topic"], JsonSerializer.Serialize(msg));
		}

		private void Received(TextMessage msg)
		{
			if (msg is RollMessage roll)
			{
				NewRoll?.Invoke(this, roll);
				// A roll reads like "{SenderName}: Investigar = 9", with the move title looked up
				// by MoveID.
				Toaster.ShowInfo($"{roll.SenderName}: {Moves.GetMovement(roll.MoveID).Tittle} = {roll.RollValue}");
			}
			else
			{
				Toaster.ShowInfo($"{msg.SenderName}: {msg.Message}");
			}
		}
	}
}
