/*
 * Holds an article's title, length, description, creation time, author, category, location,
 * summary and priority in private fields reached only through paired get and set methods. No
 * setter validates or transforms its value, so a field keeps whatever was last set, and until then
 * keeps its type's default: null strings, zero numbers, DateTime.MinValue.
 */
using System;

/// <summary>
/// Abstract but with no abstract members, so only subclasses can be created and they need override
/// nothing.
/// </summary>
internal abstract class ArticleRecord
{
    private string title;

    private long length;

    private string description;

    private DateTime createdAt;

    private string author;

    private string category;

    private string location;

    private string summary;

    private int priority;

    public string GetTitle() => title;
    public void SetTitle(string value) => title = value;
    public long GetLength() => length;
    public void SetLength(long value) => length = value;
    public string GetDescription() => description;
    public void SetDescription(string value) => description = value;
    public DateTime GetCreatedAt() => createdAt;
    public void SetCreatedAt(DateTime value) => createdAt = value;
    public string GetAuthor() => author;
    public void SetAuthor(string value) => author = value;
    public string GetCategory() => category;
    public void SetCategory(string value) => category = value;
    public string GetLocation() => location;
    public void SetLocation(string value) => location = value;
    public string GetSummary() => summary;
    public void SetSummary(string value) => summary = value;
    public int GetPriority() => priority;
    public void SetPriority(int value) => priority = value;
}
