using System;
using System.ComponentModel;
using System.Windows.Forms;
using QACT_v3.ImageFileWizard;

namespace QACT.ConversionWizard
{
    /// <summary>
    /// Base control for wizard pages. m_pageType is never assigned here, so pageType returns the
    /// enum's default value unless a derived page sets it.
    /// </summary>
    public class WizardPage : UserControl
    {
        protected PageType m_pageType;
        public PageType pageType
        {
            get { return m_pageType; }
        }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public WizardPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Page that Next leads to, in a wizard whose pages name their neighbours.
        /// </summary>
        public PageType NextPageType { get; set; }

        /// <summary>
        /// Page that Back leads to, in a wizard whose pages name their neighbours.
        /// </summary>
        public PageType PrePageType { get; set; }

        /// <summary>
        /// Validation of a page that reports its errors itself; the base page accepts any input.
        /// </summary>
        public virtual bool ValidatePageInfo()
        {
            return true;
        }

        /// <summary>
        /// Virtual method overridden by derived classes 
        /// </summary>
        public virtual bool ValidatePageInfo(ref String error)
        {
            // The base page accepts any input and leaves error untouched. Overrides reject a page
            // by returning false and filling error.
            return true;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // WizardPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "WizardPage";
            this.Size = new System.Drawing.Size(261, 166);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
