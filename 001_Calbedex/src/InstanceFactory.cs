/*
 * Creates T through its parameterless constructor and attaches this loader through IAttachable<T>;
 * Store ignores its input and Restore always yields default(T).
 */
using System;

internal sealed class InstanceFactory : ResourceLoader
{
    public override T Load<T> ( )
    {
        T lInstance = Activator.CreateInstance<T>( );

        ( (IAttachable<T>)lInstance ).Attach( this );

        return lInstance;
    } // Load


    public override void Store<T> ( IValueHolder aHolder )
    {
    } // Store


    public override void Restore<T> ( ref T aValue )
    {
        aValue = default( T );
    } // Restore
} // InstanceFactory
