/*
 * Unity property attribute holding a Type, passed in its constructor, for code that reads it.
 */
using System;
using UnityEngine;

namespace RenriLia.Miscellaneous.Attributes
{
    public class BitMaskAttribute : PropertyAttribute
    {
        public Type propType;
        public BitMaskAttribute(Type aType)
        {
            propType = aType;
        }
    }
}
