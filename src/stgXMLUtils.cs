/*
 * Static helpers that store Unity values as string attributes on an XmlElement and read them back.
 * Scalars go under the given name, while Rect, Color, Vector2 and RectOffset use one attribute per
 * component, named by appending a suffix such as "_x" or "_RectX". Writers do nothing when the
 * element is null. Readers differ: some reset the target to a default, some leave it unchanged,
 * and those without a presence check pass the empty string from GetAttribute to Parse, which
 * throws. Numbers are written with ToString and read with Parse, both in the current culture, so a
 * value reads back when both steps run under the same culture settings.
 */
using System;
using System.Xml;
using UnityEngine;

public class stgXMLUtils
{

    public stgXMLUtils() { }

    #region Utils

    public static void WriteRectToXMLNode(XmlElement aElement, Rect aRect)
    {
        if (aElement == null)
        {
            return;
        }


        // The attribute names here are fixed, so an element holds only one rect this way;
        // WriteRect adds a name prefix instead.
        aElement.SetAttribute("RectX", aRect.x.ToString());
        aElement.SetAttribute("RectY", aRect.y.ToString());
        aElement.SetAttribute("RectWidth", aRect.width.ToString());
        aElement.SetAttribute("RectHeight", aRect.height.ToString());
    }

    public static void ReadRectToXMLNode(XmlElement aElement, out Rect aOutRect)
    {
        // A null element yields an all-zero rect; a present element must carry all four
        // attributes, since float.Parse throws on the empty string GetAttribute returns for a
        // missing one.
        Rect rcGetRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
        if (aElement != null)
        {
            rcGetRect.x = float.Parse(aElement.GetAttribute("RectX"));
            rcGetRect.y = float.Parse(aElement.GetAttribute("RectY"));
            rcGetRect.width = float.Parse(aElement.GetAttribute("RectWidth"));
            rcGetRect.height = float.Parse(aElement.GetAttribute("RectHeight"));
        }

        aOutRect = rcGetRect;
    }

    public static void ReadRectToXMLNodePadding0(string aName, XmlElement aElement, out Rect aOutRect)
    {
        Rect rcGetRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
        if (aElement != null)
        {
            string str = aElement.GetAttribute(aName);
            // The attribute holds "xMin,xMax,yMin,yMax"; with fewer than four parts the zero rect
            // is returned, and parts past the fourth are ignored.
            string[] rcs = str.Split(',');
            if( rcs.Length > 3 )
            {
                // Order matters because each min or max setter keeps the opposite edge fixed: for
                // "1,5,2,8" the steps give x 1 width -1, then width 4, then y 2 height -2, then
                // height 6.
                rcGetRect.xMin = float.Parse(rcs[0]);
                rcGetRect.xMax = float.Parse(rcs[1]);
                rcGetRect.yMin = float.Parse(rcs[2]);
                rcGetRect.yMax = float.Parse(rcs[3]);
            }
        }

        aOutRect = rcGetRect;
    }

    public static void WriteColorToXMLNode(XmlElement aElement, Color aCol)
    {
        if (aElement == null)
        {
            return;
        }

        aElement.SetAttribute("ColorR", aCol.r.ToString());
        aElement.SetAttribute("ColorG", aCol.g.ToString());
        aElement.SetAttribute("ColorB", aCol.b.ToString());
        aElement.SetAttribute("ColorA", aCol.a.ToString());
    }

    public static void ReadColorToXMLNode(XmlElement aElement, out Color aOutCol)
    {
        if (aElement != null)
        {
            // Assigning all four components of the out struct counts as definite assignment, so
            // the struct needs no earlier initialisation.
            aOutCol.r = float.Parse(aElement.GetAttribute("ColorR"));
            aOutCol.g = float.Parse(aElement.GetAttribute("ColorG"));
            aOutCol.b = float.Parse(aElement.GetAttribute("ColorB"));
            aOutCol.a = float.Parse(aElement.GetAttribute("ColorA"));
        }
        else
        {
            // A null element gives white, whereas ReadColor leaves its ref argument unchanged in
            // that case.
            aOutCol = Color.white;
        }
    }

    public static void WriteColor(string aName, XmlElement aElement, Color aCol)
    {
        if (aElement == null)
        {
            return;
        }

        // The name prefix lets several colors share one element, e.g. "Back_ColorR" next to
        // "Text_ColorR".
        aElement.SetAttribute(aName + "_ColorR", aCol.r.ToString());
        aElement.SetAttribute(aName + "_ColorG", aCol.g.ToString());
        aElement.SetAttribute(aName + "_ColorB", aCol.b.ToString());
        aElement.SetAttribute(aName + "_ColorA", aCol.a.ToString());
    }

    public static void ReadColor(string aName, XmlElement aElement, ref Color aOutCol)
    {
        if (aElement == null)
        {
            return;
        }

        // There is no presence check, so all four component attributes must exist and parse.
        aOutCol.r = float.Parse(aElement.GetAttribute(aName + "_ColorR"));
        aOutCol.g = float.Parse(aElement.GetAttribute(aName + "_ColorG"));
        aOutCol.b = float.Parse(aElement.GetAttribute(aName + "_ColorB"));
        aOutCol.a = float.Parse(aElement.GetAttribute(aName + "_ColorA"));
    }

