/*
 * User control that lays out seven status grids. Each grid has the same four columns: status,
 * title, item status, and a process-state key. In every grid the key column is the row key and is
 * always hidden. All wiring happens in InitializeComponent before base.OnInit.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.BusinessLicense
{
    /// <summary>
    /// User Control for endorsement status grids: one grid per kind of check of the endorsement's milestone; a grid's
    /// rows are its checks (keyed by the check's key), each check's records are its sub-rows.
    /// </summary>
    public class EndorsementStatusGrids : System.Web.UI.UserControl
    {
        /// <summary>
        /// Columns are tied to their grid by name suffix: C, Fee, I, R, OC, E and M match the grids
        /// in declaration order.
        /// </summary>
        protected Grid gCondStatus;
        protected GridColumn gcStatusC;
        protected GridColumn gcTitleC;
        protected GridColumn gcItemStatusC;
        protected GridColumn gcProcessStateKeyC;
        protected Grid gFeeStatus;
        protected GridColumn gcStatusFee;
        protected GridColumn gcTitleFee;
        protected GridColumn gcItemStatusFee;
        protected GridColumn gcProcessStateKeyFee;
        protected Grid gInspStatus;
        protected GridColumn gcStatusI;
        protected GridColumn gcTitleI;
        protected GridColumn gcItemStatusI;
        protected GridColumn gcProcessStateKeyI;
        protected Grid gRevStatus;
        protected GridColumn gcStatusR;
        protected GridColumn gcTitleR;
        protected GridColumn gcItemStatusR;
        protected GridColumn gcProcessStateKeyR;
        protected Grid gOpenCaseStatus;
        protected GridColumn gcStatusOC;
        protected GridColumn gcTitleOC;
        protected GridColumn gcItemStatusOC;
        protected GridColumn gcProcessStateKeyOC;
        protected Grid gEndrStatus;
        protected GridColumn gcStatusE;
        protected GridColumn gcTitleE;
        protected GridColumn gcItemStatusE;
        protected GridColumn gcProcessStateKeyE;
        protected Grid gMiscStatus;
        protected GridColumn gcStatusM;
        protected GridColumn gcTitleM;
        protected GridColumn gcItemStatusM;
        protected GridColumn gcProcessStateKeyM;
      protected void Page_Load(object sender, System.EventArgs e)
      {

      }

        protected override void OnInit(System.EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.gCondStatus.KeyColumn = "gcProcessStateKeyC";
            this.gCondStatus.AddColumn(this.gcStatusC);
            this.gCondStatus.AddColumn(this.gcTitleC);
            this.gCondStatus.AddColumn(this.gcItemStatusC);
            this.gCondStatus.AddColumn(this.gcProcessStateKeyC);
            this.gcProcessStateKeyC.HideAlways = true;
            this.gFeeStatus.KeyColumn = "gcProcessStateKeyFee";
            this.gFeeStatus.AddColumn(this.gcStatusFee);
            this.gFeeStatus.AddColumn(this.gcTitleFee);
            this.gFeeStatus.AddColumn(this.gcItemStatusFee);
            this.gFeeStatus.AddColumn(this.gcProcessStateKeyFee);
            this.gcProcessStateKeyFee.HideAlways = true;
            this.gInspStatus.KeyColumn = "gcProcessStateKeyI";
            this.gInspStatus.AddColumn(this.gcStatusI);
            this.gInspStatus.AddColumn(this.gcTitleI);
            this.gInspStatus.AddColumn(this.gcItemStatusI);
            this.gInspStatus.AddColumn(this.gcProcessStateKeyI);
            this.gcProcessStateKeyI.HideAlways = true;
            this.gRevStatus.KeyColumn = "gcProcessStateKeyR";
            this.gRevStatus.AddColumn(this.gcStatusR);
            this.gRevStatus.AddColumn(this.gcTitleR);
            this.gRevStatus.AddColumn(this.gcItemStatusR);
            this.gRevStatus.AddColumn(this.gcProcessStateKeyR);
            this.gcProcessStateKeyR.HideAlways = true;
            this.gOpenCaseStatus.KeyColumn = "gcProcessStateKeyOC";
            this.gOpenCaseStatus.AddColumn(this.gcStatusOC);
            this.gOpenCaseStatus.AddColumn(this.gcTitleOC);
            this.gOpenCaseStatus.AddColumn(this.gcItemStatusOC);
            this.gOpenCaseStatus.AddColumn(this.gcProcessStateKeyOC);
            this.gcProcessStateKeyOC.HideAlways = true;
            this.gEndrStatus.KeyColumn = "gcProcessStateKeyE";
            this.gEndrStatus.AddColumn(this.gcStatusE);
            this.gEndrStatus.AddColumn(this.gcTitleE);
            this.gEndrStatus.AddColumn(this.gcItemStatusE);
            this.gEndrStatus.AddColumn(this.gcProcessStateKeyE);
            this.gcProcessStateKeyE.HideAlways = true;
            this.gMiscStatus.KeyColumn = "gcProcessStateKeyM";
            this.gMiscStatus.AddColumn(this.gcStatusM);
            this.gMiscStatus.AddColumn(this.gcTitleM);
            this.gMiscStatus.AddColumn(this.gcItemStatusM);
            this.gMiscStatus.AddColumn(this.gcProcessStateKeyM);
            this.gcProcessStateKeyM.HideAlways = true;
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
