// Stand-in for the Welririx console framework (Welririx.UILogic). See README.md.
namespace Welririx.UILogic
{
    /// <summary>
    /// The event being handled
    /// </summary>
    public class EventContext
    {
        /// <summary>Name of the control that raised the event</summary>
        public string SourceID { get; set; }
    }
}
