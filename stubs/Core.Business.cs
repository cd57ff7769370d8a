// Stand-in for the Welririx console framework (Welririx.Core.Business). See README.md.
using Welririx.Core.AccessControl;

namespace Welririx.Core.Business
{
    /// <summary>
    /// Base of the business components: ServerApplication.NewComponent hands each the user it works for
    /// </summary>
    public abstract class BusinessComponent
    {
        public AppUser CurrentUser { get; set; }
    }
}
