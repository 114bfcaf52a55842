using System;
using Xunit;

namespace Calbedex.Tests.Folder007
{
    // The schema writer's type keys (009's CacheKey over the enum and class descriptors, which
    // 007's EnumTypeMapping copies): a key is the type's name and kind, not the descriptor itself.
    public class CommandSchemaTests
    {
        [Fact]
        public void TwoDescriptorsOfOneTypeGiveEqualKeysAndAClassKeyDiffersFromAnEnumKey()
        {
            var first = new CacheKey(new EnumDescriptor(typeof(DayOfWeek), new LabeledCode[0]));
            var second = new CacheKey(new EnumDescriptor(typeof(DayOfWeek), new[] { new LabeledCode("Monday", 1) }));
            var asClass = new CacheKey(new ClassDescriptor(typeof(DayOfWeek), new ColumnDescriptor[0], new System.Collections.Generic.List<CacheKey>()));

            Assert.Equal(first, second);
            Assert.Equal(first.GetHashCode(), second.GetHashCode());
            Assert.Equal(first.GetName(), asClass.GetName());
            Assert.NotEqual(first, asClass);
        }
    }
}
