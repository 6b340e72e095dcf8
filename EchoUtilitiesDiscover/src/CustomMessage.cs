/*
 * Turns message objects into bytes with BinaryFormatter and back again. When reading, a binder
 * limits which types the byte stream may name. Serializing writes the message's whole object graph
 * into a memory stream. Deserializing copies the bytes into a stream, rewinds it and casts the
 * result to the caller's type. The constructor sets the kind to None, and subclasses set it
 * through the protected setter.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Echo.Utilities.Discover
{
    /// <summary>
    /// Base class of custom message objects allow for message serialization/deserialization
    /// Inherit from this class to define your own custom messages!
    /// </summary>
    [Serializable]
    public class CustomMessage
    {
        #region Constants

        public const string VENDOR_CLASS_IDENTIFIER = "Zenrolio Digital";

        #endregion

        #region Properties

        public string Company { get; private set; }

        public string Product { get; private set; }
        #endregion

        #region Enums
        [Serializable]
        public enum MessageType
        {
            /// <summary>
            /// None is -1 and marks a message whose kind no subclass has set, so DiscoverMessage is
            /// 0 and DiscoverResponse is 1.
            /// </summary>
            None = -1,
            DiscoverMessage,
            DiscoverResponse
        }
        #endregion

        public MessageType Type { get; protected set; }

        #region Constructors

        public CustomMessage(string company, string product)
        {
            Company = company;
            Product = product;
            Type = MessageType.None;
        }

        public static byte[] CustomMessageToByteArray(CustomMessage customMessage)
        {
            BinaryFormatter formatter = new BinaryFormatter();

            using (MemoryStream memoryStream = new MemoryStream())
            {
                formatter.Serialize(memoryStream, customMessage);

                return memoryStream.ToArray();
            }
        }

        public static T ByteArrayToCustomMessage<T>(byte[] customMessage)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new MessageTypesBinder();
            using (MemoryStream memoryStream = new MemoryStream())
            {
                memoryStream.Write(customMessage, 0, customMessage.Length);
                // Write leaves the position at the end of the stream, so without this rewind
                // Deserialize would find no data to read.
                memoryStream.Seek(0, SeekOrigin.Begin);
                // If the bytes hold a different type than T, the cast throws InvalidCastException.
                return (T)formatter.Deserialize(memoryStream);
            }
        }
        #endregion

        /// <summary>
        /// A received message may name only the types of the discovery messages and of the messages
        /// they carry, and the framework's plain values and generic collections of those.
        /// </summary>
        private sealed class MessageTypesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // If the name can't be resolved, GetType returns null, and that is rejected like
                // any type that is not allowed.
                Type type = System.Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsMessageType(type))
                {
                    throw new SerializationException("Not a discovery message type: " + typeName);
                }
                return type;
            }

            private static bool IsMessageType(Type type)
            {
                if (type.IsArray)
                {
                    // An array is judged by its element type, so string[] passes and nested arrays
                    // recurse.
                    return IsMessageType(type.GetElementType());
                }
                // A generic type needs every type argument to pass, so List<int> clears this check
                // and is then judged by its own assembly below.
                if (type.IsGenericType && !type.GetGenericArguments().All(IsMessageType))
                {
                    return false;
                }
                if (type.Assembly == typeof(CustomMessage).Assembly || type.Assembly == typeof(Echo.Messages.Interprocess.ControllerInfo).Assembly)
                {
                    return true;
                }
                // From the core library, only primitives, enums, string, DateTime and
                // System.Collections.Generic types pass, so Guid or decimal would be rejected.
                return type.Assembly == typeof(object).Assembly &&
                    (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime) || type.Namespace == "System.Collections.Generic");
            }
        }
    }
}
