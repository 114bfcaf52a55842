/*
 * Builds a string key for a Type from three pieces: the sanitized name of its declaring type, its
 * own name without the generic arity suffix, and the concatenated formatted names of its generic
 * arguments. Generic arguments are formatted recursively. Collections and nullables get a resolved
 * prefix before their element or underlying type, and other types become a key through
 * NameSanitizer that is then reduced to a name. GetParts exposes the whole key as a single part.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal class TypeNameKey : EquatableRecord
{
    public readonly string DeclaringTypeName;
    private readonly string _name;
    private readonly string _genericArguments;

    public TypeNameKey ( Type aType )
    {
        this._name = GetPlainName( aType );
        this.DeclaringTypeName = GetDeclaringTypeName( aType );
        this._genericArguments = GetGenericArguments( aType );
    } // TypeNameKey constructor


    public override string GetKey ( )
    {
        return this.DeclaringTypeName + this._name + this._genericArguments;
    } // GetKey


    public override IReadOnlyList<string> GetParts ( )
    {
        List<string> lParts = new List<string>( );

        lParts.Add( this.GetKey( ) );

        return lParts;
    } // GetParts


    private static string GetDeclaringTypeName ( Type aType )
    {
        // A type that is not nested has no declaring type and falls back to an empty name before
        // sanitizing.
        string lName = aType.DeclaringType?.Name ?? string.Empty;

        return NameSanitizer.Sanitize( lName );
    } // GetDeclaringTypeName


    private static string GetPlainName ( Type aType )
    {
        string lName = aType.Name;

        if( aType.IsGenericType )
        {
            // For example, List`1 becomes List; the index check leaves names with no backtick
            // unchanged.
            int lIndex = lName.IndexOf( '`' );

            if( lIndex >= 0 )
            {
                lName = aType.Name.Substring( 0, lIndex );
            }
        }

        return lName;
    } // GetPlainName


    private static string GetGenericArguments ( Type aType )
    {
        if( !aType.IsGenericType )
        {
            return string.Empty;
        }

        IEnumerable<string> lNames = aType.GetGenericArguments( )
                                          .Select<Type, string>( FormatTypeName )
                                          .Select<string, string>( NameSanitizer.Sanitize );

        // Argument names are joined with no separator, so arguments formatting to A and B give AB.
        return lNames.Aggregate( string.Empty, ( aLeft, aRight ) => aLeft + aRight );
    } // GetGenericArguments


    private static string FormatTypeName ( Type aType )
    {
        if( NameSanitizer.IsCollection( aType ) )
        {
            Type lElementType = NameSanitizer.GetElementType( aType );

            // Recurses on the element type, so a collection whose element is itself a collection
            // adds the prefix again.
            return StringResolver.Resolve( 539586286 ) + FormatTypeName( lElementType );
        }

        if( NameSanitizer.IsNullable( aType ) )
        {
            Type lUnderlyingType = Nullable.GetUnderlyingType( aType );

            return StringResolver.Resolve( 539502515 ) + FormatTypeName( lUnderlyingType );
        }

        // Any other type goes through NameSanitizer with FormatKind.Full and is reduced by the
        // overload below.
        return FormatTypeName( NameSanitizer.CreateKey( aType, FormatKind.Full ) );
    } // FormatTypeName


    private static string FormatTypeName ( IPathKey aKey )
    {
        CompositeType lComposite = aKey as CompositeType;

        if( lComposite != null )
        {
            // Uses the first member that is not a DefaultRecord; First throws if every member is
            // one.
            return FormatTypeName( lComposite.Members.First( aMember => !( aMember is DefaultRecord ) ) );
        }

        TypeNameKey lTypeKey = aKey as TypeNameKey;

        if( lTypeKey != null )
        {
            // A nested TypeNameKey contributes its name and generic arguments but not its
            // declaring type name.
            return lTypeKey._name + lTypeKey._genericArguments;
        }

        return NameSanitizer.Sanitize( aKey.GetKey( ) );
    } // FormatTypeName
} // TypeNameKey
