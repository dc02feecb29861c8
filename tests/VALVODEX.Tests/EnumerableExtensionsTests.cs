using System.Linq;
using Xunit;

namespace VALVODEX.Tests
{
    public class EnumerableExtensionsTests
    {
        [Fact]
        public void AveragesFollowTheirDocumentedExamples()
        {
            Assert.Equal(10m, new[] { 0m, 1m, 2m, 3m, 10m }.UpAverage(v => v));
            Assert.Equal(25m, new[] { 10m, 20m, 30m, 40m, 50m, 60m, 70m }.DownAverage(v => v));
            Assert.Equal(2.5m, new[] { 100m, 1m, 3m, 2m }.TrimAverage(v => v));
            Assert.Equal(1.5m, new[] { 1m, 2m }.TrimAverage(v => v));
        }

        [Fact]
        public void AveragesOfAnEmptySourceAreZero()
        {
            var empty = Enumerable.Empty<decimal>();
            Assert.Equal(0m, empty.UpAverage(v => v));
            Assert.Equal(0m, empty.DownAverage(v => v));
            Assert.Equal(0m, empty.TrimAverage(v => v));
        }
    }
}
