using System;
using System.Collections;
using System.Reflection;
using System.Text;

/// <summary>
/// Writes the values of the game's static fields, for looking into state from the cheat console.
/// </summary>
public static class ReflectionLogger {
    /// <summary>
    /// One line per static field of every type in the game's assembly: type, field name and value
    /// (collections show their item count). Fields that can't be read show the error instead.
    /// </summary>
    public static void LogStaticVariableValuesToStringBuilder( StringBuilder Builder ) {
        Type[] types;
        try {
            types = typeof( ReflectionLogger ).Assembly.GetTypes();
        } catch ( ReflectionTypeLoadException e ) {
            types = e.Types;
        }
        Array.Sort( types, delegate ( Type Left, Type Right ) {
            if ( Left == null || Right == null )
                return ( Left == null ? 0 : 1 ) - ( Right == null ? 0 : 1 );
            return string.CompareOrdinal( Left.FullName, Right.FullName );
        } );
        foreach ( Type type in types ) {
            if ( type == null || type.ContainsGenericParameters )
                continue;
            FieldInfo[] fields = type.GetFields( BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
            foreach ( FieldInfo field in fields ) {
                if ( field.IsLiteral )
                    continue;
                Builder.Append( type.FullName ).Append( '.' ).Append( field.Name ).Append( " = " );
                try {
                    object value = field.GetValue( null );
                    if ( value == null )
                        Builder.Append( "null" );
                    else if ( value is ICollection && !( value is string ) )
                        Builder.Append( value.GetType().Name ).Append( " (" ).Append( ( (ICollection)value ).Count ).Append( " items)" );
                    else
                        Builder.Append( value.ToString() );
                } catch ( Exception e ) {
                    Builder.Append( "<" ).Append( e.GetType().Name ).Append( ": " ).Append( e.Message ).Append( ">" );
                }
                Builder.AppendLine();
            }
        }
    }
}
