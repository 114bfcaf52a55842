/*
 * Defines an exception that carries an HTTP status code, and an abstract record that holds file
 * metadata through get and set pairs. Both exception constructors pass the status code through
 * SetStatusCode, and the setter is public, so the code can also be replaced after construction.
 * FileRecord declares no abstract members, so instances come only from subclasses. Each record
 * field keeps its default value until its setter runs: null strings, zero size and version, and
 * DateTime.MinValue for the timestamp. No setter checks its input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Serialization;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Shared.AssemblyConfig;


// Exception with an HTTP status code attached.
internal sealed class HttpStatusException : Exception
{
    private HttpStatusCode statusCode;

    /// <summary>
    /// Keeps the wrapped exception as InnerException, so the original cause and its stack trace
    /// stay reachable from the status error.
    /// </summary>
    public HttpStatusException(string message, HttpStatusCode httpStatusCode, Exception innerException)
        : base(message, innerException)
    {
        SetStatusCode(httpStatusCode);
    }

    public HttpStatusException(string message, HttpStatusCode httpStatusCode)
        : base(message)
    {
        SetStatusCode(httpStatusCode);
    }

    public HttpStatusCode GetStatusCode()
    {
        return statusCode;
    }

    /// <summary>
    /// Public, so code that catches the exception can change the status before it rethrows.
    /// </summary>
    public void SetStatusCode(HttpStatusCode httpStatusCode)
    {
        statusCode = httpStatusCode;
    }
}


// Minimal model class
internal abstract class FileRecord
{
    private string name;
    /// <summary>
    /// Stored as a long so sizes over 2 GB fit, but negative values are accepted as they are.
    /// </summary>
    private long size;
    private string path;
    /// <summary>
    /// Reads as DateTime.MinValue until SetModifiedAt is called, so callers can't tell an unset
    /// timestamp from a real one.
    /// </summary>
    private System.DateTime modifiedAt;
    private string checksum;
    private string mimeType;
    private string author;
    private string category;
    private int version;

    public string GetName()
    {
        return name;
    }

    public void SetName(string name)
    {
        this.name = name;
    }

    public long GetSize()
    {
        return size;
    }

    public void SetSize(long size)
    {
        this.size = size;
    }

    public string GetPath()
    {
        return path;
    }

    public void SetPath(string path)
    {
        this.path = path;
    }

    public System.DateTime GetModifiedAt()
    {
        return modifiedAt;
    }

    public void SetModifiedAt(System.DateTime modifiedAt)
    {
        this.modifiedAt = modifiedAt;
    }

    public string GetChecksum()
    {
        return checksum;
    }

    public void SetChecksum(string checksum)
    {
        this.checksum = checksum;
    }

    public string GetMimeType()
    {
        return mimeType;
    }

    public void SetMimeType(string mimeType)
    {
        this.mimeType = mimeType;
    }

    public string GetAuthor()
    {
        return author;
    }

    public void SetAuthor(string author)
    {
        this.author = author;
    }

    public string GetCategory()
    {
        return category;
    }

    public void SetCategory(string category)
    {
        this.category = category;
    }

    public int GetVersion()
    {
        return version;
    }

    public void SetVersion(int version)
    {
        this.version = version;
    }
}

