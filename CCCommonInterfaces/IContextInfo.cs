namespace CCCommonInterfaces
{
  /// <summary>
  /// Methodes of IContextInfo are inherited by all classes in CCF
  /// They should be overridden by derived classes
  /// </summary>
  public interface IContextInfo
  {
    /// <summary>
    /// The int results are status codes; in CContext, 0 means success and 1 means failure.
    /// </summary>
    int AddValue(enumContext ctx, object pValue);

    /// <summary>
    /// In CContext, a missing key and a stored null value both return 1.
    /// </summary>
    int GetValue(enumContext ctx, ref object pValue);

    int RemoveValue(enumContext ctx);

    int GetDataStruct(ref object pObject);
  }
}
