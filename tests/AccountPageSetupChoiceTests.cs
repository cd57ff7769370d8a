/*
 * Tests how AccountPageSetupChoice turns a tree node id of the form "Choice-Option" into a
 * selected choice and option, and how it looks up choices and their options.
 */
using Xunit;

namespace Welririx.Billing.Tests
{
    public class AccountPageSetupChoiceTests
    {
        private static AccountPageSetupChoice NewChoices()
        {
            // Only Panels and Quick Links get options here; Preferences is left with none.
            AccountPageSetupChoice l_Choices = new AccountPageSetupChoice(3, 2);
            l_Choices.AddSetupChoice("Panels");
            l_Choices.AddSetupChoice("Quick Links");
            l_Choices.AddSetupChoice("Preferences");
            l_Choices.AddOption("Panels", "Default", "Personal");
            l_Choices.AddOption("Quick Links", "Default");
            return l_Choices;
        }

        [Fact]
        public void ParseTreeNode_SplitsChoiceAndOption_AndTakesABareChoiceWithNoOption()
        {
            AccountPageSetupChoice l_Choices = NewChoices();

            // The part after the hyphen becomes the option even though Quick Links was given no
            // Personal option, so parsing does not check it against the options added.
            Assert.True(l_Choices.ParseTreeNode("Quick Links-Personal").IsSuccess);
            Assert.Equal("Quick Links", l_Choices.SelectedSetupChoice);
            Assert.Equal("Personal", l_Choices.SelectedOption);

            l_Choices.ParseTreeNode("Panels");
            Assert.Equal("Panels", l_Choices.SelectedSetupChoice);
            // A bare choice leaves the option as an empty string, not null.
            Assert.Equal("", l_Choices.SelectedOption);
        }

        [Fact]
        public void OptionsInChoice_AreThoseOfTheSelectedChoice_UpToTheFirstMissing()
        {
            AccountPageSetupChoice l_Choices = NewChoices();

            l_Choices.ParseTreeNode("Panels");
            Assert.Equal(2, l_Choices.TotalOptionsInChoice);
            Assert.Equal("Personal", l_Choices.GetOption(1));

            l_Choices.ParseTreeNode("Quick Links");
            Assert.Equal(1, l_Choices.TotalOptionsInChoice);
            Assert.Equal("Default", l_Choices.GetOption(0));
        }

        [Fact]
        public void UnknownChoice_HasIndexMinusOne_AndNoOption()
        {
            AccountPageSetupChoice l_Choices = NewChoices();

            // The indexer gives a choice's position in the order added, or -1 for a name never
            // added; after parsing such a name, GetOption finds no options and returns an empty
            // string.
            Assert.Equal(-1, l_Choices["Invoices"]);
            Assert.Equal(2, l_Choices["Preferences"]);
            l_Choices.ParseTreeNode("Invoices-Default");
            Assert.Equal("", l_Choices.GetOption(0));
        }
    }
}
