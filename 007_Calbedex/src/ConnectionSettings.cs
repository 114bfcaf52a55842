/*
 * Holds two strings and a dictionary of named properties, each read and replaced through a get/set
 * method pair without any checks.
 */
using System.Collections.Generic;

public sealed class ConnectionSettings
{
  private string primaryValue;
  private string secondaryValue;
  private Dictionary<string, string> properties;

  public string GetPrimaryValue() => this.primaryValue;

  public void SetPrimaryValue(string value) => this.primaryValue = value;

  public string GetSecondaryValue() => this.secondaryValue;

  public void SetSecondaryValue(string value) => this.secondaryValue = value;

  public Dictionary<string, string> GetProperties()
  {
    // Returns the stored dictionary itself, so a caller's changes to it are seen by later readers.
    return this.properties;
  }

  public void SetProperties(Dictionary<string, string> value) => this.properties = value;
}
