using System;

/// <summary>
/// A build configuration that cannot be set up, such as BuildConfiguration for
/// DeploymentEnvironment.None.
/// </summary>
internal sealed class ConfigurationException : Exception
{
    public ConfigurationException(string message) : base(message)
    {
    }
}
