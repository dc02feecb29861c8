using System;

namespace VALVODEX {
/// <summary>
/// Base of the error family, so catching this type also catches every Valvodex error below.
/// </summary>
public class Dr4Exception : Exception {
  public Dr4Exception( string message, Exception innerException ) : base( message, innerException ) { }
  public Dr4Exception( string message ) : base( message ) { }
}
}
