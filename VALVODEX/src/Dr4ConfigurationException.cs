/*
 * A Dr4Exception subtype that handlers can catch separately.
 */
using System;

namespace VALVODEX {
public class Dr4ConfigurationException : Dr4Exception {
  /// <summary>
  /// Keeps the underlying error as InnerException.
  /// </summary>
  public Dr4ConfigurationException( string message, Exception innerException ) : base( message, innerException ) { }
  public Dr4ConfigurationException( string message ) : base( message ) { }
}
}
