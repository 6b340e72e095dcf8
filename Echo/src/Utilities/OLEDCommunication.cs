using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Echo.Utilities
{
	/// <summary>
	/// Class that manages communication between EmdMessagingService and EchoOLED via the welrolorBaseKey startup key
	/// </summary>
	public class OLEDCommunication : IDisposable
	{
		/// <summary>
		/// Args to pass when sending OLED messages via the registry
		/// </summary>
		public class MessageArgs
		{
			/// <summary>
			/// The type of Message being sent
			/// </summary>
			public enum MessageType
			{
				/// <summary>
				/// No action for the OLED to take
				/// </summary>
				None = 0,
				/// <summary>
				/// Generic message
				/// </summary>
				Message = 1,
				/// <summary>
				/// Error message
				/// </summary>
				Error = 2,
				/// <summary>
				/// Message to start the rabbit connection
				/// </summary>
				StartRabbit = 3
			};

			/// <summary>
			/// The type of the Message 
			/// </summary>
			public MessageType Type;
			/// <summary>
			/// The message to pass
			/// </summary>
			public string Message;
			/// <summary>
			/// Whether to toggle the status indicator
			/// </summary>
			public bool ShowStatus;

			/// <summary>
			/// Returns an empty MessageArgs
			/// </summary>
			public static MessageArgs DefaultMessageArgs => new MessageArgs(MessageType.None, string.Empty, false);

			public MessageArgs(MessageType type, string message, bool showStatus)
			{
				Type = type;
				Message = message;
				ShowStatus = showStatus;
			}

			/// <summary>
			/// Parse MessageArgs from the registry string
			/// </summary>
			/// <param name="message">registry value</param>
			/// <returns>Parsed MessageArgs</returns>
			public static MessageArgs FromString(string message)
			{
				try
				{
					return JsonConvert.DeserializeObject<MessageArgs>(message);
				}
				catch
				{
					// Text that is not valid JSON yields a None message with empty text instead of
					// throwing to the monitor loop.
					return DefaultMessageArgs;
				}
			}

			/// <summary>
			/// Converts MessageArgs to a string
			/// ie. toString()
			/// </summary>
			/// <returns>This instance of MessageArgs serialized to a json object</returns>
			public new string ToString()
			{
				// Declared with new rather than override, so a call through an object reference
				// gets the default ToString, not this JSON.
				return JsonConvert.SerializeObject(this);
			}
		}

		/// <summary>
		/// Flags for monitoring registry changes
		/// </summary>
		[Flags]
		public enum REG_NOTIFY_CHANGE : uint
		{
			/// <summary>
			/// Notify the caller if a subkey is added or deleted.
			/// </summary>
			NAME = 1u,
			/// <summary>
			/// Notify the caller of changes to the attributes of the key,
			/// such as the security descriptor information.
			/// </summary>
			ATTRIBUTES = 2u,
			/// <summary>
			/// Notify the caller of changes to a value of the key. This can 
			/// include adding or deleting a value, or changing an existing value.
			/// </summary>
			LAST_SET = 4u,
			/// <summary>
			/// Notify the caller of changes to the security descriptor of the key.
			/// </summary>
			SECURITY = 8u
		}

		[DllImport("Advapi32.dll")]
		private static extern int RegNotifyChangeKeyValue(IntPtr hKey, bool watchSubtree, REG_NOTIFY_CHANGE notifyFilter, IntPtr hEvent, bool asynchronous);
		private bool _running;

		/// <summary>
		/// Event that is raised whenever the OLED registry startup key changes
		/// </summary>
		public event EventHandler<MessageArgs> MessageEvent;
		private RegistryKey _startupKey;

		public OLEDCommunication()
		{
			_startupKey = RegistryManagement.GetStartupKey(true);

			_running = true;
			// Monitoring runs on a pool thread, so MessageEvent handlers are raised off the
			// caller's thread.
			Task.Run(() =>
			{
				MonitorRegistry();
			});
		}

		private void MonitorRegistry()
		{
			try
			{
				var key = IntPtr.Zero;

				lock (this)
				{
					if (_startupKey != null)
					{
						var flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField;

						// From http://stackoverflow.com/questions/349032/how-can-i-get-an-intptr-representing-a-win32-registry-key-with-net-2-0
						// Win32 handles don't work directly with RegistryKey, so we need to
						// access a private property to get the raw handle.
						object val1 = typeof(RegistryKey).InvokeMember("hkey", flags, null, _startupKey, null);
						// The handle is borrowed from _startupKey, which still owns it; Dispose
						// closes that key, so the handle must not outlive it.
						key = (IntPtr)typeof(SafeHandle).InvokeMember("handle", flags, null, val1, null);
					}
				}

				// Only a nonzero handle starts the loop, so a missing startup key leaves the
				// monitor idle and raises no event.
				if (key != IntPtr.Zero)
				{
					var keepMonitoring = true;
					// _running is checked only between waits, so after Dispose the loop exits only
					// once the blocking call returns.
					while (keepMonitoring && _running)
					{
						// With asynchronous false this call blocks until a value under the key or
						// its subkeys changes. Each call reports one change only, so the loop
						// registers again every time.
						var result = RegNotifyChangeKeyValue(key, true, REG_NOTIFY_CHANGE.LAST_SET, IntPtr.Zero,
							false);
						if (result == 0)
						{
							// A missing "Message" value makes GetValue return null, so ToString
							// throws; the outer catch reports it as an Error and monitoring ends.
							var message = _startupKey.GetValue("Message").ToString();
							MessageEvent?.Invoke(this, MessageArgs.FromString(message));
						}
						else
						{
							// Any nonzero result stops the loop after one Error event, so a failed
							// wait is reported once and never retried.
							var exc = new System.ComponentModel.Win32Exception();
							if (exc != null)
							{
								var flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField;

								// Trying to fix the stack trace so we know where it comes from
								// _stackTrace is not visible by default so need to use reflection
								typeof(Exception).InvokeMember("_stackTrace", flags, null, exc, new object[] { new StackTrace(true) });
								MessageEvent?.Invoke(this, new MessageArgs(MessageArgs.MessageType.Error, exc.Message, false));
								keepMonitoring = false;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception ends the monitor for good; listeners get its text as an Error
				// message and nothing restarts it.
				MessageEvent?.Invoke(this, new MessageArgs(MessageArgs.MessageType.Error, ex.Message, false));
			}
		}

		/// <summary>
		/// Write a message to the OLED
		/// </summary>
		/// <param name="message">Message to write</param>
		public static void Write(MessageArgs message)
		{
			// Nothing is written when the startup key does not exist, for example after an
			// instance has been disposed.
			RegistryManagement.WriteStartupMessage(message.ToString());
		}

		#region IDisposable Support

		private bool disposedValue = false;

		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					_running = false;
					if (_startupKey != null)
					{
						_startupKey.Close();
						_startupKey = null;
					}
					// Disposing removes the shared key as well, so later writes from either side
					// are dropped until it is created again.
					RegistryManagement.DeleteStartupKey();
				}

				disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}
		#endregion
	}
}
