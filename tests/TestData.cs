using System;
using System.IO;
using System.Linq;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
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
    }
}
