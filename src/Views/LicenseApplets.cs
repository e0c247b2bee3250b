using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
    /// <summary>Gets a license key; shows the license with its details and reviews.</summary>
    public class TradeLicenseViewerApplet : ChildVisualApplet
    {
        public override Result InitView(object licenseKey)
        {
            var license = new TradeLicense { User = CurrentUser, TradeLicenseKey = Convert.ToInt32(licenseKey) };
            Result r = license.LoadByKey();
            CompList.Add(license, "TradeLicense");
            return r + OpenWindow(PagePath + "/TradeLicenseViewer.aspx", 800, 600);
        }
    }

    /// <summary>Gets a license; edits the values of its details (the detail chosen in the grid goes to
    /// "LicenseDetail").</summary>
    public class TradeLicenseDetailApplet : ChildVisualApplet
    {
        public override Result InitView(object license)
        {
            CompList.Add(license, "TradeLicense");
            CompList.Add(new LicenseDetail { User = CurrentUser }, "LicenseDetail");
            return OpenWindow(PagePath + "/TradeLicenseDetail.aspx", 640, 480);
        }

        /// <summary>Button method: loads the selected detail for editing.</summary>
        public Result OnEdit()
        {
            var gs = GetControlValContaining("gDetails") as GridState;
            var detail = (LicenseDetail)CompList.GetByID("LicenseDetail");
            if (gs == null || gs.SelectedKey == null) return Result.Success;
            detail.LicenseDetailKey = Convert.ToInt32(gs.SelectedKey);
            return detail.LoadByKey();
        }

        /// <summary>Button method: stores the edited detail and reloads the license's details.</summary>
        public Result OnSave()
        {
            var detail = (LicenseDetail)CompList.GetByID("LicenseDetail");
            if (detail.LicenseDetailKey == 0) return Result.Success;
            Result r = detail.Update();
            if (r.IsSuccess) r += ((ITradeLicense)CompList.GetByID("TradeLicense")).Details.Load();
            return r;
        }
    }

    /// <summary>Shows a license with a status message (e.g. "Successfully created Review #12") and opens the
    /// named child applet on the given key.</summary>
    public class TradeLicenseStatusApplet : ChildVisualApplet
    {
        public Result InitView(bool reloadData, bool reloadChildren, int licenseKey, string message, string childKey,
            string errorMessage, string childApplet, int childAppletKey)
        {
            var license = new TradeLicense { User = CurrentUser, TradeLicenseKey = licenseKey };
            Result r = license.LoadByKey();
            CompList.Add(license, "TradeLicense");
            SetControlValue("ebMessage", (message + childKey + " " + errorMessage).Trim());
            r += OpenWindow(PagePath + "/TradeLicenseStatus.aspx", 800, 600);
            if (r.IsSuccess && !string.IsNullOrEmpty(childApplet))
                r += CallChildApplet(childApplet, null, childAppletKey);
            return r;
        }
    }
}
