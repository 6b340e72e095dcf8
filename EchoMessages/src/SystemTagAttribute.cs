/*
 * Can be applied to properties only, and carries a SpecialInstructions string that has no setter,
 * so it is fixed at construction and is empty when none is given.
 */
using System;

namespace Echo.Messages
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SystemTagAttribute : Attribute
    {
        public string SpecialInstructions { get; }

        public SystemTagAttribute()
        {
            SpecialInstructions = string.Empty;
        }

        public SystemTagAttribute(string specialInstructions)
        {
            SpecialInstructions = specialInstructions;
        }
    }
}
