/*
 * A Dr4Exception subtype that code can catch by its specific type.
 */
using System;

namespace VALVODEX {
public class Dr4MissingFileException : Dr4Exception {
  /// <summary>
  /// Preserves the causing exception through InnerException.
  /// </summary>
  public Dr4MissingFileException( string message, Exception innerException ) : base( message, innerException ) { }
  public Dr4MissingFileException( string message ) : base( message ) { }
}
}
