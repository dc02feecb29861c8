using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace VALVODEX.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void AveragesFollowTheirDocumentedExamples()
        {
            // The expected values fit averages taken on one side of the mean. Here the mean is 3.2
            // and only 10 is at or above it. In the next line the mean is 40, and 10, 20, 30 and
            // 40 average 25.
            Assert.Equal(10m, new[] { 0m, 1m, 2m, 3m, 10m }.UpAverage(v => v));
            Assert.Equal(25m, new[] { 10m, 20m, 30m, 40m, 50m, 60m, 70m }.DownAverage(v => v));
            // 100 and 1 are trimmed, leaving (3 + 2) / 2 = 2.5. With only two items, the expected
            // 1.5 is the plain mean of both.
            Assert.Equal(2.5m, new[] { 100m, 1m, 3m, 2m }.TrimAverage(v => v));
            Assert.Equal(1.5m, new[] { 1m, 2m }.TrimAverage(v => v));
        }

        [Fact]
        public void ForEachVisitsEachItemInOrderWithItsIndex()
        {
            var items = new List<string>();
            new[] { "a", "b", "c" }.ForEach(v => items.Add(v));
            new[] { "x", "y" }.ForEach((v, i) => items.Add(v + i));

            Assert.Equal(new[] { "a", "b", "c", "x0", "y1" }, items);
        }

        [Fact]
        public void ErrorsAreCaughtAsDr4Exception()
        {
            var inner = new InvalidOperationException();
            Exception[] errors =
            {
                new Dr4ConfigurationException("c", inner), new Dr4DiskAlmostFullException("d"), new Dr4MissingFileException("m", inner)
            };

            Assert.All(errors, e => Assert.IsAssignableFrom<Dr4Exception>(e));
        }

        [Fact]
        public void AveragesOfAnEmptySourceAreZero()
        {
            var empty = Enumerable.Empty<decimal>();
            Assert.Equal(0m, empty.UpAverage(v => v));
            Assert.Equal(0m, empty.DownAverage(v => v));
            // An empty source gives 0 rather than throwing as Enumerable.Average does.
            Assert.Equal(0m, empty.TrimAverage(v => v));
        }
    }
}
