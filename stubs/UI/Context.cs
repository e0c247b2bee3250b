// Stand-in for the Welririx framework (not available here): an applet's view context.
using System.Collections;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
    public class Context
    {
        readonly VisualApplet applet;
        readonly Hashtable ownSession = new Hashtable();
        internal Context(VisualApplet applet) { this.applet = applet; }

        public string InstanceId { get; internal set; }
        /// <summary>The user's session values (shared by the applets of the session; keys carry InstanceId).</summary>
        public Hashtable Session => applet.Host?.Values ?? ownSession;
        /// <summary>The decorated name of the control that raised the current event.</summary>
        public string SourceID { get; set; }
        /// <summary>Values of the applet's page controls by decorated name (grids as GridState).</summary>
        public Hashtable ControlValues { get; } = new Hashtable();
        /// <summary>The web page showing the applet during this request, or null.</summary>
        public System.Web.UI.Page Page { get; internal set; }
        public IAccessUser CurrentUser => applet.CurrentUser;
    }
}
