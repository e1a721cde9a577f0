/*
 * Checks that UniformSampler(80, 120, 80) turns a median of 1000 into 750 optimistic and 1250
 * pessimistic, with percentile 50 at 1.0.
 */
using EvvoLix;
using Xunit;

namespace Tests
{
    public class SamplerTests
    {
        [Fact]
        public void UniformConfidenceWidensRangeAroundSameMedian()
        {
            UniformSampler sampler = new UniformSampler(80, 120, 80);

            Assert.Equal(750, sampler.GetOptimistic(1000));
            Assert.Equal(1250, sampler.GetPessimistic(1000));
            Assert.Equal(1.0, sampler.GetPercentile(50), 6);
        }
    }
}
