/*
 * Fixed strings used by the plugin: a user PIN, plus the key and display name of a test payment
 * type.
 */
using Resto.Front.Api;

namespace TestPlugin
{
    public static class Consts
    {
        public const string IikoUserPin = "<user-pin>";

        public const string TestTypeKey = "TestPay Key";

        public const string TestTypeName = "TestPay";
    }
}
