/*
 * Checks the behaviour expected of CData, whose keys here are a type name padded to 14 characters
 * followed by an item name: a repeated key replaces its value, out-of-range indexes give empty
 * strings, matching goes by key suffix, and bad removals leave the keys as they were.
 */
using WPFMapForms;
using Xunit;

namespace WPFMapForms.Tests
{
    public class CDataTests
    {
        [Fact]
        public void AddItemsOnAnExistingKeyReplacesItsValue()
        {
            CData data = new CData();
            data.AddItems("PUMP".PadRight(14) + "T1-P1", "P1");
            // Same key as the line above, so the count stays 1 and only the value changes.
            data.AddItems("PUMP".PadRight(14) + "T1-P1", "Pump 1");

            Assert.Equal(1, data.NKeys());
            Assert.Equal("Pump 1", data.FindValue(0));
        }

        [Fact]
        public void FindKeyAndFindValueOutOfRangeGiveEmpty()
        {
            CData data = new CData();
            data.AddItems("PUMP".PadRight(14) + "T1-P1", "P1");

            // Index 1 is one past the single entry, and both ends of the range give an empty
            // string rather than throwing.
            Assert.Equal("", data.FindKey(-1));
            Assert.Equal("", data.FindKey(1));
            Assert.Equal("", data.FindValue(-1));
            Assert.Equal("", data.FindValue(1));
        }

        [Fact]
        public void FindMatchFindsTheKeyBySuffix()
        {
            CData data = new CData();
            data.AddItems("PUMP".PadRight(14) + "T1-P1", "P1");
            data.AddItems("VESSEL".PadRight(14) + "T1-V1", "V1");

            Assert.Equal(1, data.FindMatch("V1"));
            Assert.Equal(-1, data.FindMatch("T1"));
            Assert.Equal(-1, data.FindMatch(null));
        }

        [Fact]
        public void RemoveKeyWithNullOrAbsentKeyChangesNothing()
        {
            CData data = new CData();
            data.AddItems("PUMP".PadRight(14) + "T1-P1", "P1");

            data.RemoveKey(null);
            data.RemoveKey("PUMP".PadRight(14) + "T1-P2");

            Assert.Equal(new[] { "PUMP".PadRight(14) + "T1-P1" }, data.GetKeys());
        }
    }
}
