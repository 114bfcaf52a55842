using System.Runtime.Serialization;

/// <summary>
/// Class ExportOptions5.
/// </summary>
internal sealed class ExportOptions5
{
  /// <summary>
  /// Gets or sets the file.
  /// </summary>
  /// <value>The file.</value>
  [DataMember(IsRequired = true)]
  public UploadRecord2 File { get; set; }
  /// <summary>
  /// Gets or sets a value indicating whether [only surroundings].
  /// </summary>
  /// <value><c>true</c> if [only surroundings]; otherwise, <c>false</c>.</value>
  public bool OnlySurroundings { get; set; }
  /// <summary>
  /// Gets or sets a value indicating whether [enable gridlines].
  /// </summary>
  /// <value><c>true</c> if [enable gridlines]; otherwise, <c>false</c>.</value>
  public bool EnableGridlines { get; set; }
  /// <summary>
  /// Gets or sets a value indicating whether [enable rooms].
  /// </summary>
  /// <value><c>true</c> if [enable rooms]; otherwise, <c>false</c>.</value>
  public bool EnableRooms { get; set; }
}
