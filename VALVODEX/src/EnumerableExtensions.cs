using System;
using System.Collections.Generic;
using System.Linq;

namespace VALVODEX {
public static class EnumerableExtensions {
  public static void ForEach<T>( this IEnumerable<T> source, Action<T> action ) {
    foreach( var item in source )
      action( item );
  }

  /// <summary>
  /// The index is the zero-based position in enumeration order.
  /// </summary>
  public static void ForEach<T>( this IEnumerable<T> source, Action<T, int> action ) {
    foreach( var item in source.Select( ( v, i ) => new {v, i} ) )
      action( item.v, item.i );
  }

  /// <summary>
  /// Get the 'Up Average' of a sorted set like [ 0, 1, 2, 3, 10 ]
  /// </summary>
  public static decimal UpAverage <T>( this IEnumerable<T> source, Func<T, decimal> selector ) {
    // Materialised so the source is enumerated only once, even though it is averaged twice.
    var list = source.ToList();
    if( list.Count > 0 ) {
      // Get a list of values above average
      var mean = list.Average( selector );
      // Using >= keeps the filter non-empty. For [0,1,2,3,10] the mean is 3.2, so only 10 remains.
      return list.Where( t => selector( t ) >= mean ).Average( selector );
    }

    // An empty source gives zero instead of letting Average throw.
    return decimal.Zero;
  }

  /// <summary>
  /// Get the 'Down Average' of a sorted set like [ 10, 20, 30, 40, 50, 60, 70 ]
  /// </summary>
  public static decimal DownAverage <T>( this IEnumerable<T> source, Func<T, decimal> selector ) {
    var list = source.ToList();
    if( list.Count > 0 ) {
      // Get a list of values below average
      var mean = list.Average( selector );
      // For [10..70] the mean is 40, so this averages 10,20,30,40 to give 25.
      return list.Where( t => selector( t ) <= mean ).Average( selector );
    }

    return decimal.Zero;
  }

  /// <summary>
  /// Sort, trim of first and last entries then average the result.
  /// </summary>
  public static decimal TrimAverage <T>( this IEnumerable<T> source, Func<T, decimal> selector ) {
    var list = source.Select( selector ).OrderBy( t => t ).ToList();
    // Drops one lowest and one highest value, so [1,2,3,100] averages to 2.5.
    if( list.Count > 2 ) {
      list.RemoveAt( 0 );
      list.RemoveAt( list.Count - 1 );
      return list.Average();
    }

    // With one or two values nothing is trimmed.
    return list.Count > 0 ? list.Average() : decimal.Zero;
  }
}
}
