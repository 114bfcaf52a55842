/*
 * Immutable two-value pair with value equality: two pairs are equal when both elements match under
 * their default comparers. The hash combines both element hashes, so equal pairs hash alike.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class Pair2<T0, T1>
{
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    private readonly T0 _first;

    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    private readonly T1 _second;

    [DebuggerHidden]
    public Pair2 ( T0 aFirst, T1 aSecond )
    {
        this._first = aFirst;
        this._second = aSecond;
    } // Pair2 constructor


    public T0 First ( )
    {
        return this._first;
    } // First


    public T1 Second ( )
    {
        return this._second;
    } // Second


    [DebuggerHidden]
    public override bool Equals ( object aOther )
    {
        // The as cast yields null for null input or for any other type, so those compare unequal;
        // ReferenceEquals(this, null) is false.
        Pair2<T0, T1> lOther = aOther as Pair2<T0, T1>;

        if( ReferenceEquals( this, lOther ) )
        {
            return true;
        }

        if( lOther != null
         && EqualityComparer<T0>.Default.Equals( this._first, lOther._first ) )
        {
            return EqualityComparer<T1>.Default.Equals( this._second, lOther._second );
        }

        return false;
    } // Equals


    [DebuggerHidden]
    public override int GetHashCode ( )
    {
        // The hash is (a fixed seed plus the first element's hash) times a fixed multiplier, plus
        // the second element's hash. It wraps on overflow in the default unchecked context, and a
        // null element contributes 0.
        int lHash = ( -1716506435 + EqualityComparer<T0>.Default.GetHashCode( this._first ) ) * -1521134295;

        return lHash + EqualityComparer<T1>.Default.GetHashCode( this._second );
    } // GetHashCode


    [DebuggerHidden]
    public override string ToString ( )
    {
        // Null elements are passed to the format as null instead of throwing on ToString.
        string lFirst = this._first != null ? this._first.ToString( ) : null;
        string lSecond = this._second != null ? this._second.ToString( ) : null;

        return string.Format( (IFormatProvider)null, StringResolver.Resolve( 539593659 ), new object[] { lFirst, lSecond } );
    } // ToString
} // Pair2
