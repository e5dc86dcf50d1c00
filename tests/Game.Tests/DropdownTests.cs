/*
 * Opens the dropdown sample scene and checks that Submit reports an error while nothing is picked,
 * then lists both picked values once each dropdown has a choice.
 */
using Xunit;

namespace Game.Tests
{
    public class DropdownTests
    {
        [Fact]
        public void SubmitShowsBothChoicesOnlyOnceThePlaceholderDropdownHasOne()
        {
            Play.Fresh("Dropdown Sample");
            Play.Do("click Submit");
            Assert.Equal("Error: Please make a selection", Play.Text("Result"));

            Play.Do("pick Placeholder Dropdown 2", "pick Dropdown 1", "click Submit");
            Assert.Equal("Selected values:\n1 - 2", Play.Text("Result"));
        }
    }
}
