/*
 * A field attribute that carries no data and derives from Unity's PropertyAttribute.
 */
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute
{
    public EnumFlagsAttribute()
    {

    }
}
