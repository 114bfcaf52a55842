/*
 * Exception base carrying an ExportErrorCode in Details and a fixed Description; its constructors
 * are protected, so only subclasses create it.
 */
using System;
using ag = ExportErrorCode;


public class ConstantsBase : Exception
{

    public readonly ag Details;
    public readonly string Description = StringTable.kjf( 1874135137 );

    protected ConstantsBase( string message, ag command )
        : base( message )
    {
        this.Details = command;
    }

    protected ConstantsBase( string message, ag command, Exception inner )
        : base( message, inner )
    {
        this.Details = command;
    }
}
