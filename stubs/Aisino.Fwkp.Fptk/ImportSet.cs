// Stand-in for the host's import settings form (Aisino.Fwkp.Fptk.Form.ImportSet): OK stores the four
// text boxes in the host settings as ImportSet.<FPLX>.DRPath, .BFPath, .HXPath and .Interval.
using System;
using System.Windows.Forms;
using Aisino.Framework.Plugin.Core.Util;
using Aisino.Fwkp.BusinessObject;

namespace Aisino.Fwkp.Fptk.Form
{
    public class ImportSet : System.Windows.Forms.Form
    {
        private FPLX fplx;
        private TextBox txtDRPath = new TextBox();
        private TextBox txtBFPath = new TextBox();
        private TextBox txtHXPath = new TextBox();
        private TextBox txtInterval = new TextBox();

        public ImportSet(FPLX fplx)
        {
            this.fplx = fplx;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            PropertyUtil.SetProperty("ImportSet." + fplx + ".DRPath", txtDRPath.Text);
            PropertyUtil.SetProperty("ImportSet." + fplx + ".BFPath", txtBFPath.Text);
            PropertyUtil.SetProperty("ImportSet." + fplx + ".HXPath", txtHXPath.Text);
            PropertyUtil.SetProperty("ImportSet." + fplx + ".Interval", txtInterval.Text);
        }
    }
}
