using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Reading helpers for XML data files. A missing attribute reads as the given default (or the
/// type's default: empty string, 0, the enum's first value). While remembering is on, every
/// attribute name asked for is noted, so a caller can reject attributes it never reads.
/// </summary>
public static class ZenmevelXML {
    private static bool isRememberingRequestedAttributeNames;
    private static readonly List<string> rememberedRequestedAttributeNames = new List<string>();

    #region Remembering
    /// <summary>Starts a fresh list of requested attribute names.</summary>
    public static void StartRememberingRequestedAttributeNames() {
        rememberedRequestedAttributeNames.Clear();
        isRememberingRequestedAttributeNames = true;
    }

    /// <summary>The names asked for since StartRememberingRequestedAttributeNames; remembering stops.</summary>
    public static List<string> GetRememberedRequestedAttributeNames() {
        isRememberingRequestedAttributeNames = false;
        return new List<string>( rememberedRequestedAttributeNames );
    }

    private static void RememberRequestedAttributeName( string Name ) {
        if ( isRememberingRequestedAttributeNames && !rememberedRequestedAttributeNames.Contains( Name ) )
            rememberedRequestedAttributeNames.Add( Name );
    }
    #endregion

    #region Loading
    /// <summary>The root element of the file, or null when the file can't be read or parsed.</summary>
    public static XmlElement ZenmevelLoadRootElement( string Filename ) {
        try {
            XmlDocument document = new XmlDocument();
            document.Load( Filename );
            return document.DocumentElement;
        } catch ( Exception ) {
            return null;
        }
    }
    #endregion

    #region Attributes
    public static string ZenmevelGetAttributeAsString( XmlElement Element, string AttributeName ) {
        return ZenmevelGetAttributeAsString( Element, AttributeName, string.Empty );
    }

    public static string ZenmevelGetAttributeAsString( XmlElement Element, string AttributeName, string DefaultValue ) {
        RememberRequestedAttributeName( AttributeName );
        XmlAttribute attribute = Element.Attributes[AttributeName];
        if ( attribute == null )
            return DefaultValue;
        return attribute.Value;
    }

    public static int ZenmevelGetAttributeAsInt( XmlElement Element, string AttributeName ) {
        return ZenmevelGetAttributeAsInt( Element, AttributeName, 0 );
    }

    /// <summary>A value that is present but not a whole number throws.</summary>
    public static int ZenmevelGetAttributeAsInt( XmlElement Element, string AttributeName, int DefaultValue ) {
        RememberRequestedAttributeName( AttributeName );
        XmlAttribute attribute = Element.Attributes[AttributeName];
        if ( attribute == null )
            return DefaultValue;
        return Convert.ToInt32( attribute.Value.Trim() );
    }

    public static EnumType ZenmevelGetAttributeAsEnum<EnumType>( XmlElement Element, string AttributeName ) where EnumType : struct {
        return ZenmevelGetAttributeAsEnum<EnumType>( Element, AttributeName, default( EnumType ) );
    }

    /// <summary>The value is the enum member's name, in any letter case; an unknown name throws.</summary>
    public static EnumType ZenmevelGetAttributeAsEnum<EnumType>( XmlElement Element, string AttributeName, EnumType DefaultValue ) where EnumType : struct {
        RememberRequestedAttributeName( AttributeName );
        XmlAttribute attribute = Element.Attributes[AttributeName];
        if ( attribute == null )
            return DefaultValue;
        return (EnumType)Enum.Parse( typeof( EnumType ), attribute.Value.Trim(), true );
    }

    public static List<string> ZenmevelGetAllAttributeNames( XmlElement Element ) {
        List<string> names = new List<string>();
        foreach ( XmlAttribute attribute in Element.Attributes )
            names.Add( attribute.Name );
        return names;
    }
    #endregion

    #region Children
    /// <summary>The child elements in document order; comments and text are skipped.</summary>
    public static List<XmlElement> ZenmevelGetChildren( XmlElement Element ) {
        List<XmlElement> children = new List<XmlElement>();
        foreach ( XmlNode node in Element.ChildNodes ) {
            XmlElement child = node as XmlElement;
            if ( child != null )
                children.Add( child );
        }
        return children;
    }

    public static List<XmlElement> ZenmevelGetChildrenOfType( XmlElement Element, string ElementName ) {
        List<XmlElement> children = new List<XmlElement>();
        foreach ( XmlNode node in Element.ChildNodes ) {
            XmlElement child = node as XmlElement;
            if ( child != null && child.Name == ElementName )
                children.Add( child );
        }
        return children;
    }
    #endregion
}
