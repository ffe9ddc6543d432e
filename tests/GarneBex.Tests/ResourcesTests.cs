/*
 * Checks that a property of the generated Strings resource class returns its expected English
 * text.
 */
using GarneBex.SharedResources.Property;
using Xunit;

namespace GarneBex.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void StringResourceResolvesToItsText()
        {
            Assert.Equal("Please enter account number", Strings.Account_AccountNumber_BlankErrorMessage);
        }
    }
}
