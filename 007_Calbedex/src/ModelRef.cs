using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

public sealed class ModelRef
{
    private long id;

    private string name;

    public long Id
    {
        get
        {
            return id;
        }

        set
        {
            id = value;
        }
    } // Id

    public string Name
    {
        get
        {
            return name;
        }

        set
        {
            name = value;
        }
    } // Name
} // ModelRef
