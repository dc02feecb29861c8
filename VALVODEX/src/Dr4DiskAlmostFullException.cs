/*
 * A Dr4Exception subtype that can be caught apart from its siblings.
 */
using System;

namespace VALVODEX {
public class Dr4DiskAlmostFullException : Dr4Exception {
  /// <summary>
  /// Chains the triggering exception as InnerException.
  /// </summary>
  public Dr4DiskAlmostFullException( string message, Exception innerException ) : base( message, innerException ) { }
  public Dr4DiskAlmostFullException( string message ) : base( message ) { }
}
}
