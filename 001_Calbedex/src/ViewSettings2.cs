/*
 * Plain getter and setter pairs over private fields, with no validation or change notification;
 * each setter simply replaces its field.
 */
using System.Collections.Generic ;

/// <summary>
/// Mutable settings bag. Defaults: line width 0.15, text scale 1.16, user unit 0, disabled. The overrides
/// map starts empty.
/// </summary>
sealed class ViewSettings2
{
  private double lineWidth = 0.15 ;

  private bool enabled ;

  private Vector3 overrideColor ;

  private double textScale = 1.16 ;

  private double userUnit ;

  private Dictionary<string, string> overrides = new Dictionary<string, string>() ;

  public ViewSettings2()
  {
  }

  public double GetLineWidth()
  {
    return lineWidth ;
  }

  public void SetLineWidth( double a )
  {
    lineWidth = a ;
  }

  public bool GetEnabled()
  {
    return enabled ;
  }

  public void SetEnabled( bool a )
  {
    enabled = a ;
  }

  public Vector3 GetOverrideColor()
  {
    return overrideColor ;
  }

  public void SetOverrideColor( Vector3 a )
  {
    overrideColor = a ;
  }

  public double GetTextScale()
  {
    return textScale ;
  }

  public void SetTextScale( double a )
  {
    textScale = a ;
  }

  public double GetUserUnit()
  {
    return userUnit ;
  }

  public void SetUserUnit( double a )
  {
    userUnit = a ;
  }

  /// <summary>
  /// Returns the stored dictionary itself rather than a copy, so edits made by the caller change
  /// these settings directly.
  /// </summary>
  public Dictionary<string, string> GetOverrides()
  {
    return overrides ;
  }

  /// <summary>
  /// Keeps the caller's reference with no copy and no null check; after SetOverrides(null),
  /// GetOverrides returns null.
  /// </summary>
  public void SetOverrides( Dictionary<string, string> a )
  {
    overrides = a ;
  }
}
