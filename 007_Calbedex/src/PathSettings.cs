/*
 * Holds a title, lists of names and codes, and three lists of string key/value pairs, each behind
 * a get/set method pair that stores and returns the reference as it is.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

public sealed class PathSettings
{
    /// <summary>
    /// Every field is null until its setter is called, and no setter checks or copies its value.
    /// </summary>
    private List<string> names;
    private List<string> codes;
    private String title;
    private List<KeyValueStringString> properties;
    private List<KeyValueStringString> attributes;
    private List<KeyValueStringString> parameters;
    /// <summary>
    /// The caller gets the stored list itself, so adding to it changes this object, and a list
    /// passed to a setter stays shared with whoever passed it.
    /// </summary>
    public List<String> GetNames()
    {
        return this.names;
    }
    public void SetNames(List<String> value)
    {
        this.names = value;
    }
    public List<String> GetCodes()
    {
        return this.codes;
    }
    public void SetCodes(List<String> value)
    {
        this.codes = value;
    }
    public String GetTitle()
    {
        return this.title;
    }
    public void SetTitle(String value)
    {
        this.title = value;
    }
    public List<KeyValueStringString> GetProperties()
    {
        return this.properties;
    }
    public void SetProperties(List<KeyValueStringString> value)
    {
        this.properties = value;
    }
    public List<KeyValueStringString> GetAttributes()
    {
        return this.attributes;
    }
    public void SetAttributes(List<KeyValueStringString> value)
    {
        this.attributes = value;
    }
    public List<KeyValueStringString> GetParameters()
    {
        return this.parameters;
    }
    public void SetParameters(List<KeyValueStringString> value)
    {
        this.parameters = value;
    }
}
