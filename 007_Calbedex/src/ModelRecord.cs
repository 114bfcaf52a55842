using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Shared.Util;
using TalbeZa.Core.SharedCommands;

internal sealed class ModelRecord
{
    // Fields
    private long buildingModelId;

    private long folderId;

    private string name;

    private bool modelFile;

    private List<MetadataValue> metadata;

    public long BuildingModelId
    {
        get
        {
            return buildingModelId;
        }
        set
        {
            buildingModelId = value;
        }
    }

    public long FolderId
    {
        get
        {
            return folderId;
        }
        set
        {
            folderId = value;
        }
    }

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
    }

    public bool ModelFile
    {
        get
        {
            return modelFile;
        }
        set
        {
            modelFile = value;
        }
    }

    public List<MetadataValue> Metadata
    {
        get
        {
            return metadata;
        }
        set
        {
            metadata = value;
        }
    }
}
