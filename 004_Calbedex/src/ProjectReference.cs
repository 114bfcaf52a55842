using System.Runtime.Serialization;

internal sealed class ProjectReference : EntityBase<Project>
{
    /// <summary>
    /// Gets or sets the project identifier.
    /// </summary>
    /// <value>The project identifier.</value>
    [DataMember(IsRequired = true)]
    public long ProjectId { get; set; }
}
