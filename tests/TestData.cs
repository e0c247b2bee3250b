using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.CDR.TradeLicense.Tests
{
    /// <summary>Base of the tests: loads the shipped seed data, strings and access rights afresh for each test.</summary>
    public abstract class TestData
    {
        static readonly string AppData = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../src/App_Data");

        protected TestData()
        {
            DataStore.Load(Path.Combine(AppData, "TradeLicense.xml"));
            AccessUser.Open(Path.Combine(AppData, "Access.xml"));
            ServerApplication.Strings.Load(Path.Combine(AppData, "Strings.xml"));
        }

        protected static AccessUser Alice => AccessUser.Load("ALICE");
        protected static AccessUser Bob => AccessUser.Load("BOB");

        /// <summary>The keys of a grid's rows, in order.</summary>
        protected static int[] Keys(GridState gs) => gs.Rows.Select(r => Converter.CastToInt(r.Key)).ToArray();

        /// <summary>A stored component, loaded by its key.</summary>
        protected static T Load<T>(object key) where T : BusinessComponent, new()
        {
            var c = new T { PrimaryKey = key };
            Result r = c.LoadByKey();
            Assert.True(r.IsSuccess && !r.IsNoDataFound, typeof(T).Name + " " + key + " not found");
            return c;
        }

        /// <summary>Starts an applet in a session of its own: create by moniker, SetDefaultValues, InitView by the arguments.</summary>
        protected static VisualApplet Start(string moniker, IAccessUser user, params object[] args)
        {
            AppletHost.Launch(new HostSession(user), moniker, user, null, null, args, null, out VisualApplet a);
            return a;
        }

        /// <summary>Calls an applet method by name as a posted button does (state settings, deferred calls).
        /// Set applet.VContext.SourceID first when the method reads it.</summary>
        protected static Result Invoke(VisualApplet applet, string method, params object[] args)
        {
            applet.Enter();
            try { return applet.CallByName(method, args) + applet.RunDeferred(); }
            finally { applet.Leave(); }
        }

        /// <summary>Runs the applet's InitialLoad as its page's first load does.</summary>
        protected static Result InitialLoad(VisualApplet applet)
        {
            applet.Enter();
            try { return applet.RunInitialLoad() + applet.RunDeferred(); }
            finally { applet.Leave(); }
        }

        /// <summary>Sets a control value as a posted page does (also into the property the control is bound to,
        /// when a bind is given).</summary>
        protected static void SetControlValue(VisualApplet applet, string name, object value, string bind = null)
        {
            if (!applet.Registry.ContainsKey(name)) applet.Registry[name] = new ControlInfo { Name = name, Bind = bind };
            applet.VContext.ControlValues[name] = value;
            if (bind != null && !(value is GridState)) applet.WriteBind(bind, value, name);
        }

        /// <summary>A license detail of license 101 whose type (Employees) has no access item, so that its delete is refused.</summary>
        protected static int RefusedLicenseDetail()
        {
            var type = Load<LicenseDetailType>(52);
            type.AccessId = 0;
            type.Update();
            var detail = new LicenseDetail { TradeLicense = Load<TradeLicense>(101), LicenseDetailType = type, Value = "4" };
            Assert.True(detail.AddLicenseDetail().IsSuccess);
            return detail.LicenseDetailKey;
        }

        /// <summary>Deletes license details through the applet's grid delete, as the license details grid does.</summary>
        protected static Result DeleteLicenseDetails(VisualApplet applet, params int[] keys)
        {
            var gs = new GridState("tpgApplViewer8_c_gridLicenseDetails") { DeletedKeys = keys.Cast<object>().ToArray() };
            var delete = applet.GetType().GetMethod("DeleteGridRows", BindingFlags.NonPublic | BindingFlags.Instance);
            return (Result)delete.Invoke(applet, new object[] { gs, "Review.TradeLicense.Details" });
        }

        /// <summary>The window the browser shows for the applet's session.</summary>
        protected static AppletWindow TopWindow(VisualApplet applet) => applet.Host?.Topmost;
    }
}
