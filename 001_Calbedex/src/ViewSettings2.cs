using System.Collections.Generic ;

/// <summary>
/// Mutable settings bag. Defaults: tolerance 0.15, scale 1.16, offset 0, disabled. The overrides
/// map starts empty.
/// </summary>
sealed class ViewSettings2
{
  private double tolerance = 0.15 ;

  private bool enabled ;

  private Vector3 anchor ;

  private double scale = 1.16 ;

  private double offset ;

  private Dictionary<string, string> overrides = new Dictionary<string, string>() ;

  public ViewSettings2()
  {
  }

  public double GetTolerance()
  {
    return tolerance ;
  }

  public void SetTolerance( double a )
  {
    tolerance = a ;
  }

  public bool GetEnabled()
  {
    return enabled ;
  }

  public void SetEnabled( bool a )
  {
    enabled = a ;
  }

  public Vector3 GetAnchor()
  {
    return anchor ;
  }

  public void SetAnchor( Vector3 a )
  {
    anchor = a ;
  }

  public double GetScale()
  {
    return scale ;
  }

  public void SetScale( double a )
  {
    scale = a ;
  }

  public double GetOffset()
  {
    return offset ;
  }

  public void SetOffset( double a )
  {
    offset = a ;
  }

  public Dictionary<string, string> GetOverrides()
  {
    return overrides ;
  }

  /// <summary>
  /// Stores the reference passed in without copying; the setter accepts null, and GetOverrides then
  /// returns null.
  /// </summary>
  public void SetOverrides( Dictionary<string, string> a )
  {
    overrides = a ;
  }
}
