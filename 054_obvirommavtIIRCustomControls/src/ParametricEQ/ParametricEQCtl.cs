/*
 * Wraps a single TextDataCtl that fills the whole control, passing PEQ data in and out of it and
 * re-raising its band-change notifications as this control's PEQDatachanged event. Callers load
 * data with InitializePEQControl or UpdatePEQControl and read edits back with the
 * GetFreGainDatafromControl methods.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace obviro.mm.avt.IIRCustomControls.ParametricEQ
{
    public partial class ParametricEQCtl : UserControl
    {
        private PEQDataChangedEvent peqDataChanged;
        /// <summary>
        /// Raised when the data of a band changes in the editor.
        /// </summary>
        public event PEQDataChangedEvent PEQDatachanged
        {
            // Combines the handler in a compare-and-swap loop that retries until no other thread
            // has replaced peqDataChanged between the read and the write, so concurrent
            // subscriptions are not lost.
            add
            {
                PEQDataChangedEvent eventToAssign;
                PEQDataChangedEvent originalEvent;
                do
                {
                    originalEvent = peqDataChanged;
                    PEQDataChangedEvent newEvent = (PEQDataChangedEvent)Delegate.Combine(originalEvent, value);
                    eventToAssign = System.Threading.Interlocked.CompareExchange<PEQDataChangedEvent>(ref peqDataChanged, newEvent, originalEvent);
                }
                while (eventToAssign != originalEvent);
            }
            // Same retry loop as add, so a concurrent add or remove is not overwritten.
            remove
            {
                PEQDataChangedEvent eventToAssign;
                PEQDataChangedEvent originalEvent;
                do
                {
                    originalEvent = peqDataChanged;
                    PEQDataChangedEvent newEvent = (PEQDataChangedEvent)Delegate.Remove(originalEvent, value);
                    eventToAssign = System.Threading.Interlocked.CompareExchange<PEQDataChangedEvent>(ref peqDataChanged, newEvent, originalEvent);
                }
                while (eventToAssign != originalEvent);
            }
        }
        /// <summary>
        /// Band count, sample rate and minX are kept from the last data passed in; the shown code
        /// only writes them.
        /// </summary>
        int bandNo;
        uint sampleRate;
        int minX;
        public ParametricEQCtl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because TextCtl is created there.
            TextCtl.PEQDatachanged += new PEQDataChangedEvent(PCtl_PEQDatachanged);
            bandNo = 0;
        }

        public void PCtl_PEQDatachanged(int bandNum)
        {
            // With no subscribers the field is null and the band number is dropped.
            if (this.peqDataChanged != null)
            {
                this.peqDataChanged(bandNum);
            }
        }

        public void UpdatePEQControl(PEQStruct peqdata)
        {
            bandNo = peqdata.m_MBNumBands;
            sampleRate = peqdata.m_SampleRate;
            TextCtl.UpdatePEQData(peqdata);
        }

        /// <summary>
        /// Initializes the control with the given PEQ data.
        /// </summary>
        /// <param name="peqdata"></param>
        public void InitializePEQControl(PEQStruct peqdata)
        {
            bandNo = peqdata.m_MBNumBands;
            sampleRate = peqdata.m_SampleRate;
            // Only initialization records minX; UpdatePEQControl leaves it unchanged.
            minX = peqdata.m_minX;
            TextCtl.SetPEQData(peqdata);
        }

        public void HideEnableCheckBoxes()
        {
            TextCtl.HideEnableCheckBoxes();
        }

        public void ConfigureQCC(List<string> filters)
        {
            // QCC configuration always hides the enable check boxes before applying the filter
            // list.
            TextCtl.HideEnableCheckBoxes();
            TextCtl.QCCConfigure(filters);
        }

        public void GetFreGainDatafromControl(PEData pe)
        {
            TextCtl.GetData(pe);
        }

        public void GetFreGainDatafromControlBand(PEBandData pe, int band)
        {
            TextCtl.GetBandData(pe, band);
        }

        public void UpdateControlData(PEData pe)
        {
            TextCtl.UpdateControlData(pe);
        }
    }
}
