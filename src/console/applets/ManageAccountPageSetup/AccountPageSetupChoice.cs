/*
 * Holds a fixed-size table of setup choice names, each with a row of option strings, and tracks
 * which choice and option are selected. Callers register names with AddSetupChoice and fill rows
 * with AddOption, then select by ParseTreeNode or the SelectedSetupChoice setter.
 * TotalOptionsInChoice and GetOption read the selected row after looking its name up through the
 * string indexer. Capacities are fixed at construction, and writes past them throw
 * IndexOutOfRangeException.
 */
namespace Welririx.Billing
{
    using System;
    using Welririx.UI.Web.Controls;
    using Welririx.Core;
    
    // Generic class to handle different setups in the Manage Account page.
    public class AccountPageSetupChoice
    {
        /// <summary>
        /// Choice names in the order they were added; unused slots stay null.
        /// </summary>
        private string[] m_ArrSetupChoice;
        /// <summary>
        /// One row per choice slot, matching the positions in m_ArrSetupChoice, with up to
        /// m_TotalOptions option strings in each row.
        /// </summary>
        private string[,] m_ArrOption;
        private int m_TotalSetupChoices;
        private int m_TotalOptions;
        private string m_SelectedSetupChoice;
        private string m_SelectedOption;
        /// <summary>
        /// Next free slot in m_ArrSetupChoice, advanced only by AddSetupChoice.
        /// </summary>
        private int m_SetupChoiceIndex;
        /// <summary>
        /// Total setup choices
        /// </summary>
        public int TotalSetupChoices
        {
            get { return m_TotalSetupChoices; }            
        }
        /// <summary>
        /// Total options in setup choice
        /// </summary>
        public int TotalOptionsInChoice
        {
            get 
            {
                // Counts options from column 0 up to the first null slot, so a row holding "A" and
                // "B" with capacity 4 returns 2. An empty selection returns 0, while a non-empty
                // name that was never added gives index -1 and the array read throws.
                int totalOptions = 0; 
                if(!m_SelectedSetupChoice.Equals(String.Empty))
                {
                    int index = this[m_SelectedSetupChoice];
                    for (int i = 0; i < m_TotalOptions; i++)
                    {
                        if (m_ArrOption[index, i] == null)
                            break;
                        else
                            totalOptions++;
                    }                   
                }
                return totalOptions;
            }           
        }
        /// <summary>
        /// Selected setup choice
        /// </summary>
        public string SelectedSetupChoice
        {
            get { return m_SelectedSetupChoice; }
            set { m_SelectedSetupChoice = value; }
        }
        /// <summary>
        /// Selected option
        /// </summary>
        public string SelectedOption
        {
            get { return m_SelectedOption; }
            set { m_SelectedOption = value; }
        }
        /// <summary>
        /// Access SetupChoice using index
        /// </summary>
        public string this[int p_Index]
        {
            get { return m_ArrSetupChoice[p_Index]; }
        }
        /// <summary>
        /// Access SetupChoice Array reference
        /// </summary>
        public int this[string p_SetupChoice]
        {
            get 
            {               
                 // A linear, case-sensitive ordinal search that returns the first match, so a
                 // duplicate name resolves to its earlier slot, and returns -1 when the name is
                 // absent.
                 int setupChoiceIndex = -1;
                 for (int i = 0; i < m_TotalSetupChoices; i++)
                 {
                     if (String.Equals(m_ArrSetupChoice[i], p_SetupChoice))
                     {
                         setupChoiceIndex = i;
                         break;
                     }
                 }
                 return setupChoiceIndex;
            }
        }
        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="p_TotalSetupChoices">Total setup choice</param>
        /// <param name="p_TotalOptions">Total options</param>
        public AccountPageSetupChoice(int p_TotalSetupChoices, int p_TotalOptions)
        {
            m_TotalSetupChoices = p_TotalSetupChoices;
            m_TotalOptions = p_TotalOptions;            
            m_SetupChoiceIndex = 0;
            m_ArrSetupChoice = new string[p_TotalSetupChoices];
            m_ArrOption = new string[p_TotalSetupChoices, p_TotalOptions];            
            // Starting with empty selections lets TotalOptionsInChoice return 0 and GetOption
            // return String.Empty before anything is chosen.
            m_SelectedSetupChoice = String.Empty;
            m_SelectedOption = String.Empty;
        }       
        /// <summary>
        /// Get option using index
        /// </summary>
        /// <param name="p_OptionIndex">Option index</param>
        /// <returns>Option</returns>
        public string GetOption(int p_OptionIndex)
        {
            string result = String.Empty;
            int currentIndex = this[m_SelectedSetupChoice];
            // An unknown selection or a negative index yields String.Empty, a slot never filled
            // yields null, and an index at or past the row capacity throws.
            if ((currentIndex >= 0) && (p_OptionIndex >= 0))
                result = m_ArrOption[currentIndex, p_OptionIndex];
            return result;
        }
        /// <summary>
        /// To add setup choice
        /// </summary>
        /// <param name="p_SetupChoice">>Setup choice</param>
        public Result AddSetupChoice(string p_SetupChoice)
        {
            Result result = Result.Success;
            // Empty names are skipped without using a slot, and the returned value is Success in
            // every case.
            if (!p_SetupChoice.Equals(String.Empty))
            {                
                m_ArrSetupChoice[m_SetupChoiceIndex] = p_SetupChoice;                
                m_SetupChoiceIndex++;
            }
            return result;
        }
        /// <summary>
        /// To parse tree node (Example: HEADER-AC01)
        /// </summary>
        /// <param name="p_SelectedNodeId">Selectednodeid</param>
        public Result ParseTreeNode(string p_SelectedNodeId)
        {
            Result result = Result.Success;
            if (p_SelectedNodeId.Length > 0)
            {
                // Splits at the first dash only, so "HEADER-AC01" gives choice "HEADER" and option
                // "AC01", while "A-B-C" gives "A" and "B-C". An empty id leaves both selections
                // unchanged.
                int dashIndex = p_SelectedNodeId.IndexOf("-");
                if (dashIndex != -1)
                {
                    m_SelectedSetupChoice = p_SelectedNodeId.Substring(0, dashIndex);                    
                    m_SelectedOption = p_SelectedNodeId.Substring(dashIndex + 1);
                }
                else
                {
                    m_SelectedSetupChoice = p_SelectedNodeId;                    
                    m_SelectedOption = String.Empty;
                }
            }
            return result;
        }
        /// <summary>
        /// To add Option
        /// </summary>
        /// <param name="p_SetupChoice">Setup choice</param>
        /// <param name="p_Options">Options</param>
        public Result AddOption(string p_SetupChoice, params string[] p_Options)
        {
            Result result = Result.Success;
            if (p_Options.Length > 0 && !p_SetupChoice.Equals(String.Empty))
            {
                // Options are written from column 0, overwriting earlier ones but leaving any
                // later slots, so adding "a", "b", "c" and then "d" alone makes the row read "d",
                // "b", "c" with a count of 3. The name must already be registered, since -1 from
                // the lookup makes the write throw.
                int optionIndex = 0;
                foreach (string option in p_Options)
                {
                    int currentIndex = this[p_SetupChoice];
                    m_ArrOption[currentIndex, optionIndex] = option;
                    optionIndex++;
                }
            }
            return result;
        }
    }
}
