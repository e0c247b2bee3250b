// Stand-in for the Welririx framework (not available here): the employee resource record.
using Welririx.Core.Business;

namespace Welririx.Resources
{
    public class Employee : BusinessComponent
    {
        [ComponentKey] public string EmployeeID { get; set; }
        public string Name { get; set; }
    }
}
