/*
 * Holds one node's type, index, configuration, status and inputs. The constructor chooses a
 * concrete config or status class from the node type and re-parses the loosely typed values into
 * it. Each value is turned into a string with Convert.ToString, then deserialized as JSON into
 * that class. Types without a case keep both values exactly as passed in.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Echo.Messages.Enums;

namespace Echo.Messages
{
    public class NodeObject
    {
        [JsonConverter(typeof(TolerantEnumConverter))]
        public NodeType Type { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// After construction this holds the typed config object for types that have a config case,
        /// the raw value for unmatched types, and null for HDMI_ENCODER.
        /// </summary>
        public dynamic Configuration { get; set; }

        public dynamic Status { get; set; }

        public List<NodeInput> Inputs { get; set; }

        public NodeObject(NodeType type, int index, dynamic configuration, dynamic status,
            List<NodeInput> inputs)
        {
            Type = type;
            Index = index;

            // Only GPIO, HDMI_DECODER and FRAME_BUFFER set both Configuration and Status here; the
            // other listed types set just one, so the other property stays null.
            switch (Type)
            {
                case NodeType.ANALOG_AUDIO_INPUT_OUTPUT:
                    // The value's text form must be valid JSON for the target class, or
                    // DeserializeObject fails and the constructor throws.
                    Configuration = JsonConvert.DeserializeObject<AnalogAudioInputOutputNodeConfig>(Convert.ToString(configuration));
                    break;

                case NodeType.ANALOG_AUDIO_OUTPUT:
                    Configuration = JsonConvert.DeserializeObject<AnalogAudioOutputNodeConfig>(Convert.ToString(configuration));
                    break;
                        
                case NodeType.BUTTON:
                    Configuration = JsonConvert.DeserializeObject<ButtonNodeConfig>(Convert.ToString(configuration));
                    break;

                case NodeType.GPIO:
                    Configuration = JsonConvert.DeserializeObject<GpioNodeConfig>(Convert.ToString(configuration));
                    Status = JsonConvert.DeserializeObject<GpioNodeStatus>(Convert.ToString(status));
                    break;

                case NodeType.HDMI_DECODER:
                    Configuration = JsonConvert.DeserializeObject<HdmiDecoderNodeConfig>(Convert.ToString(configuration));
                    Status = JsonConvert.DeserializeObject<HdmiDecoderNodeStatus>(Convert.ToString(status));
                    break;
                                        
                case NodeType.HDMI_ENCODER:
                    // HDMI_ENCODER parses only the status, so any configuration passed in is
                    // dropped.
                    Status = JsonConvert.DeserializeObject<HdmiEncoderNodeStatus>(Convert.ToString(status));
                    break;

                case NodeType.I2S_AUDIO_INPUT:
                    Configuration = JsonConvert.DeserializeObject<I2SAudioInputConfig>(Convert.ToString(configuration));
                    break;

                case NodeType.LED:
                    Configuration = JsonConvert.DeserializeObject<LedNodeConfig>(Convert.ToString(configuration));
                    break;
                    
                case NodeType.UART:
                    Configuration = JsonConvert.DeserializeObject<UartNodeConfig>(Convert.ToString(configuration));
                    break;
                    
                case NodeType.FRAME_BUFFER:
                    Configuration = JsonConvert.DeserializeObject<FrameBufferNodeConfig>(Convert.ToString(configuration));
                    Status = JsonConvert.DeserializeObject<FrameBufferNodeStatus>(Convert.ToString(status));
                    break;

                case NodeType.COLOR_GENERATOR:
                    Configuration = JsonConvert.DeserializeObject<ColorGeneratorNodeConfig>(Convert.ToString(configuration));
                    break;
                // Unlisted types store the arguments unchanged, so callers must handle their
                // original dynamic form.
                default:
                    Configuration = configuration;
                    Status = status;
                    break;
            }

            // The caller's list reference is kept, so later changes to that list appear here too.
            Inputs = inputs;
        }
    }
}
