/*
 * Guards against protobuf schema drift by checking that the field at a given number in a message
 * descriptor still has the expected name.
 */
using Google.Protobuf;
using Google.Protobuf.Reflection;
using NLog;

namespace ControllerGrpc
{
    public static class Validators
    {
        private static void VerifyDescriptorField(IMessage message, uint fieldNumber, string fieldName)
        {
            FieldDescriptor fieldDesc = message.Descriptor.FindFieldByNumber((int)fieldNumber);
            // A field number the descriptor does not have passes silently.
            if (fieldDesc == null)
            {
                return;
            }

            if (fieldDesc.Name != fieldName)
            {
                throw new ArgumentException(
                    "Protobuf file has changed: \"" +
                    fieldDesc.Name + "\" != \"" + fieldName + "\"");
            }
        }
    }
}
