using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.TradeLicense
{
    /// <summary>
    /// Base of the license applets: the license is registered as "TradeLicense".
    /// </summary>
    public class TradeLicenseApplet : ChildVisualApplet
    {
        #region private data members
        /// <summary>
        /// The trade license moniker.
        /// </summary>
        protected const String m_TRADELICENSE = "TradeLicense";
        #endregion

        /// <summary>
        /// Loads the license with the given key and registers it, loaded or not.
        /// </summary>
        /// <returns>Result of the load</returns>
        protected Result LoadLicense(int licenseKey)
        {
            ITradeLicense license = (ITradeLicense)this.NewComponent("Welririx.CDR.TradeLicense.TradeLicense");
            license.TradeLicenseKey = licenseKey;
            Result result = license.LoadByKey();
            CompList.Add(license, m_TRADELICENSE);
            return result;
        }
    }

    /// <summary>
    /// Gets a license key; shows the license with its details and reviews.
    /// </summary>
    public class TradeLicenseViewerApplet : TradeLicenseApplet
    {
        public override Result InitView(object licenseKey)
        {
            Result result = Result.Success;

            try
            {
                result = LoadLicense(Convert.ToInt32(licenseKey));
                result += OpenWindow(PagePath + "/TradeLicenseViewer.aspx", 800, 600);
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            return result;
        }
    }

    /// <summary>
    /// Gets a license; edits the values of its details (the detail chosen in the grid goes to
    /// "LicenseDetail").
    /// </summary>
    public class TradeLicenseDetailApplet : TradeLicenseApplet
    {
        #region private data members
        /// <summary>
        /// The license detail moniker.
        /// </summary>
        private const String m_LICENSEDETAIL = "LicenseDetail";
        #endregion

        public override Result InitView(object license)
        {
            Result result = Result.Success;

            try
            {
                CompList.Add(license, m_TRADELICENSE);
                CompList.Add(this.NewComponent("Welririx.CDR.TradeLicense.LicenseDetail"), m_LICENSEDETAIL);
                result = OpenWindow(PagePath + "/TradeLicenseDetail.aspx", 640, 480);
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            return result;
        }

        /// <summary>
        /// Button method: loads the selected detail for editing.
        /// </summary>
        public Result OnEdit()
        {
            Result result = Result.Success;

            try
            {
                GridState gs = GetControlValContaining("gDetails") as GridState;
                ILicenseDetail detail = (ILicenseDetail)CompList.GetByID(m_LICENSEDETAIL);
                if (gs != null && gs.SelectedKey != null)
                {
                    detail.LicenseDetailKey = Convert.ToInt32(gs.SelectedKey);
                    result = detail.LoadByKey();
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            return result;
        }

        /// <summary>
        /// Button method: stores the edited detail and reloads the license's details.
        /// </summary>
        public Result OnSave()
        {
            Result result = Result.Success;

            try
            {
                ILicenseDetail detail = (ILicenseDetail)CompList.GetByID(m_LICENSEDETAIL);
                if (detail.LicenseDetailKey != 0)
                {
                    result = detail.Update();
                    if (result.IsSuccess)
                    {
                        ITradeLicense license = (ITradeLicense)CompList.GetByID(m_TRADELICENSE);
                        result += license.Details.Load();
                    }
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            return result;
        }
    }

    /// <summary>
    /// Shows a license with a status message (e.g. "Successfully created Review #12") and opens the
    /// named child applet on the given key.
    /// </summary>
    public class TradeLicenseStatusApplet : TradeLicenseApplet
    {
        public Result InitView(bool reloadData, bool reloadChildren, int licenseKey, string message, string childKey,
            string errorMessage, string childApplet, int childAppletKey)
        {
            Result result = Result.Success;

            try
            {
                result = LoadLicense(licenseKey);
                SetControlValue("ebMessage", (message + childKey + " " + errorMessage).Trim());
                result += OpenWindow(PagePath + "/TradeLicenseStatus.aspx", 800, 600);
                if (result.IsSuccess && !String.IsNullOrEmpty(childApplet))
                {
                    result += CallChildApplet(childApplet, null, childAppletKey);
                }
            }
            catch (Exception ex)
            {
                this.OpenErrorBox(ex);
            }

            return result;
        }
    }
}