    public static void WriteGUISkin(string aName, XmlElement aElement, GUISkin aValue)
    {
    }

    public static void ReadGUISkin(string aName, XmlElement aElement, ref GUISkin aValue)
    {
    }

    public static void WriteTexture2D(string aName, XmlElement aElement, Texture2D aValue)
    {
    }

    public static void ReadTexture2D(string aName, XmlElement aElement, ref Texture2D aValue)
    {
    }

    public static void WriteAudioClip(string aName, XmlElement aElement, AudioClip aValue)
    {
    }

    public static void ReadAudioClip(string aName, XmlElement aElement, ref AudioClip aValue)
    {
    }

    public static void WriteMaterial(string aName, XmlElement aElement, Material aValue)
    {
    }

    public static void ReadMaterial(string aName, XmlElement aElement, ref Material aValue)
    {
    }

    public static void WriteRect(string aName, XmlElement aElement, Rect aRect)
    {
        if (aElement == null)
        {
            return;
        }

        // Attributes are named aName plus _RectX, _RectY, _RectWidth and _RectHeight, which are
        // the names ReadRect parses.
        aElement.SetAttribute(aName + "_RectX", aRect.x.ToString());
        aElement.SetAttribute(aName + "_RectY", aRect.y.ToString());
        aElement.SetAttribute(aName + "_RectWidth", aRect.width.ToString());
        aElement.SetAttribute(aName + "_RectHeight", aRect.height.ToString());
    }

    public static void ReadRect(string aName, XmlElement aElement, ref Rect aOutRect)
    {
        if (aElement == null)
        {
            return;
        }

        // A null element leaves aOutRect unchanged; otherwise all four attributes must exist,
        // because a missing one reaches float.Parse as an empty string.
        aOutRect.x = float.Parse(aElement.GetAttribute(aName + "_RectX"));
        aOutRect.y = float.Parse(aElement.GetAttribute(aName + "_RectY"));
        aOutRect.width = float.Parse(aElement.GetAttribute(aName + "_RectWidth"));
        aOutRect.height = float.Parse(aElement.GetAttribute(aName + "_RectHeight"));
    }

    #region Basic Type

    /// <summary>
    /// bool
    /// </summary>
    /// <param name="aName"></param>
    /// <param name="aElement"></param>
    /// <param name="aValue"></param>
    public static void WriteBool(string aName, XmlElement aElement, bool aValue)
    {
        if (aElement == null)
        {
            return;
        }

        // bool.ToString writes "True" or "False", which bool.Parse in ReadBool accepts regardless
        // of case.
        aElement.SetAttribute(aName, aValue.ToString());
    }

    /// <summary>
    /// bool
    /// </summary>
    /// <param name="aName"></param>
    /// <param name="aElement"></param>
    /// <param name="aValue"></param>
    public static void ReadBool(string aName, XmlElement aElement, ref bool aValue)
    {
        // A null element leaves aValue as it was; otherwise a missing attribute resets it to
        // false, and text other than true or false throws.
        if (aElement == null)
        {
            return;
        }

        aValue = false;
        if (aElement.HasAttribute(aName))
        {
            aValue = bool.Parse(aElement.GetAttribute(aName));
        }
    }

    /// <summary>
    /// string
    /// </summary>
    /// <param name="aName"></param>
    /// <param name="aElement"></param>
    /// <param name="aValue"></param>
    public static void WriteString(string aName, XmlElement aElement, string aValue)
    {
        if (aElement == null)
        {
            return;
        }

        aElement.SetAttribute(aName, aValue);
    }

    /// <summary>
    /// string
    /// </summary>
    /// <param name="aName"></param>
    /// <param name="aElement"></param>
    /// <param name="aValue"></param>
    public static void ReadString(string aName, XmlElement aElement, ref string aValue)
    {
        // Unlike the other ref readers, the value is cleared before the null check, so a null
        // element also yields an empty string.
        aValue = string.Empty;

        if (aElement == null)
        {
            return;
        }

        if (aElement.HasAttribute(aName))
        {
            aValue = aElement.GetAttribute(aName);
        }
    }
    /// <summary>
    /// Gives the same result as the ref overload but returns it directly, with an empty string for
    /// a null element or a missing attribute.
    /// </summary>
    public static string ReadString(string aName, XmlElement aElement)
    {
        if (aElement == null)
        {
            return string.Empty;
        }

        if (aElement.HasAttribute(aName))
        {
            return aElement.GetAttribute(aName);
        }

        return string.Empty;
    }


