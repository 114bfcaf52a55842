using System;
using System.Collections.Generic;

internal sealed class ResponseContext : ProjectNodeBase
{
    public ResponseCode ResponseEnum;
}
