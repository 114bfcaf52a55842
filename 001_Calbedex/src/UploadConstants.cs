/// <summary>
/// Holds one public static, non-readonly integer that callers can reassign.
/// </summary>
internal sealed class UploadConstants {
  public static int BaseValue = 734003200;
}
