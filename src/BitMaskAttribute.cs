/*
 * Unity property attribute that keeps the Type given to its constructor in propType.
 */
using UnityEngine;
using System;

public class BitMaskAttribute : PropertyAttribute
{
    public Type propType;

    public BitMaskAttribute(Type aType)
    {
        propType = aType;
    }
}
