/*
 * Wraps a single int as a protobuf-net contract with required field 1; the parameterless
 * constructor lets deserialization create instances.
 */
namespace Transport.Messages.Common
{
    using ProtoBuf;

    [ProtoContract]
    public class IntMessage
    {
        [ProtoMember(1, IsRequired = true)]
        public int Value { get; set; }

        public IntMessage()
        {
        }

        public IntMessage(int value)
        {
            this.Value = value;
        }
    }
}