    /// <summary>
    /// float
    /// </summary>
    /// <param name="aName"></param>
    /// <param name="aElement"></param>
    /// <param name="aValue"></param>
    public static void WriteFloat(string aName, XmlElement aElement, float aValue)
    {
        if (aElement == null)
        {
            return;
        }

        // ToString uses the current culture, so the decimal separator may be a comma; ReadFloat
        // reads it back only under the same culture.
        aElement.SetAttribute(aName, aValue.ToString());
    }

    /// <summary>
    /// float
    /// </summary>
    /// <param name="aName"></param>
    /// <param name="aElement"></param>
    /// <param name="aValue"></param>
    public static void ReadFloat(string aName, XmlElement aElement, ref float aValue)
    {
        if (aElement == null)
        {
            return;
        }

        // A missing attribute gives 0, but one that is present with non-numeric text makes
        // float.Parse throw.
        aValue = 0;
        if (aElement.HasAttribute(aName))
        {
            aValue = float.Parse(aElement.GetAttribute(aName));
        }
    }

    /// <summary>
    /// int
    /// </summary>
    /// <param name="aName"></param>
    /// <param name="aElement"></param>
    /// <param name="aValue"></param>
    public static void WriteInt(string aName, XmlElement aElement, int aValue)
    {
        if (aElement == null)
        {
            return;
        }

        aElement.SetAttribute(aName, aValue.ToString());
    }

    /// <summary>
    /// int
    /// </summary>
    /// <param name="aName"></param>
    /// <param name="aElement"></param>
    /// <param name="aValue"></param>
    public static void ReadInt(string aName, XmlElement aElement, ref int aValue)
    {
        if (aElement == null)
        {
            return;
        }

        aValue = 0;

        if (aElement.HasAttribute(aName))
        {
            // int.Parse rejects fractional text such as "1.5", so a value written by WriteFloat
            // cannot be read back here.
            aValue = int.Parse(aElement.GetAttribute(aName));
        }
    }
    public static int ReadInt(string aName, XmlElement aElement)
    {
        if (aElement == null)
        {
            return 0;
        }

        if (aElement.HasAttribute(aName))
        {
            // Returns 0 when the element is null or the attribute is missing, and throws for text
            // that is not an integer.
            return int.Parse(aElement.GetAttribute(aName));
        }
        return 0;
    }





    /// <summary>
    /// Vector2
    /// </summary>
    /// <param name="aName"></param>
    /// <param name="aElement"></param>
    /// <param name="aValue"></param>
    public static void WriteVector2(string aName, XmlElement aElement, Vector2 aValue)
    {
        if (aElement == null)
        {
            return;
        }

        aElement.SetAttribute(aName + "_x", aValue.x.ToString());
        aElement.SetAttribute(aName + "_y", aValue.y.ToString());
    }

    /// <summary>
    /// Vector2
    /// </summary>
    /// <param name="aName"></param>
    /// <param name="aElement"></param>
    /// <param name="aValue"></param>
    public static void ReadVector2(string aName, XmlElement aElement, ref Vector2 aValue)
    {
        if (aElement == null)
        {
            return;
        }

        // Each component is checked separately, so a missing "_y" keeps y at 0 while x is still
        // read.
        aValue = Vector2.zero;
        if (aElement.HasAttribute(aName + "_x"))
        {
            aValue.x = float.Parse(aElement.GetAttribute(aName + "_x"));
        }
        if (aElement.HasAttribute(aName + "_y"))
        {
            aValue.y = float.Parse(aElement.GetAttribute(aName + "_y"));
        }
    }

    /// <summary>
    /// RectOffset
    /// </summary>
    /// <param name="aName"></param>
    /// <param name="aElement"></param>
    /// <param name="aValue"></param>
    public static void WriteRectOffset(string aName, XmlElement aElement, RectOffset aValue)
    {
        if (aElement == null)
        {
            return;
        }

        // aValue must not be null, since its fields are read without a check.
        aElement.SetAttribute(aName + "_RectOffset_left", aValue.left.ToString());
        aElement.SetAttribute(aName + "_RectOffset_top", aValue.top.ToString());
        aElement.SetAttribute(aName + "_RectOffset_right", aValue.right.ToString());
        aElement.SetAttribute(aName + "_RectOffset_bottom", aValue.bottom.ToString());
    }

    /// <summary>
    /// RectOffset
    /// </summary>
    /// <param name="aName"></param>
    /// <param name="aElement"></param>
    /// <param name="aValue"></param>
    public static void ReadRectOffset(string aName, XmlElement aElement, ref RectOffset aValue)
    {
        if (aElement == null)
        {
            return;
        }

        // RectOffset is a class changed in place, so aValue must already refer to an instance, and
        // with no presence check a missing attribute makes int.Parse throw.
        aValue.left = int.Parse(aElement.GetAttribute(aName + "_RectOffset_left"));
        aValue.top = int.Parse(aElement.GetAttribute(aName + "_RectOffset_top"));
        aValue.right = int.Parse(aElement.GetAttribute(aName + "_RectOffset_right"));
        aValue.bottom = int.Parse(aElement.GetAttribute(aName + "_RectOffset_bottom"));
    }
    #endregion

    #endregion
}
