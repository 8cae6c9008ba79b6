/*
 * Checks that renaming one item to another item's name fails, and that the validator returns the
 * exact user-facing message.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.ColorObjectSupport;
using Xunit;

namespace WelroLio.Tests.Resources
{
    public class NameValidatorMessageTests
    {
        [Fact]
        public void RenamingToATakenNameReportsTheDuplicateMessage()
        {
            var first = new NamedIdentifiedObject("1", "Spring");
            var second = new NamedIdentifiedObject("2", "Summer");
            var items = new List<NamedIdentifiedObject> { first, second };

            string errorMessage;
            // second is the item being renamed. "Spring" already belongs to first, the other item
            // in the list.
            var isValid = new NameValidator().ValidateName(items, second, "Spring", out errorMessage);

            Assert.False(isValid);
            // The exact text is compared, so changing the message resource breaks this test.
            Assert.Equal("This name is already in use.", errorMessage);
        }
    }
}
