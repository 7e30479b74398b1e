/*
 * Sample payload of a string, a Guid and a bool, shaped for JSON caching.
 */
using System;

namespace TestPlugin.App.Models
{
    public class TestCacheObject
    {
        public string StringValue { get; set; }

        public Guid GuidValue { get; set; }

        public bool BoolValue { get; set; }
    }
}
